/*
 * Event statuses with Display labels, numbered by order from Pending = 0 to Rejected = 18, with no
 * aliases. Inserting a member anywhere but the end shifts every later number and changes the
 * meaning of any number already saved.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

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
   /// <summary>
   /// Spelled "Cancelled" here but "Canceled" in DogStatus and PaymentStatus, so text matching
   /// across these enums can't assume one spelling.
   /// </summary>
   [Display(Name = "Cancelled")]
   Cancelled,
   [Display(Name = "Active")]
   Active,
   [Display(Name = "Approved")]
   Approved,
   [Display(Name = "Closed")]
   Closed,
   [Display(Name = "Completed")]
   Completed,
   [Display(Name = "Disputed")]
   Disputed,
   [Display(Name = "Draft")]
   Draft,
   [Display(Name = "Finalized")]
   Finalized,
   [Display(Name = "Open")]
   Open,
   [Display(Name = "Pending Judges")]
   PendingJudges,
   [Display(Name = "Publish Requested")]
   PublishRequested,
   [Display(Name = "Published")]
   Published,
   [Display(Name = "Registration Open")]
   RegistrationOpen,
   [Display(Name = "Rejected")]
   Rejected
}
