// Stand-in for the Jaldezo backend, which is not in this code base: api/EventRegistration.
using Jaldezo.Shared.Models.Emails;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/EventRegistration (store collection "EventRegistrations": EventId, DogId, UserId ...).
/// </summary>
public static class EventRegistrationEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var registrations = api.MapGroup("EventRegistration");

        // The owners of the dogs registered for an event (store "DogOwners"), once per address.
        registrations.MapGet("GetEventRegistrationOwnerEmails/{eventId}", (DataStore store, string eventId) =>
        {
            var dogIds = store.All("EventRegistrations")
                .Where(r => Text(r["EventId"]) == eventId && r["IsActive"]?.GetValue<bool>() != false)
                .Select(r => Text(r["DogId"]))
                .ToHashSet();
            return ApiResults.Json(store.All("DogOwners")
                .Where(o => dogIds.Contains(Text(o["DogId"])) && !string.IsNullOrEmpty(Text(o["Email"])))
                .Select(o => new SystemEmailTargetEditModel
                {
                    EmailAddress = Text(o["Email"]),
                    FirstName = Text(o["FirstName"]),
                    LastName = Text(o["LastName"]),
                })
                .DistinctBy(t => t.EmailAddress)
                .ToList());
        });
    }
}
