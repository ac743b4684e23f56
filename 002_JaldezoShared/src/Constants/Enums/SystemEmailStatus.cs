/*
 * System email states numbered Draft = 0 to Sending = 6; DeletedOrCanceled (4) and Canceled (5)
 * are separate values.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

public enum SystemEmailStatus
{
   [Display(Name = "Draft")]
   Draft,
   [Display(Name = "PendingSend")]
   PendingSend,
   [Display(Name = "Sent")]
   Sent,
   [Display(Name = "Scheduled")]
   Scheduled,
   [Display(Name = "Deleted / Canceled")]
   DeletedOrCanceled,
   [Display(Name = "Canceled")]
   Canceled,
   [Display(Name = "Sending")]
   Sending
}
