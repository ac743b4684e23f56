// Stand-in for the Jaldezo backend, which is not in this code base: the no-show reports of api/EventRegistration.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Models.EventRegistration;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/EventRegistration/GetEventNoShowGrid and GetDroppedSplashesGrid: one row per owner, computed from the
/// "EventRegistrations" collection (a registration is a no-show when "EventNoShow" or "NoShow" is true;
/// "DroppedSplashes" counts the splashes dropped from it).
/// </summary>
public static class NoShowsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var registrations = api.MapGroup("EventRegistration");

        registrations.MapPost("GetEventNoShowGrid", async (HttpRequest request, DataStore store) =>
        {
            var (_, filter, error) = await ReadFilter(request);
            return error ?? Grid(PerOwner(store, IsNoShow), filter);
        });

        registrations.MapPost("GetDroppedSplashesGrid", async (HttpRequest request, DataStore store) =>
        {
            var (_, filter, error) = await ReadFilter(request);
            return error ?? Grid(PerOwner(store, row => (row["DroppedSplashes"]?.GetValue<int>() ?? 0) > 0), filter);
        });
    }

    public static bool IsNoShow(JsonObject row) =>
        row["EventNoShow"]?.GetValue<bool>() == true || row["NoShow"]?.GetValue<bool>() == true;

    /// <summary>The matching registrations grouped by owner (UserId, else OwnerId), the latest event first.</summary>
    private static IEnumerable<NoShowGridModel> PerOwner(DataStore store, Func<JsonObject, bool> match) =>
        store.All("EventRegistrations").Where(match)
            .GroupBy(row => Text(row["UserId"]) ?? Text(row["OwnerId"]))
            .Select(group =>
            {
                var user = store.Get("Users", group.Key);
                var events = group.Select(row => store.Get("Events", Text(row["EventId"])))
                    .Where(e => e != null).OrderByDescending(e => Text(e["StartDate"])).ToList();
                var last = events.FirstOrDefault();
                return new NoShowGridModel
                {
                    UserId = group.Key,
                    UserName = UserName(user) ?? Text(group.First()["Owner"]),
                    NoShowCount = events.Select(DataStore.IdOf).Distinct().Count(),
                    MissedSplashes = group.Sum(row => row["PreRegSplashes"]?.GetValue<int>() ?? 0),
                    DroppedSplashes = group.Sum(row => row["DroppedSplashes"]?.GetValue<int>() ?? 0),
                    LastMissedEventId = DataStore.IdOf(last),
                    LastMissedEventName = Text(last?["Name"]),
                    LastMissedEventDate = DateOnly.TryParse(Text(last?["StartDate"]), out var date) ? date : null,
                    DogNames = group.Select(row => Text(store.Get("Dogs", Text(row["DogId"]))?["CallName"])).Where(n => n != null).Distinct().ToList(),
                    PreRegDisabled = user?["PreRegDisabled"]?.GetValue<bool>() == true,
                };
            });
}
