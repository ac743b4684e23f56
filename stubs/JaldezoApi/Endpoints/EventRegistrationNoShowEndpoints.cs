// Stand-in for the Jaldezo backend, which is not in this code base: api/EventRegistration (a member's no-shows).
using System.Text.Json.Nodes;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Generic;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>
/// A member's no-shows: registrations ("EventRegistrations", EventRegistration fields) with EventNoShow (or NoShow)
/// set, and their entered splashes ("DogSplashes" with EventRegistrationId and EventSplashId) that were
/// not completed.
/// </summary>
public static class EventRegistrationNoShowEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var registrations = api.MapGroup("EventRegistration");

        // One row per missed splash.
        registrations.MapGet("GetMemberEventNoShows", (DataStore store, string userId = null) =>
            ApiResults.Json(NoShows(store, userId)
                .SelectMany(reg => MissedSplashes(store, reg).Select(splash => new NoShowMemberGridModel
                {
                    EventId = Resources.Text(reg["EventId"]),
                    EventName = Resources.Text(store.Get("Events", Resources.Text(reg["EventId"]))?["Name"]),
                    EventSplashId = DataStore.IdOf(splash),
                    EventSplashNumber = splash["SplashNumber"]?.GetValue<int>() ?? 0,
                    EventSplashDate = splash["SplashDate"]?.GetValue<DateTime>() ?? default,
                    CallName = Resources.Text(store.Get("Dogs", Resources.Text(reg["DogId"]))?["CallName"]),
                    JaldezoNumber = store.Get("Dogs", Resources.Text(reg["DogId"]))?["JaldezoNumber"]?.GetValue<int>() ?? 0,
                    DogId = Resources.Text(reg["DogId"]),
                }))
                .OrderByDescending(row => row.EventSplashDate)
                .ToList()));

        // One row per no-show registration.
        registrations.MapGet("GetMemberRegistrationNoShows", (DataStore store, string userId = null) =>
            ApiResults.Json(NoShows(store, userId).Select(reg =>
            {
                var ev = store.Get("Events", Resources.Text(reg["EventId"]));
                var dog = store.Get("Dogs", Resources.Text(reg["DogId"]));
                var user = store.Get("Users", Resources.Text(reg["UserId"]));
                return new NoShowEventRegGridModel
                {
                    EventId = DataStore.IdOf(ev),
                    EventRegistrationId = DataStore.IdOf(reg),
                    EventName = Resources.Text(ev?["Name"]),
                    UserName = Resources.UserName(user),
                    UserId = DataStore.IdOf(user),
                    CallName = Resources.Text(dog?["CallName"]),
                    JaldezoNumber = dog?["JaldezoNumber"]?.GetValue<int>() ?? 0,
                    MissedSplashes = MissedSplashes(store, reg).Count,
                    DogId = DataStore.IdOf(dog),
                    SecretaryId = Resources.Text(ev?["SecretaryUserId"]),
                };
            }).ToList()));


        // A GET that changes state; the booleans arrive as True/False.
    }

    private static IEnumerable<JsonObject> NoShows(DataStore store, string userId) =>
        store.All("EventRegistrations").Where(reg =>
            Resources.Text(reg["UserId"]) == userId && (reg["EventNoShow"]?.GetValue<bool>() == true || reg["NoShow"]?.GetValue<bool>() == true));

    private static List<JsonObject> MissedSplashes(DataStore store, JsonObject reg) =>
        store.All("DogSplashes")
            .Where(s => Resources.Text(s["EventRegistrationId"]) == DataStore.IdOf(reg) && s["SplashCompleted"]?.GetValue<bool>() != true)
            .Select(s => store.Get("EventSplashes", Resources.Text(s["EventSplashId"])))
            .Where(splash => splash != null)
            .ToList();
}
