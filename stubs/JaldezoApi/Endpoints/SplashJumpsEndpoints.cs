// Stand-in for the Jaldezo backend, which is not in this code base: api/SplashJumps (scoreboards and invite lists).
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.NationalInvites;
using Jaldezo.Shared.Models.Scoreboard;
using Jaldezo.Shared.Models.Seasons;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/SplashJumps: the scoreboards and the national-invite lists, computed from the recorded jumps:
/// the scored rows of the store's "DogSplashes" (a splash's score = FinalScore, else the best of
/// Splash1Score/Splash2Score, else the recorded Jump{n}Ft/In in feet; hydro dash is a time, lower is better), with "Dogs", "Events",
/// "EventSplashes", "Divisions", "Seasons" and "DogInvites" (DogId, Reason, SplashType, DivisionId,
/// Class, SeasonId, EventId).
/// </summary>
public static class SplashJumpsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var jumps = api.MapGroup("SplashJumps");

        // A regional/national event's results of one splash type and class: one row per dog, Division =
        // the name of the division its top score falls in; best first.
        jumps.MapPost("GetSplashesForScoreboard", (DataStore store, ScoreboardSplashesFilter filter) =>
        {
            var e = store.Get<EventEditModel>("Events", filter.EventId);
            if (e == null)
            {
                return ApiResults.Json(new List<ScoreboardEventScoreModel>());
            }

            var divisions = Divisions(store, filter.SplashType, filter.Class);
            var season = Season(store, e.SeasonId);
            var rows = Scores(store, filter.SplashType, filter.Class, s => s.EventId == e.Id)
                .GroupBy(s => s.Dog.Id)
                .Select(g => ScoreRow(store, g.ToList(), filter.SplashType, divisions, season))
                .Where(r => r.Division != null);
            return ApiResults.Json(Best(rows, r => r.TopScore, filter.SplashType).ToList());
        });

        // A qualifier event's results: one row per scored splash of a dog (the page groups them by dog),
        // with the dog's season qualification for each splash type (the season's minimum number of
        // scored splashes reached) and whether this event's splashes reached it.
        jumps.MapPost("GetSplashesForQualifierScoreboard", (DataStore store, ScoreboardSplashesFilter filter) =>
        {
            var e = store.Get<EventEditModel>("Events", filter.EventId);
            if (e == null)
            {
                return ApiResults.Json(new List<ScoreboardQualifierEventScoreModel>());
            }

            var season = Season(store, e.SeasonId);
            var rows = Scores(store, filter.SplashType, filter.Class, s => s.EventId == e.Id).Select(s =>
            {
                var row = new ScoreboardQualifierEventScoreModel
                {
                    Id = s.Id, DogId = s.Dog.Id, JaldezoId = s.Dog.JaldezoNumber, CallName = s.Dog.CallName, Dob = s.Dog.Dob,
                    Breed = s.Dog.Breed, Owner = s.Dog.Owner, Class = s.Dog.Class, TopScore = s.Value,
                    Missses = s.Misses, FirstMiss = (int?)s.FirstMiss, Highest = s.Highest,
                };
                (row.QualifiedDistanceJump, row.EventTriggeredDistanceJumpQualification) = Qualified(store, s.Dog.Id, SplashType.DistanceJump, season, e);
                (row.QualifiedAirRetrieve, row.EventTriggeredAirRetrieveQualification) = Qualified(store, s.Dog.Id, SplashType.AirRetrieve, season, e);
                (row.QualifiedHydroDash, row.EventTriggeredHydroDashQualification) = Qualified(store, s.Dog.Id, SplashType.HydroDash, season, e);
                return row;
            });
            return ApiResults.Json(rows.ToList());
        });

        jumps.MapPost("GetSplashesForTop10", (DataStore store, NationalInviteSplashesFilter filter) =>
            ApiResults.Json(Top10(store, filter.SplashType, filter.Class, filter.DivisionId)));

        // The current season's regional results of a splash type and class: one row per dog (its best
        // regional result), Division = the id of the division its top score falls in.
        jumps.MapPost("GetSplashesForTop25", (DataStore store, NationalInviteSplashesFilter filter) =>
        {
            var season = CurrentSeason(store);
            var regionals = store.All<EventEditModel>("Events").Where(e => e.SeasonId == season?.Id && IsRegional(e.Type))
                .Select(e => e.Id).ToHashSet();
            var divisions = Divisions(store, filter.SplashType, filter.Class);
            var rows = Scores(store, filter.SplashType, filter.Class, s => regionals.Contains(s.EventId))
                .GroupBy(s => (s.Dog.Id, s.EventId))
                .Select(g => ScoreRow(store, g.ToList(), filter.SplashType, divisions, season))
                .Where(r => r.Division != null)
                .GroupBy(r => r.DogId)
                .Select(g => Best(g, r => r.TopScore, filter.SplashType).First())
                .Select(r => new NationalInviteTop25Model
                {
                    DogId = r.DogId, JaldezoId = r.JaldezoId, CallName = r.CallName, Dob = r.Dob, Breed = r.Breed, Owner = r.Owner,
                    Division = divisions.First(d => d.Name == r.Division).Id,
                    Missses = r.Missses, FirstMiss = r.FirstMiss, RecentAverage = r.RecentAverage, SeasonAverage = r.SeasonAverage,
                    Score1 = r.Score1, Score2 = r.Score2, TopScore = r.TopScore, HasNationalInvite = r.HasNationalInvite,
                    InvitedByTop25 = Invites(store, r.DogId, filter.SplashType, season?.Id).Any(i => Text(i["Reason"]) == ((int)NationalInviteReason.Top25).ToString()),
                });
            return ApiResults.Json(rows.ToList());
        });
    }

    /// <summary>One scored splash of a dog.</summary>
    public record Score(string Id, string EventId, DogGridModel Dog, decimal Value, DateTime Date, int? Misses, decimal? FirstMiss, int? Highest);

    public static bool IsRegional(EventType type) => type is EventType.Regional or EventType.JuniorRegional or EventType.RG;

    public static SeasonEditModel Season(DataStore store, string id) => store.Get<SeasonEditModel>("Seasons", id);

    public static SeasonEditModel CurrentSeason(DataStore store) =>
        store.All<SeasonEditModel>("Seasons").FirstOrDefault(s => s.CurrentSeason);

    /// <summary>Whether a dog is a veteran (8 years or older) on a day.</summary>
    public static bool IsVeteran(DogGridModel dog, DateOnly day) => dog.Dob != default && dog.Dob.AddYears(8) <= day;

    /// <summary>
    /// The scored splashes of a splash type whose dog is in the class ("Veteran": Open dogs aged 8 or
    /// more on the splash day), of the events the predicate keeps.
    /// </summary>
    public static List<Score> Scores(DataStore store, SplashType type, string dogClass, Func<Score, bool> keep)
    {
        var dogs = store.All<DogGridModel>("Dogs").ToDictionary(d => d.Id);
        var splashes = store.All("EventSplashes").ToDictionary(DataStore.IdOf);
        var scores = new List<Score>();
        foreach (var row in store.All("DogSplashes").Where(r => r["IsActive"]?.GetValue<bool>() != false))
        {
            var splash = splashes.GetValueOrDefault(Text(row["EventSplashId"]) ?? "");
            var splashType = row["DogSplashType"]?.GetValue<int>() ?? splash?["SplashType"]?.GetValue<int>() ?? 0;
            var score = row["FinalScore"]?.GetValue<decimal>()
                        ?? new[] { row["Splash1Score"]?.GetValue<decimal>(), row["Splash2Score"]?.GetValue<decimal>() }.Max()
                        ?? Recorded(row, splashType == (int)SplashType.HydroDash);
            if (splashType != (int)type || score == null || !dogs.TryGetValue(Text(row["DogId"]) ?? "", out var dog))
            {
                continue;
            }

            var date = splash?["SplashDate"]?.GetValue<DateTime>() ?? default;
            var inClass = dogClass == "Veteran"
                ? dog.Class == "Open" && IsVeteran(dog, DateOnly.FromDateTime(date))
                : string.IsNullOrEmpty(dogClass) || dog.Class == dogClass;
            var item = new Score(DataStore.IdOf(row), Text(row["EventId"]), dog, score.Value, date,
                row["TotalMisses"]?.GetValue<int>(), row["FirstMiss"]?.GetValue<decimal>(), row["HighestGrab"]?.GetValue<int>());
            if (inClass && keep(item))
            {
                scores.Add(item);
            }
        }
        return scores.OrderBy(s => s.Date).ToList();
    }

    /// <summary>
    /// The score of the jumps the event editor records on a DogSplashes row: the longest of Jump{n}Ft/In in
    /// feet, or for hydro dash the fastest Time{n}; null when nothing is recorded.
    /// </summary>
    private static decimal? Recorded(JsonObject row, bool hydroDash)
    {
        var values = Enumerable.Range(1, 4).Select(n => hydroDash
                ? row[$"Time{n}"]?.GetValue<decimal>()
                : row[$"Jump{n}Ft"] is { } feet ? feet.GetValue<int>() + (row[$"Jump{n}In"]?.GetValue<int>() ?? 0) / 12m : null)
            .Where(v => v != null && v > 0).ToList();
        return values.Count == 0 ? null : hydroDash ? values.Min() : values.Max();
    }

    /// <summary>The active divisions of a splash type and class (Veteran dogs jump in the Open divisions).</summary>
    public static List<DivisionGridModel> Divisions(DataStore store, SplashType type, string dogClass) =>
        store.All<DivisionGridModel>("Divisions")
            .Where(d => d.IsActive && d.Type == type && d.Class == (dogClass == "Veteran" ? "Open" : dogClass))
            .ToList();

    /// <summary>The division a score falls in (Start ≤ score ≤ End, missing bounds open).</summary>
    public static DivisionGridModel DivisionOf(List<DivisionGridModel> divisions, decimal? score) =>
        score == null ? null : divisions.FirstOrDefault(d => (d.Start == null || d.Start <= score) && (d.End == null || score <= d.End));

    /// <summary>Best first: higher scores, except hydro dash times (lower).</summary>
    public static IEnumerable<T> Best<T>(IEnumerable<T> rows, Func<T, decimal?> score, SplashType type) =>
        type == SplashType.HydroDash ? rows.OrderBy(r => score(r) ?? decimal.MaxValue) : rows.OrderByDescending(score);

    private static decimal? Top(IEnumerable<decimal> scores, SplashType type) =>
        !scores.Any() ? null : type == SplashType.HydroDash ? scores.Min() : scores.Max();

    /// <summary>A dog's invites of a splash type in a season.</summary>
    public static IEnumerable<JsonObject> Invites(DataStore store, string dogId, SplashType type, string seasonId)
    {
        var year = Text(store.Get("Seasons", seasonId)?["SeasonYear"]);
        return store.All("DogInvites").Where(i => Text(i["DogId"]) == dogId && i["SplashType"]?.GetValue<int>() == (int)type
                                                  && (Text(i["SeasonId"]) == seasonId || (year != null && Text(i["Season"]) == year))
                                                  && i["IsActive"]?.GetValue<bool>() != false);
    }

    /// <summary>A dog's scoreboard row from its scored splashes of one event.</summary>
    private static ScoreboardEventScoreModel ScoreRow(DataStore store, List<Score> splashes, SplashType type,
        List<DivisionGridModel> divisions, SeasonEditModel season)
    {
        var dog = splashes[0].Dog;
        var seasonEvents = store.All<EventEditModel>("Events").Where(e => e.SeasonId == season?.Id).Select(e => e.Id).ToHashSet();
        var seasonScores = Scores(store, type, null, s => s.Dog.Id == dog.Id && seasonEvents.Contains(s.EventId)).Select(s => s.Value).ToList();
        var top = Top(splashes.Select(s => s.Value), type);
        return new ScoreboardEventScoreModel
        {
            Id = dog.Id, DogId = dog.Id, JaldezoId = dog.JaldezoNumber, CallName = dog.CallName, Dob = dog.Dob,
            Breed = dog.Breed, Owner = dog.Owner, Class = dog.Class,
            Division = DivisionOf(divisions, top)?.Name,
            Score1 = splashes[0].Value,
            Score2 = splashes.Count > 1 ? splashes[1].Value : null,
            TopScore = top,
            Missses = splashes.Sum(s => s.Misses ?? 0),
            FirstMiss = splashes[0].FirstMiss,
            SeasonAverage = seasonScores.Count == 0 ? null : Math.Round(seasonScores.Average(), 2),
            RecentAverage = seasonScores.Count == 0 ? null : Math.Round(seasonScores.TakeLast(3).Average(), 2),
            HasNationalInvite = Invites(store, dog.Id, type, season?.Id).Any(),
        };
    }

    /// <summary>The season's minimum number of scored splashes of a type for a nationals invite.</summary>
    public static int MinimumJumps(SeasonEditModel season, SplashType type) => season == null ? int.MaxValue : type switch
    {
        SplashType.AirRetrieve => season.AirRetrieveMinimumJumpCountForNationalsInvite,
        SplashType.HydroDash => season.HydroDashMinimumJumpCountForNationalsInvite,
        _ => season.DistanceJumpMinimumJumpCountForNationalsInvite,
    };

    /// <summary>(has the dog reached the season's minimum of a type, did this event's splashes reach it).</summary>
    private static (bool, bool) Qualified(DataStore store, string dogId, SplashType type, SeasonEditModel season, EventEditModel e)
    {
        var seasonEvents = store.All<EventEditModel>("Events").Where(x => x.SeasonId == season?.Id).ToDictionary(x => x.Id);
        var scores = Scores(store, type, null, s => s.Dog.Id == dogId && seasonEvents.ContainsKey(s.EventId));
        var minimum = MinimumJumps(season, type);
        var before = scores.Count(s => seasonEvents[s.EventId].StartDate < e.StartDate);
        var through = scores.Count(s => seasonEvents[s.EventId].StartDate <= e.StartDate);
        return (scores.Count >= minimum, before < minimum && through >= minimum);
    }

    /// <summary>
    /// The current season's division top 10 of a splash type and class: each dog with its scored splash
    /// count and the average of its best three scores (the score that places it in a division), ranked
    /// best first; WillGetNationalInvite = in the top 10, with the season's minimum of splashes and
    /// no invite yet.
    /// </summary>
    public static List<NationalInviteTop10Model> Top10(DataStore store, SplashType type, string dogClass, string divisionId)
    {
        var season = CurrentSeason(store);
        var divisions = Divisions(store, type, dogClass);
        var seasonEvents = store.All<EventEditModel>("Events").Where(e => e.SeasonId == season?.Id).Select(e => e.Id).ToHashSet();
        var rows = Scores(store, type, dogClass, s => seasonEvents.Contains(s.EventId))
            .GroupBy(s => s.Dog.Id)
            .Select(g =>
            {
                var dog = g.First().Dog;
                var best = Best(g.Select(s => s.Value), s => s, type).Take(3).ToList();
                return new NationalInviteTop10Model
                {
                    DogId = dog.Id, JaldezoId = dog.JaldezoNumber, CallName = dog.CallName, Breed = dog.Breed, Owner = dog.Owner,
                    IsVeteran = IsVeteran(dog, DateOnly.FromDateTime(DateTime.Today)),
                    Count = g.Count(),
                    HighScoreAverage = Math.Round(best.Average(), 2),
                    HasNationalInvite = Invites(store, dog.Id, type, season?.Id).Any(),
                };
            })
            .Where(r => DivisionOf(divisions, r.HighScoreAverage)?.Id == divisionId);
        var ranked = Best(rows, r => r.HighScoreAverage, type).ToList();
        for (var i = 0; i < ranked.Count; i++)
        {
            ranked[i].Rank = i + 1;
            ranked[i].WillGetNationalInvite = ranked[i].Rank <= 10 && ranked[i].Count >= MinimumJumps(season, type) && !ranked[i].HasNationalInvite;
        }
        return ranked;
    }
}
