using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

/// <summary>
/// Stored by position; keep order.
/// </summary>
public enum SplashType
{
   [Display(Name = "Distance Jump")]
   DistanceJump,
   [Display(Name = "Air Retrieve")]
   AirRetrieve,
   [Display(Name = "Hydro Dash")]
   HydroDash,
   [Display(Name = "Vertical")]
   Vertical
}
