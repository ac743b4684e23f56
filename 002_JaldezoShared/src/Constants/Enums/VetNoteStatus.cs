/*
 * Vet note states numbered Pending = 0 to Rejected = 4; Denied and Rejected, like Pending and
 * PendingReview, are distinct values.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

public enum VetNoteStatus
{
   [Display(Name = "Pending")]
   Pending,
   [Display(Name = "Approved")]
   Approved,
   [Display(Name = "Denied")]
   Denied,
   [Display(Name = "Pending Review")]
   PendingReview,
   [Display(Name = "Rejected")]
   Rejected
}
