/*
 * Holds one dog's line on a qualifier-event scoreboard, and the filter used to pick scoreboard
 * splashes. For each of distance jump, air retrieve and hydro dash, the score model carries two
 * flags. One says whether the dog is qualified, and the other says whether this event set off that
 * qualification. Ranking, a top-three average, jump count and miss details come alongside.
 */
using Jaldezo.Shared.Constants.Enums;
using System;

namespace Jaldezo.Shared.Models.Scoreboard
{
    public class ScoreboardQualifierEventScoreModel
    {
        public string Id { get; set; }
        public int Rank { get; set; }
        public int JaldezoId { get; set; }
        public string CallName { get; set; }
        public bool QualifiedDistanceJump { get; set; }
        public bool QualifiedAirRetrieve { get; set; }
        public bool QualifiedHydroDash { get; set; }
        public bool EventTriggeredDistanceJumpQualification { get; set; }
        public bool EventTriggeredAirRetrieveQualification { get; set; }
        public bool EventTriggeredHydroDashQualification { get; set; }
        public DateOnly Dob { get; set; }
        public string? Breed { get; set; }
        public string? BreedId { get; set; }
        public string? Owner { get; set; }
        public decimal? Top3Average { get; set; }
        public int Jumps { get; set; }
        public string? DogId { get; set; }
        public string Division { get; set; }
        public string Class { get; set; }
        public int? Missses { get; set; }
        public int? FirstMiss { get; set; }
        public int? RecentAverage { get; set; }
        public int? Highest { get; set; }
        public decimal? TopScore { get; set; }
    }

    /// <summary>
    /// Selects scoreboard splashes by optional event, class and sub-type. SplashType is a
    /// non-nullable enum, so the filter always carries some splash type value, and that value is
    /// the enum default if none is set.
    /// </summary>
    public class ScoreboardSplashesFilter
    {
        public string? EventId { get; set; }
        public SplashType SplashType { get; set; }
        public string? Class { get; set; }  // Class filter is on a string so Time Trials can be filtered for each Class we create for Time Trial class names
        public string? SubType { get; set; }
    }
}
