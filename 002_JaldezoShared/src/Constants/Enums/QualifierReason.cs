/*
 * Qualifier reasons numbered by order from Top3 = 0 to Total = 11. None is 10, not 0, so a
 * default-initialized QualifierReason is Top3 rather than None.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

public enum QualifierReason
{
   [Display(Name = "Top 3")]
   Top3,
   [Display(Name = "High score")]
   HighScore,
   [Display(Name = "Title earned")]
   TitleEarned,
   [Display(Name = "1st Place")]
   FirstPlace,
   [Display(Name = "Breed high score")]
   BreedHighScore,
   [Display(Name = "Veteran")]
   Veteran,
   [Display(Name = "Division high score")]
   DivisionHighScore,
   [Display(Name = "2017 Nationals")]
   Twenty17Nationals,
   [Display(Name = "2018 Nationals")]
   Twenty18Nationals,
   [Display(Name = "2019 Nationals")]
   Twenty19Nationals,
   [Display(Name = "None")]
   None,
   [Display(Name = "Total")]
   Total
}
