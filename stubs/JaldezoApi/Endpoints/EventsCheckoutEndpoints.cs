// Stand-in for the Jaldezo backend, which is not in this code base: api/Events.
using Jaldezo.Shared.Models.Events;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>api/Events (store collection "Events": the fields of EventEditModel/GridModel).</summary>
public static class EventsCheckoutEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var events = api.MapGroup("Events");

        // One event, or JSON null (the checkout reads an event registration's event; the public event
        // page and the scoreboards too, so anonymous, with the flags computed from its splashes).
        events.MapGet("GetById", (DataStore store, string id = null) =>
            ApiResults.Json(EventsEndpoints.EditModel(store, store.Get("Events", id)))).AllowAnonymous();
    }
}
