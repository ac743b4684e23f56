// Stand-in for the Jaldezo backend, which is not in this code base: api/Facilities.
using System.Text.Json;
using System.Text.Json.Nodes;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Facilities;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Facilities (store collection "Facilities": the fields of FacilityEditModel/GridModel, with
/// SecretaryId = the id of the secretary's user): GetGrid, GetById, Add, Update, Delete, GetDropdown, GetFacilityIdsForSecretary,
/// GetMyFacilities. Written out rather than with Resource() because the grid's EventCount depends on
/// the filter's Year.
/// </summary>
public static class FacilitiesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var facilities = api.MapGroup("Facilities");

        // Every facility; EventCount = its events of the season year asked for (all years when none).
        facilities.MapPost("GetGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            var year = Text(body["Year"]);
            var events = store.All("Events").Where(e => string.IsNullOrEmpty(year) || EventYear(store, e) == year).ToList();
            var users = store.All("Users");
            return Grid(store.All("Facilities").Select(row =>
            {
                var facility = DataStore.As<FacilityGridModel>(row);
                facility.EventCount = events.Count(e => Text(e["FacilityId"]) == facility.Id);
                facility.SecretaryName = UserName(users.FirstOrDefault(u => DataStore.IdOf(u) == facility.SecretaryId))
                    ?? facility.SecretaryName;
                return facility;
            }), filter);
        });

        // The facility with its images (collection "FacilityImages", by Order), or JSON null.
        facilities.MapGet("GetById", (DataStore store, string id = null) =>
        {
            var facility = store.Get<FacilityEditModel>("Facilities", id);
            if (facility != null)
            {
                facility.FacilityImages = FacilityImagesEndpoints.ImagesOf(store, facility.Id);
            }
            return ApiResults.Json(facility);
        }).AllowAnonymous(); // the public facility and event pages ask

        facilities.MapPost("Add", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadFacility(request, store);
            return error ?? ApiResults.Id(store.Add("Facilities", row));
        });

        facilities.MapPost("Update", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadFacility(request, store);
            return error ?? (store.Update("Facilities", row) ? ApiResults.Id(DataStore.IdOf(row)) : ApiResults.NotFound());
        });

        facilities.MapDelete("Delete", (DataStore store, string id = null) =>
            store.Delete("Facilities", id) ? ApiResults.Id(id) : ApiResults.NotFound());

        facilities.MapGet("GetDropdown", (DataStore store) => ApiResults.Json(Dropdown(store.All("Facilities"), "Name")));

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

        // The ids of the facilities a secretary (empty: the signed-in user) is the secretary of.
        facilities.MapGet("GetFacilityIdsForSecretary", (HttpContext http, DataStore store, string secretaryId = null) =>
        {
            var userId = string.IsNullOrEmpty(secretaryId) ? http.User.GetId() : secretaryId;
            return ApiResults.Json(store.All("Facilities").Where(row => Text(row["SecretaryId"]) == userId)
                .Select(DataStore.IdOf).ToList());
        });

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
    }

    /// <summary>
    /// A posted FacilityEditModel as a row: Name is required; the images live in their own collection
    /// and SecretaryName follows SecretaryId.
    /// </summary>
    private static async Task<(JsonObject Row, IResult Error)> ReadFacility(HttpRequest request, DataStore store)
    {
        var (row, error) = await ReadEditModel<FacilityEditModel>(request);
        if (error != null)
        {
            return (null, error);
        }
        if (string.IsNullOrWhiteSpace(Text(row["Name"])))
        {
            return (null, ApiResults.FieldErrors(new Dictionary<string, string[]> { ["Name"] = ["Name is required."] }));
        }

        row.Remove("FacilityImages");
        row["SecretaryName"] = UserName(store.Get("Users", Text(row["SecretaryId"])));
        return (row, null);
    }

    /// <summary>An event's season year: its season's SeasonYear, else the year of its StartDate.</summary>
    public static string EventYear(DataStore store, JsonObject row) =>
        Text(store.Get("Seasons", Text(row["SeasonId"]))?["SeasonYear"]) ?? Text(row["StartDate"])?[..4];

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
