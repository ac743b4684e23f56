/*
 * Payment statuses with Display labels, numbered by order from Completed = 0 to Error = 13; Paid
 * is an alias of Completed.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

public enum PaymentStatus
{
   [Display(Name = "Completed")]
   Completed,
   [Display(Name = "Pending")]
   Pending,
   [Display(Name = "Failed")]
   Failed,
   [Display(Name = "Approved")]
   Approved,
   [Display(Name = "Canceled")]
   Canceled,
   [Display(Name = "Refund Completed")]
   RefundCompleted,
   [Display(Name = "Refund Failed")]
   RefundFailed,
   [Display(Name = "Refund Pending")]
   RefundPending,
   [Display(Name = "Refund Rejected")]
   RefundRejected,
   [Display(Name = "In Progress")]
   InProgress,
   [Display(Name = "Partial Refund")]
   PartialRefund,
   [Display(Name = "Declined")]
   Declined,
   [Display(Name = "Disputed")]
   Disputed,
   [Display(Name = "Error")]
   Error,
   [Display(Name = "Paid")]
   Paid = Completed,
   /// <summary>
   /// Explicit 15 leaves 14 unused; PendingRefund and Refunded follow as 16 and 17.
   /// PartiallyRefunded and PendingRefund are separate from PartialRefund (10) and RefundPending
   /// (7).
   /// </summary>
   [Display(Name = "Partially Refunded")]
   PartiallyRefunded = 15,
   [Display(Name = "Pending Refund")]
   PendingRefund,
   [Display(Name = "Refunded")]
   Refunded,
   [Display(Name = "Unpaid")]
   Unpaid = 18
}
