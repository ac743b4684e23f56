// Stand-in for the Jaldezo backend, which is not in this code base: api/DogSplashes.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Models.DogSplashes;
using Jaldezo.Shared.Models.DogTitles;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/DogSplashes/UpdateDogSplashAndJumps: stores a dog's jumps, score and division in its "DogSplashes"
/// row and answers the title this score newly earned (a "DogTitles" row is added), or JSON null.
/// </summary>
public static class DogSplashesEndpoints
{
    /// <summary>The grid fields a score update stores; the dog's names come from the dog itself.</summary>
    private static readonly string[] ScoreFields =
    [
        "Score", "Division", "PaidNoJump", "NonQualifying", "NotScoredYet",
        "Jump1Ft", "Jump1In", "Jump2Ft", "Jump2In", "Jump3Ft", "Jump3In", "Jump4Ft", "Jump4In",
        "Time1", "Time2", "Time3", "Time4", "Time1String", "Time2String", "Time3String", "Time4String",
        "HighestGrab", "FirstGrab", "FirstMiss", "TotalGrabs", "TotalMisses", "Vw",
    ];

    public static void Map(IEndpointRouteBuilder api)
    {
        api.MapGroup("DogSplashes").MapPost("UpdateDogSplashAndJumps", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<DogSplashGridModel>(request);
            if (error != null)
            {
                return error;
            }
            var id = DataStore.IdOf(row);
            var entry = store.Get("DogSplashes", id);
            if (entry == null)
            {
                return ApiResults.NotFound();
            }

            var changes = new JsonObject { ["Id"] = id };
            foreach (var field in ScoreFields)
            {
                changes[field] = row[field]?.DeepClone();
            }
            store.Update("DogSplashes", changes);
            return ApiResults.Json(NewTitle(store, store.Get("DogSplashes", id)));
        });
    }

    /// <summary>
    /// The title whose legs this dog has just reached: qualifying scores (not non-qualifying, not a paid
    /// no-jump) of the title's splash type in the title's division. Each title is earned once.
    /// </summary>
    public static DogTitleGridModel NewTitle(DataStore store, JsonObject entry)
    {
        var division = Text(entry["Division"]);
        if (string.IsNullOrEmpty(Text(entry["Score"])) || string.IsNullOrEmpty(division)
            || entry["NonQualifying"]?.GetValue<bool>() == true || entry["PaidNoJump"]?.GetValue<bool>() == true)
        {
            return null;
        }

        var dogId = Text(entry["DogId"]);
        var splashTypes = store.All("EventSplashes").ToDictionary(DataStore.IdOf, s => s["SplashType"]?.GetValue<int>() ?? 0);
        var type = splashTypes.GetValueOrDefault(Text(entry["EventSplashId"]) ?? "");
        var legs = store.All("DogSplashes").Count(d => Text(d["DogId"]) == dogId && Text(d["Division"]) == division
            && splashTypes.GetValueOrDefault(Text(d["EventSplashId"]) ?? "") == type
            && !string.IsNullOrEmpty(Text(d["Score"])) && d["NonQualifying"]?.GetValue<bool>() != true && d["PaidNoJump"]?.GetValue<bool>() != true);
        var owned = store.All("DogTitles").Where(t => Text(t["DogId"]) == dogId).Select(t => Text(t["TitleId"])).ToHashSet();
        var title = store.All("Titles").FirstOrDefault(t => t["IsActive"]?.GetValue<bool>() != false && Text(t["Division"]) == division
            && (t["SplashType"]?.GetValue<int>() ?? 0) == type && (t["TitleLegs"]?.GetValue<int>() ?? 0) > 0
            && legs >= t["TitleLegs"].GetValue<int>() && !owned.Contains(DataStore.IdOf(t)));
        if (title == null)
        {
            return null;
        }

        var dog = store.Get("Dogs", dogId) ?? new JsonObject();
        var earned = new DogTitleGridModel
        {
            Title = Text(title["TitleAb"]),
            Description = Text(title["TitleName"]),
            DateEarned = DateOnly.FromDateTime(DateTime.Today),
            Type = (Jaldezo.Shared.Constants.Enums.SplashType)type,
            Division = division,
            TotalJumps = legs,
            CallName = Text(dog["CallName"]),
            FullName = Text(dog["FullName"]),
            OwnerName = Text(dog["Owner"]),
            JaldezoNumber = dog["JaldezoId"]?.GetValue<int>(),
        };
        var row = DataStore.ToRow(earned);
        row["DogId"] = dogId;
        row["TitleId"] = DataStore.IdOf(title);
        row["EventId"] = Text(entry["EventId"]);
        row["DogSplashId"] = DataStore.IdOf(entry);
        earned.Id = store.Add("DogTitles", row);
        return earned;
    }
}
