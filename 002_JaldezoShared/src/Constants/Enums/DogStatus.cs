using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

/// <summary>
/// Ordinal values are persisted; append new statuses rather than inserting.
/// </summary>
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
   PaymentPending
}
