// Stand-in for the Jaldezo backend, which is not in this code base: api/DogInvites (national invites saved from the invite lists).
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.DogInvites;
using Jaldezo.Shared.Models.NationalInvites;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/DogInvites (store collection "DogInvites": DogId, Reason, SplashType, DivisionId, Class,
/// SeasonId and Season (its year), EventId = InviteId, DivisionName, EventName, DateEarned, IsActive): the saves of /NationalInviteTop10, /NationalInviteTop25
/// and the event scoreboard.
/// </summary>
public static class DogInvitesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var invites = api.MapGroup("DogInvites");

        // Whether top 10 invites of the current season were saved for the splash type and class.
        invites.MapPost("HasExistingTop10Invites", (DataStore store, NationalInviteSplashesFilter filter) =>
        {
            var season = SplashJumpsEndpoints.CurrentSeason(store);
            return ApiResults.Json(store.All("DogInvites").Any(i =>
                i["Reason"]?.GetValue<int>() == (int)NationalInviteReason.Top10 && i["SplashType"]?.GetValue<int>() == (int)filter.SplashType
                && Text(i["Class"]) == filter.Class && Text(i["SeasonId"]) == season?.Id));
        });

        // Invites every dog the division top 10 lists of the splash type and class mark
        // WillGetNationalInvite; answers the number of invites added.
        invites.MapPost("SaveTop10DogInvites", (DataStore store, NationalInviteSplashesFilter filter) =>
        {
            var added = 0;
            foreach (var division in SplashJumpsEndpoints.Divisions(store, filter.SplashType, filter.Class))
            {
                foreach (var dog in SplashJumpsEndpoints.Top10(store, filter.SplashType, filter.Class, division.Id).Where(d => d.WillGetNationalInvite))
                {
                    Add(store, dog.DogId, NationalInviteReason.Top10, filter.SplashType, division.Id, filter.Class, Championship(store));
                    added++;
                }
            }
            return ApiResults.Id(added.ToString());
        });

        // Invites the ticked dogs of a division (not already invited by the top 25 % for that type).
        invites.MapPost("SaveTop25DogInvites", (DataStore store, SaveTop25DogInvites model) =>
        {
            var season = SplashJumpsEndpoints.CurrentSeason(store);
            var added = 0;
            foreach (var dogId in (model.DogIds ?? []).Distinct().Where(id => store.Get("Dogs", id) != null))
            {
                if (!SplashJumpsEndpoints.Invites(store, dogId, model.SplashType, season?.Id)
                        .Any(i => i["Reason"]?.GetValue<int>() == (int)NationalInviteReason.Top25))
                {
                    var division = store.Get("Divisions", model.DivisionId);
                    Add(store, dogId, NationalInviteReason.Top25, model.SplashType, model.DivisionId, Text(division?["Class"]), model.EventId);
                    added++;
                }
            }
            return ApiResults.Id(added.ToString());
        });
    }

    /// <summary>The id of the current season's championship (Events/GetChampionshipForCurrentYear).</summary>
    private static string Championship(DataStore store) => EventsEndpoints.Championship(store)?.Id;

    /// <summary>Stores an invite of the current season; DivisionId keeps the division's name, as the dog page's invite editor posts it.</summary>
    public static void Add(DataStore store, string dogId, NationalInviteReason reason, SplashType type, string divisionId, string dogClass, string eventId) =>
        store.Add("DogInvites", new JsonObject
        {
            ["IsActive"] = true,
            ["DogId"] = dogId,
            ["Reason"] = (int)reason,
            ["SplashType"] = (int)type,
            ["DivisionId"] = Text(store.Get("Divisions", divisionId)?["Name"]),
            ["Class"] = dogClass,
            ["SeasonId"] = SplashJumpsEndpoints.CurrentSeason(store)?.Id,
            ["Season"] = SplashJumpsEndpoints.CurrentSeason(store)?.SeasonYear,
            ["DivisionName"] = Text(store.Get("Divisions", divisionId)?["Name"]),
            ["EventId"] = eventId,
            ["InviteId"] = eventId,
            ["EventName"] = Text(store.Get("Events", eventId)?["Name"]),
            ["DateEarned"] = DateTime.UtcNow.ToString("O"),
        });
}
