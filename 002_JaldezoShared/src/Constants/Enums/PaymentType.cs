using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

/// <summary>
/// Explicit numbers keep saved payment types stable.
/// </summary>
public enum PaymentType
{
   [Display(Name = "Dog Registration")]
   DogRegistration = 0,
   [Display(Name = "Event Registration")]
   EventRegistration = 1,
   [Display(Name = "Event Closeout")]
   EventCloseout = 2,
   [Display(Name = "Other")]
   Other = 3,
   [Display(Name = "Event")]
   Event = 4,
   [Display(Name = "Event Entry")]
   EventEntry = 5,
   [Display(Name = "Event Fee")]
   EventFee = 6,
   [Display(Name = "Registration")]
   Registration = 7
}
