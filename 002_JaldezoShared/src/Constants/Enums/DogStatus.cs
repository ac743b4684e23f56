/*
 * Dog statuses with Display labels, numbered by order from Active = 0 to Pending = 14.
 * PendingPayment is an alias of PaymentPending (5) and carries the same label.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

public enum DogStatus
{
   [Display(Name = "Active")]
   Active,
   [Display(Name = "Inactive")]
   Inactive,
   [Display(Name = "Retired")]
   Retired,
   [Display(Name = "Deceased")]
   Deceased,
   [Display(Name = "Banned")]
   Banned,
   [Display(Name = "Payment Pending")]
   PaymentPending,
   [Display(Name = "Canceled")]
   Canceled,
   [Display(Name = "Checked In")]
   CheckedIn,
   [Display(Name = "Confirmed")]
   Confirmed,
   [Display(Name = "Created")]
   Created,
   [Display(Name = "Info Needed")]
   InfoNeeded,
   [Display(Name = "Non Compliant")]
   NonCompliant,
   [Display(Name = "Payment Due")]
   PaymentDue,
   [Display(Name = "Payment Failed")]
   PaymentFailed,
   [Display(Name = "Pending")]
   Pending,
   [Display(Name = "Payment Pending")]
   PendingPayment = PaymentPending,
   /// <summary>
   /// Explicit 16 leaves 15 unused, and Waitlist follows as 17; without it Suspended would take 6
   /// and share that number with Canceled.
   /// </summary>
   [Display(Name = "Suspended")]
   Suspended = 16,
   [Display(Name = "Waitlist")]
   Waitlist
}
