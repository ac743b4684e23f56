// Stand-in for the Jaldezo backend, which is not in this code base: api/EventSplashes.
using Jaldezo.Shared.Models.EventSplashes;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>api/EventSplashes (store collection "EventSplashes": the fields of EventSplashEditModel).</summary>
public static class EventSplashesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var splashes = api.MapGroup("EventSplashes");

        // An event's active splashes by date and number (id = the event's id); the public event page asks.
        splashes.MapGet("GetByEventId", (DataStore store, string id = null) => ApiResults.Json(
                store.All<EventSplashEditModel>("EventSplashes")
                    .Where(s => s.EventId == id && s.IsActive)
                    .OrderBy(s => s.SplashDate).ThenBy(s => s.SplashNumber)
                    .ToList()))
            .AllowAnonymous();
    }
}
