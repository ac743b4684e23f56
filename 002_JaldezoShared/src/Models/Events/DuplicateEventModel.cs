/*
 * Input model for copying an event, with display labels and DataAnnotations rules. It holds the
 * event's own fields plus, for each of the three splash kinds, a block of schedule settings:
 * count, capacity, first start time, splashes per day, hours between splashes and dates. It has no
 * mapping method and only carries values. Compared with EventEditModel it has no Id and leaves
 * secretary, facility and address optional.
 */
using Jaldezo.Shared.Models.EventSplashes;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.EventImages;

namespace Jaldezo.Shared.Models.Events
{
    public class DuplicateEventModel
    {
        /// <summary>
        /// Nullable and not required here, so a copy can be made without choosing a secretary or a
        /// facility.
        /// </summary>
        [Display(Name = "Secretary")]
        public string? SecretaryUserId { get; set; }
        [Display(Name = "Facility")]
        public string? FacilityId { get; set; }
        /// <summary>
        /// Required on a string rejects null and, by the attribute's default, empty strings too.
        /// </summary>
        [Required] public string Name { get; set; }
        /// <summary>
        /// Because the date is nullable, an unset date is null and fails Required; a plain DateOnly
        /// would hold its default value and pass.
        /// </summary>
        [Required, Display(Name = "Start Date")] public DateOnly? StartDate { get; set; }
        [Required, Display(Name = "End Date")]  public DateOnly? EndDate { get; set; }
        [Required, Display(Name = "Registration Start Date/Time")]  public DateTime? RegistrationOpenDate { get; set; }
        [Required, Display(Name = "Registration Deadline")]  public DateTime? RegistrationDeadline { get; set; }
        public string? Description { get; set; }
        [Required, Display(Name = "Season")] public string SeasonId { get; set; }
        [Required, Display(Name = "Stat Season")] public string StatSeasonId { get; set; }
        [Display(Name = "Address")] public string? Address1 { get; set; }
        public string? Address2 { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
        public Country Country { get; set; }
        public string? Zip { get; set; }
        public bool MobileDockFacility { get; set; }
        public DateTime? CloseDate { get; set; }
        public bool PaymentReceived { get; set; }
        public bool PrePayRequired { get; set; }
        /// <summary>
        /// Display names become the labels and the wording of validation messages; these three fees
        /// carry no Required, so null passes.
        /// </summary>
        [ Display(Name = "Payment Fee (Per Splash)")]
        public decimal? PricePerSplash { get; set; }
        [ Display(Name = "Pre-Registration Fee (Per Splash)")] 
        public decimal? PreRegPrice { get; set; }
        [ Display(Name = "On-Site Entry Fee (Per Splash)")]
        public decimal? SplashFee { get; set; }
        public bool JumpCards { get; set; }
        public bool TryIts { get; set; }
        public bool IndependentEventFinals { get; set; }
        public bool Indoors { get; set; }
        public bool Public { get; set; }
        public bool HasTwoJudges { get; set; }
        public decimal? PublicAmount { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string? TrialEventId { get; set; }

        public EventType Type { get; set; }
        public EventStatus Status { get; set; } 
        public InviteOption InviteOption { get; set; }
        public List<EventImageGridModel>? EventImages { get; set; }

        /// <summary>
        /// Non-nullable by type but with no initializer, so the list is null until it is assigned.
        /// </summary>
        public List<EventSplashEditModel> EventSplashes { get; set; }
        /// <summary>
        /// null! only silences nullable warnings; the property still starts as null at runtime.
        /// </summary>
        public string Location { get; set; } = null!;

        public string FacilityName { get; set; } = null!;
        public string? PrimaryPhotoUrl { get; set; }


        /// <summary>
        /// Required only rejects null, so plain int and decimal members like this count always pass
        /// it, holding 0 by default. Only the nullable capacity, start time and date list are
        /// actually checked by it.
        /// </summary>
        [Required, Display(Name = "Splash Count")]
        public int DistanceJumpCount { get; set; }
        [Required, Display(Name = "Splash Capacity")]
        public int? DistanceJumpCapacity { get; set; }
        [Required, Display(Name = "First Splash Start Time")]
        public DateTime? DistanceJumpStartTime { get; set; }
        [Required, Display(Name = "Splashes Per Day")]
        public int DistanceJumpsPerDay { get; set; }
        /// <summary>
        /// The label gives this value in hours, so 1.5 reads as an hour and a half.
        /// </summary>
        [Required, Display(Name = "Hours Between Splashes")]
        public decimal DistanceJumpInterval { get; set; }
        /// <summary>
        /// Required only rejects a null list; an empty list passes.
        /// </summary>
        [Required, Display(Name = "Splash Dates")]
        public List<DateOnly>? DistanceJumpDates { get; set; }

        [Required, Display(Name = "Splash Count")]
        public int AirRetrieveCount { get; set; }
        [Required, Display(Name = "Splash Capacity")]
        public int? AirRetrieveCapacity { get; set; }
        [Required, Display(Name = "First Splash Start Time")]
        public DateTime? AirRetrieveStartTime { get; set; }
        [Required, Display(Name = "Splashes Per Day")]
        public int AirRetrievesPerDay { get; set; }
        [Required, Display(Name = "Hours Between Splashes")]
        public decimal AirRetrieveInterval { get; set; }
        [Required, Display(Name = "Splash Dates")]
        public List<DateOnly>? AirRetrieveDates { get; set; }

        [Required, Display(Name = "Splash Count")]
        public int HydroDashCount { get; set; }
        [Required, Display(Name = "Splash Capacity")]
        public int? HydroDashCapacity { get; set; }
        [Required, Display(Name = "First Splash Start Time")]
        public DateTime? HydroDashStartTime { get; set; }
        [Required, Display(Name = "Splashes Per Day")]
        public int HydroDashesPerDay { get; set; }
        [Required, Display(Name = "Hours Between Splashes")]
        public decimal HydroDashInterval { get; set; }
        [Required, Display(Name = "Splash Dates")]
        public List<DateOnly>? HydroDashDates { get; set; }

        /// <summary>
        /// Defaults to 2, so Required sees null only if a caller clears the value.
        /// </summary>
        [Required, Display(Name = "Jumps Per Splash")]
        public int? JumpsPerSplash { get; set; } = 2;

    }
}
