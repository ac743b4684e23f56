// Stand-in for the Jaldezo backend, which is not in this code base: api/Facilities.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Extensions;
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

        // Value = facility id, Name = facility name (judge editor, e-mail, event pickers).
        facilities.MapGet("GetDropdown", (DataStore store) => ApiResults.Json(Dropdown(store.All("Facilities"), "Name")));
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
