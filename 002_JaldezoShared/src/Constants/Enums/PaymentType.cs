using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

/// <summary>
/// Payment purposes with explicit numbers 0 to 3 and four aliases: Event and EventFee equal
/// EventCloseout (2), while EventEntry and Registration equal EventRegistration (1).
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
   Event = EventCloseout,
   [Display(Name = "Event Entry")]
   EventEntry = EventRegistration,
   [Display(Name = "Event Fee")]
   EventFee = EventCloseout,
   [Display(Name = "Registration")]
   Registration = EventRegistration
}
