// Stand-in for the Jaldezo backend, which is not in this code base: api/EventRegistration.
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/EventRegistration (collection "EventRegistrations": Id, EventId, DogId, UserId, IsActive):
/// GetEventRegDropdownForEvent.
/// </summary>
public static class EventRegistrationFacilityEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var registrations = api.MapGroup("EventRegistration");

        // The event's registrations as {Name = "Owner, Dog(JaldezoId)", Value = registration id}.
        registrations.MapGet("GetEventRegDropdownForEvent", (DataStore store, string eventId = null) =>
            ApiResults.Json(store.All("EventRegistrations")
                .Where(row => Text(row["EventId"]) == eventId)
                .Select(row =>
                {
                    var dog = store.Get("Dogs", Text(row["DogId"]));
                    var owner = FacilitiesEndpoints.UserName(store.Get("Users", Text(row["UserId"])));
                    return new Jaldezo.Shared.Models.Generic.DropdownItem
                    {
                        Name = $"{owner}, {Text(dog?["CallName"])}({Text(dog?["JaldezoId"])})",
                        Value = DataStore.IdOf(row),
                    };
                })
                .OrderBy(item => item.Name)
                .ToList()));
    }
}
