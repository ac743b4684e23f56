/*
 * Splash kinds with Display labels, some values reachable by several names. Real values are
 * DistanceJump = 0 to Vertical = 3, AccuracyRelay = 5 to Countdown = 11, FrisbeeStyleGrabs = 16,
 * and Hd = 18 to Specialty = 39; every other member is an alias. Names differing only in case are
 * distinct members in C#.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Constants.Enums;

/// <summary>
/// Stored by position; keep order. A second name of a value carries that value's display name, since
/// ToString may give either name.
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
   Vertical,
   [Display(Name = "Air Retrieve")]
   Accuracy = AirRetrieve,
   /// <summary>
   /// The member above is an alias of 1, so without the explicit 5 this would be 2 and collide with
   /// HydroDash; 4 stays unused.
   /// </summary>
   [Display(Name = "Accuracy Relay")]
   AccuracyRelay = 5,
   [Display(Name = "Agility Relay")]
   AgilityRelay,
   [Display(Name = "Air Time")]
   AirTime,
   [Display(Name = "Camping")]
   Camping,
   [Display(Name = "Classic")]
   Classic,
   [Display(Name = "Conformation")]
   Conformation,
   [Display(Name = "Countdown")]
   Countdown,
   [Display(Name = "Distance Jump")]
   Distance = DistanceJump,
   [Display(Name = "Distance Jump")]
   DockDiving = DistanceJump,
   [Display(Name = "Distance Jump")]
   DockJumping = DistanceJump,
   [Display(Name = "Vertical")]
   ExtremeVertical = Vertical,
   /// <summary>
   /// ExtremeVertical is 3, so the implicit value would be 4 and alias AccuracyRelay's gap; 16
   /// leaves 12 to 15 unused.
   /// </summary>
   [Display(Name = "Frisbee Style Grabs")]
   FrisbeeStyleGrabs = 16,
   [Display(Name = "Hydro Dash")]
   HD = HydroDash,
   /// <summary>
   /// Hd is its own value 18, labelled "HD", separate from the alias HD (2); 17 is unused.
   /// </summary>
   [Display(Name = "HD")]
   Hd = 18,
   [Display(Name = "Height")]
   Height,
   [Display(Name = "Height Distance")]
   HeightDistance,
   [Display(Name = "High")]
   High,
   [Display(Name = "High Dive")]
   HighDive,
   [Display(Name = "High Draw")]
   HighDraw,
   /// <summary>
   /// Hydrodash (24) is a separate value from HydroDash (2), not an alias.
   /// </summary>
   [Display(Name = "Hydrodash")]
   Hydrodash,
   [Display(Name = "IIG")]
   Iig,
   [Display(Name = "Long Jump")]
   LongJump,
   [Display(Name = "Low")]
   Low,
   [Display(Name = "Lure")]
   Lure,
   [Display(Name = "Morning Briefing")]
   MorningBriefing,
   [Display(Name = "Regular")]
   Regular,
   [Display(Name = "Speed")]
   Speed,
   [Display(Name = "Splash")]
   Splash,
   [Display(Name = "Stick")]
   Stick,
   [Display(Name = "Team Dinner")]
   TeamDinner,
   [Display(Name = "Three Plus")]
   ThreePlus,
   [Display(Name = "Timed Gauntlet")]
   TimedGauntlet,
   [Display(Name = "Top 9")]
   Top9,
   [Display(Name = "Wait List")]
   WaitList,
   [Display(Name = "Specialty")]
   Specialty
}
