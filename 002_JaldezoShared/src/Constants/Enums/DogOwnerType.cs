/*
 * Ways a person relates to a dog, numbered Owner = 0 to CoOwner = 3, each with a Display label.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

public enum DogOwnerType
{
   [Display(Name = "Owner")]
   Owner,
   [Display(Name = "Handler")]
   Handler,
   [Display(Name = "Jr Handler")]
   JrHandler,
   [Display(Name = "Co-Owner")]
   CoOwner
}
