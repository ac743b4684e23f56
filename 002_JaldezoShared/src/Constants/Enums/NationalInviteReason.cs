/*
 * National invite reasons with Display labels, numbered by order from None = 0 to OpenShow = 7, so
 * a default value is None. Top25 is labelled "Regionals Top 25 Percent".
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

public enum NationalInviteReason
{
   [Display(Name = "None")]
   None,
   [Display(Name = "Top 3")]
   Top3,
   [Display(Name = "Top 5")]
   Top5,
   [Display(Name = "Top 10")]
   Top10,
   [Display(Name = "Regionals Top 25 Percent")]
   Top25,
   [Display(Name = "Best in breed")]
   Breed,
   [Display(Name = "Other")]
   Other,
   [Display(Name = "Open Show")]
   OpenShow,
}
