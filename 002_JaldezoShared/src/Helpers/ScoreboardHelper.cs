/*
 * Filters scoreboard rows to one division, sorts them with tie-breakers that depend on the splash
 * type, and assigns ranks by sorted position.
 */
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.Scoreboard;

namespace Jaldezo.Shared.Helpers;

public class ScoreboardHelper
{
    public static List<ScoreboardEventScoreModel> GetRegionalScoreboard(List<ScoreboardEventScoreModel> scoreboardData,
        string selectedClass, SplashType splashType, List<DivisionGridModel> divisions, string divisionId)
    {
        // If no division has the given Id, division is null and the name filter below throws.
        var division = divisions
            .Where(m => m.Id == divisionId)
            .FirstOrDefault();

        var results = scoreboardData
            .Where(m => m.Division == division.Name)
            .ToList();

        // Any other splash type keeps the filtered order.
        if (splashType == SplashType.TimedGauntlet)
        {
            results = results
                .OrderByDescending(m => m.TopScore)
                .ThenByDescending(m => m.Score2)
                .ThenByDescending(m => m.RecentAverage)
                .ThenByDescending(m => m.SeasonAverage)
                .ToList();
        }
        else if (splashType == SplashType.AirRetrieve)
        {
            results = results
                .OrderByDescending(m => m.TopScore)
                .ThenBy(m => m.Missses)
                .ThenByDescending(m => m.FirstMiss)
                .ThenByDescending(m => m.RecentAverage)
                .ThenByDescending(m => m.SeasonAverage)
                .ToList();
        }
        else if (splashType == SplashType.HydroDash)
        {
            // Lower scores come first here; a TopScore of 0 sorts as decimal.MaxValue, so it falls
            // to the end.
            results = results
                .OrderBy(m => m.TopScore == 0 ? decimal.MaxValue : m.TopScore)
                .ThenBy(m => m.Score2)
                .ThenBy(m => m.RecentAverage)
                .ThenBy(m => m.SeasonAverage)
                .ToList();
        }

        // Only rows with a positive TopScore get a Rank, which is their 1-based sorted position;
        // for example, scores 9, 7, 0 give ranks 1 and 2 and leave the third row unranked.
        foreach (var result in results)
        {
            if (result.TopScore > 0)
                result.Rank = results.IndexOf(result) + 1;
        }

        return results;
    }
}
