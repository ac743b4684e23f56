using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

/// <summary>
/// Members follow an event's lifecycle order, but values are stored by position, so insertions
/// shift saved data.
/// </summary>
public enum EventStatus
{
   [Display(Name = "Pending")]
   Pending,
   [Display(Name = "Pending Updates")]
   PendingUpdates,
   [Display(Name = "Submitted")]
   Submitted,
   [Display(Name = "Scheduled")]
   Scheduled,
   [Display(Name = "Finished")]
   Finished,
   [Display(Name = "Cancelled")]
   Cancelled
}
