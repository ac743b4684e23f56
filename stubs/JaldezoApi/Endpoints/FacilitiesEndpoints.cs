// Stand-in for the Jaldezo backend, which is not in this code base: api/Facilities.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Extensions;
using System.Text.Json;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Facilities;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Facilities (store collection "Facilities": the fields of FacilityEditModel/GridModel, with
/// SecretaryId = the id of the secretary's user).
/// </summary>
public static class FacilitiesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var facilities = api.MapGroup("Facilities");

        // The signed-in user's facilities (SecretaryId = user id) as FacilityPublicGridModel rows
        // (sidebar "My Items" for admins and secretaries).
        facilities.MapGet("GetMyFacilities", (HttpContext http, DataStore store) =>
        {
            var userId = http.User.GetId();
            var events = store.All("Events");
            return ApiResults.Json(store.All("Facilities")
                .Where(row => Text(row["SecretaryId"]) == userId)
                .Select(row => PublicGridModel(row, events))
                .OrderBy(f => f.Name)
                .ToList());
        });

        // A facility as FacilityEditModel, or JSON null; the public facility and event pages ask.
        facilities.MapGet("GetById", (DataStore store, string id = null) =>
                ApiResults.Json(DataStore.As<FacilityEditModel>(store.Get("Facilities", id))))
            .AllowAnonymous();

        // The public facility list: active facilities; with an Address, only those within Distance miles.
        facilities.MapPost("GetPublicGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            var model = body.Deserialize<EventGridFilterModel>(ApiResults.Web);
            var events = store.All("Events");
            var rows = store.All("Facilities")
                .Where(row => row["IsActive"]?.GetValue<bool>() != false)
                .Select(row => PublicGridModel(row, events));
            rows = EventsEndpoints.WithinDistance(rows, model.Address, model.Distance, f => (f.Latitude, f.Longitude), (_, _) => { });
            return Grid(rows.OrderBy(f => f.Name).ToList(), filter);
        }).AllowAnonymous();
    }

    /// <summary>A facility row as a row of the public facility grid (Location = "City, State").</summary>
    public static FacilityPublicGridModel PublicGridModel(JsonObject row, List<JsonObject> events)
    {
        row = row.DeepClone().AsObject();
        var id = DataStore.IdOf(row);
        row["Location"] = string.Join(", ", new[] { Text(row["City"]), Text(row["State"]) }
            .Where(part => !string.IsNullOrEmpty(part)));
        row["NumberOfEvents"] = events.Count(e => Text(e["FacilityId"]) == id);
        return DataStore.As<FacilityPublicGridModel>(row);
    }
}
