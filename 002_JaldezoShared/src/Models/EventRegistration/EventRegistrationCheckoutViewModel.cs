/*
 * Checkout view of one dog's event registration: who registered, the event and dog, the
 * registration type, splash counts, amounts due and paid, and check-in and no-show state.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.EventRegistration;

public class EventRegistrationCheckoutViewModel
{
    public string? Id { get; set; }
    public DateTime DateCreatedUtc { get; set; }
    public string? UserId { get; set; }
    public string? EventId { get; set; }
    public string? EventName { get; set; }
    public string? DogId { get; set; }
    public string? DogName { get; set; }
    public int? JaldezoNumber { get; set; }
    /// <summary>
    /// Nullable, unlike the matching fields on EventRegistrationGridModel, so missing values stay
    /// null instead of turning into 0 or false.
    /// </summary>
    public EventRegistrationType? EventRegType { get; set; }
    public int? PreRegSplashes { get; set; }
    public int? QuickRegSplashes { get; set; }
    public decimal? TotalDue { get; set; }
    public decimal? TotalPaid { get; set; }
    public bool? PrePaid { get; set; }
    public bool? CheckedIn { get; set; }
    public DateTime? CheckInDate { get; set; }
    public bool? EventNoShow { get; set; }
    public bool? EventEra { get; set; }
    /// <summary>
    /// Starts as an empty list, so callers can add descriptions without a null check.
    /// </summary>
    public List<string> SplashDescriptions { get; set; } = new();
    public string? NoShowCleared { get; set; }
}
