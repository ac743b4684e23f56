/*
 * Registers one dog for one event under a user, with a separate handler user, a registration type,
 * splash counts, money totals, and check-in and no-show state. DogSplash rows point back to it and
 * appear in DogSplashes.
 */
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Entities.Base;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using Agilx.Extensions;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Entities;

public class EventRegistration : IBaseEntity<string>
{
    public string Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public DateTime? DateDeletedUtc { get; set; }
    public bool IsActive { get; set; }

    /// <summary>
    /// User and Handler both map to ApplicationUser; the two attributes keep their ids on separate
    /// columns and navigations.
    /// </summary>
    [ForeignKey("User")]
    public string UserId { get; set; }
    public ApplicationUser User { get; set; }

    [ForeignKey("Handler")]
    public string HandlerId { get; set; }
    public ApplicationUser Handler { get; set; }

    [ForeignKey("Event")]
    public string EventId { get; set; }
    public Event Event { get; set; }

    [ForeignKey("Dog")]
    public string DogId { get; set; }
    public Dog Dog { get; set; }

    public EventRegistrationType EventRegType { get; set; }
    public int PreRegSplashes { get; set; }
    public int OnSiteSplashes { get; set; }
    /// <summary>
    /// TotalDue and TotalPaid are plain stored values, and no balance is computed from them here;
    /// both start at 0 on a new instance.
    /// </summary>
    public decimal TotalDue { get; set; }
    public decimal TotalPaid { get; set; }
    public bool PrePaid { get; set; }
    public bool CheckedIn { get; set; }
    public DateTime? CheckInDate { get; set; }
    public bool EventNoShow { get; set; }
    public int DroppedSplashes { get; set; }
    public Boolean? EventEra { get; set; }
    /// <summary>
    /// NoShowCleared is a string, not a bool like EventNoShow.
    /// </summary>
    public string NoShowCleared { get; set; }

    public int OLD_EventRegId { get; set; }
    public int? OLD_UserId { get; set; }
    public int? OLD_HandlerId { get; set; }
    public int? OLD_EventId { get; set; }
    public int? OLD_JaldezoId { get; set; }

    public ICollection<DogSplash> DogSplashes { get; set; }
    public ICollection<VetNote> VetNotes { get; set; }
}
