// Stand-in for the Jaldezo backend, which is not in this code base: api/ClassChanges.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.ClassChanges;
using Jaldezo.Shared.Models.DogHeights;
using JaldezoApi.Api;
using JaldezoApi.Auth;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/ClassChanges (store collection "ClassChanges": the fields of ClassChangeEditModel/GridModel;
/// a change not yet reviewed has no "Confirmed" value).
/// </summary>
public static class ClassChangesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var classChanges = api.MapGroup("ClassChanges");

        // The number of pending class changes, as a JSON number (sidebar badge for admins).
        classChanges.MapGet("GetPendingCount", (DataStore store) =>
            ApiResults.Json(store.All("ClassChanges").Count(IsPending)));

        // Reviewed changes / pending changes, searched by their text fields.
        classChanges.MapPost("GetGrid", async (HttpRequest request, DataStore store) =>
        {
            var (_, filter, error) = await ReadFilter(request);
            return error ?? Grid(store.All("ClassChanges").Where(row => !IsPending(row)).Select(DataStore.As<ClassChangeGridModel>), filter);
        });
        classChanges.MapPost("GetPendingGrid", async (HttpRequest request, DataStore store) =>
        {
            var (_, filter, error) = await ReadFilter(request);
            return error ?? Grid(store.All("ClassChanges").Where(IsPending).Select(DataStore.As<PendingClassChangeGridModel>), filter);
        });

        // A pending change with the dog's recorded heights.
        classChanges.MapGet("GetPendingById", (DataStore store, string id = null) =>
        {
            var row = store.Get("ClassChanges", id);
            if (row == null || !IsPending(row))
            {
                return ApiResults.Json(null);
            }
            var model = DataStore.As<ClassChangeEditModel>(row);
            model.DogHeights = store.All("DogHeights").Where(h => Text(h["DogId"]) == Text(row["DogId"]))
                .Select(DataStore.As<DogHeightGridModel>).OrderByDescending(h => h.DateCreatedUtc).ToList();
            return ApiResults.Json(model);
        });

        // Approving gives the dog the class of the new height; denying only records the review.
        classChanges.MapGet("Approve", (HttpContext http, DataStore store, string id = null) => Review(http, store, id, true));
        classChanges.MapGet("Deny", (HttpContext http, DataStore store, string id = null) => Review(http, store, id, false));
    }

    private static IResult Review(HttpContext http, DataStore store, string id, bool approve)
    {
        var row = store.Get("ClassChanges", id);
        if (row == null || !IsPending(row))
        {
            return ApiResults.NotFound();
        }
        if (approve)
        {
            var newClass = decimal.Parse(Text(row["NewHeight"]) ?? "0", System.Globalization.CultureInfo.InvariantCulture).ToClassString();
            store.Update("Dogs", new JsonObject { ["Id"] = Text(row["DogId"]), ["Class"] = newClass });
            row["CurrentClass"] = newClass;
        }
        row["Confirmed"] = approve;
        row["ReviewedBy"] = UserName(store.CurrentUser(http.User));
        row["DateReviewed"] = DateOnly.FromDateTime(DateTime.Today).ToString("yyyy-MM-dd");
        store.Update("ClassChanges", row);
        return ApiResults.Id(id);
    }

    /// <summary>A class change nobody has approved or denied yet.</summary>
    public static bool IsPending(System.Text.Json.Nodes.JsonObject row) => row["Confirmed"] == null;
}
