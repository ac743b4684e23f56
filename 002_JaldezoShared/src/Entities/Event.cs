/*
 * Describes one event: its secretary, facility, seasons, dates, address, pricing, option flags and
 * an optional link to another Event as TrialEvent. It also has collections for the qualifiers,
 * splashes, registrations, payments, titles, images and files that refer to it. ApplyChangesFrom
 * is the only method; it copies an EventEditModel onto the entity field by field, so an edit model
 * can update a loaded row in place.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;
using Jaldezo.Shared.Models.Events;

namespace Jaldezo.Shared.Entities;

public class Event : IBaseEntity<string>
{
    public string Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public DateTime? DateDeletedUtc { get; set; }
    public bool IsActive { get; set; }

    [ForeignKey("SecretaryUser")]
    public string SecretaryUserId { get; set; }
    public virtual ApplicationUser SecretaryUser { get; set; }

    [ForeignKey("Facility")]
    public string FacilityId { get; set; }
    public virtual Facility Facility { get; set; }

    [StringLength(1024)]
    public string Name { get; set; }
    public DateOnly? StartDate { get; set; }
    public DateOnly? EndDate { get; set; }
    public DateTime? RegistrationOpenDate { get; set; }
    public DateTime? RegistrationDeadline { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// Type, Status and InviteOption are value types, so [Required] cannot fail for them; an unset
    /// value is simply the enum's zero value.
    /// </summary>
    [Required]
    public EventType Type { get; set; }

    /// <summary>
    /// Season and StatSeason both point to Season, and the attributes pair each id with its own
    /// navigation.
    /// </summary>
    [ForeignKey("Season")]
    public string SeasonId { get; set; }
    public Season Season { get; set; }

    [ForeignKey("StatSeason")]
    public string StatSeasonId { get; set; }
    public Season StatSeason { get; set; }

    [StringLength(200)]
    public string? Address1 { get; set; }
    [StringLength(200)]
    public string? Address2 { get; set; }
    [StringLength(100)]
    public string? City { get; set; }
    [StringLength(30)]
    public string? State { get; set; }
    [StringLength(20)]
    public string? Zip { get; set; }
    [StringLength(1024)]
    public string? LocationName { get; set; }
    public Country Country { get; set; }
    public bool MobileDockFacility { get; set; }

    public int? JumpsPerSplash { get; set; }

    [Required]
    public EventStatus Status  { get; set; }
    public DateTime? CloseDate { get; set; }
    public bool PaymentReceived { get; set; }
    public bool PrePayRequired { get; set; }

    /// <summary>
    /// These decimals have no column type set, unlike the scores in DogSplash, so the provider's
    /// default precision applies.
    /// </summary>
    public decimal? PricePerSplash { get; set; }
    public decimal? PreRegPrice { get; set; }
    public decimal? SplashFee { get; set; }

    [Required]
    public InviteOption InviteOption  { get; set; }

    public bool JumpCards { get; set; }
    public bool TryIts { get; set; }
    public bool IndependentEventFinals { get; set; }
    public bool Indoors { get; set; }
    public bool Public { get; set; }
    public bool HasTwoJudges { get; set; }
    public decimal? PublicAmount { get; set; }
    public double? Latitude  { get; set; }
    public double? Longitude  { get; set; }

    /// <summary>
    /// Self-reference: TrialEventId may hold the id of another Event, or null when there is none.
    /// </summary>
    [ForeignKey("TrialEvent")]
    public string? TrialEventId { get; set; }
    public Event TrialEvent { get; set; }

    public ICollection<Qualifier> Qualifiers { get; set; }
    public ICollection<EventSplash> EventSplashes { get; set; }
    public ICollection<DogSplash> DogSplashes { get; set; }
    public ICollection<EventImage> EventImages { get; set; }
    public ICollection<EventRegistration> EventRegistrations { get; set; }
    public ICollection<EventRegistrationPayment> EventRegistrationPayments { get; set; }
    public ICollection<ClassChange> ClassChanges { get; set; }
    public ICollection<DogTitle> DogTitles { get; set; }
    public ICollection<EventFacilityFile> EventFacilityFiles { get; set; }

    // Conversion Fields
    public int OLD_EventId { get; set; }
    public int? OLD_TrialEventId { get; set; }
    public int? OLD_SecretaryId { get; set; }
    public int? OLD_FacilityId { get; set; }
    /// <summary>
    /// Assigns every scalar field and foreign-key id from the model, including Id and the
    /// conversion fields, but leaves DateCreatedUtc and DateDeletedUtc untouched. Navigation
    /// objects and collections are not changed either. After a call, a loaded SecretaryUser,
    /// Facility, Season or TrialEvent can still be the object for the old id until it is reloaded.
    /// </summary>
    public void ApplyChangesFrom(EventEditModel model)
    {
        // The key is overwritten as well. On an entity that EF Core already tracks, a different Id
        // is rejected as a key change, so the model must carry this entity's Id.
        this.Id = model.Id;
        // IsActive also comes from the model, so saving an edit can deactivate or reactivate the
        // event.
        this.IsActive = model.IsActive;
        this.SecretaryUserId = model.SecretaryUserId;
        this.FacilityId = model.FacilityId;
        this.Name = model.Name;
        this.StartDate = model.StartDate;
        this.EndDate = model.EndDate;
        this.RegistrationOpenDate = model.RegistrationOpenDate;
        this.RegistrationDeadline = model.RegistrationDeadline;
        this.Description = model.Description;
        this.Type = model.Type;
        this.SeasonId = model.SeasonId;
        this.StatSeasonId = model.StatSeasonId;
        this.LocationName = model.LocationName;
        this.Address1 = model.Address1;
        this.Address2 = model.Address2;
        this.City = model.City;
        this.State = model.State;
        this.Zip = model.Zip;
        this.Country = model.Country;
        this.MobileDockFacility = model.MobileDockFacility;
        this.JumpsPerSplash = model.JumpsPerSplash;
        this.Status = model.Status;
        this.CloseDate = model.CloseDate;
        this.PaymentReceived = model.PaymentReceived;
        this.PrePayRequired = model.PrePayRequired;
        this.PricePerSplash = model.PricePerSplash;
        this.PreRegPrice = model.PreRegPrice;
        this.SplashFee = model.SplashFee;
        this.InviteOption = model.InviteOption;
        this.JumpCards = model.JumpCards;
        this.TryIts = model.TryIts;
        this.IndependentEventFinals = model.IndependentEventFinals;
        this.Indoors = model.Indoors;
        this.Public = model.Public;
        this.HasTwoJudges = model.HasTwoJudges;
        this.PublicAmount = model.PublicAmount;
        this.Latitude = model.Latitude;
        this.Longitude = model.Longitude;
        // TrialEventId is copied as it is, so a null in the model clears the trial link.
        this.TrialEventId = model.TrialEventId;
        this.OLD_EventId = model.OLD_EventId;
        this.OLD_TrialEventId = model.OLD_TrialEventId;
        this.OLD_SecretaryId = model.OLD_SecretaryId;
        this.OLD_FacilityId = model.OLD_FacilityId;
    }
}
