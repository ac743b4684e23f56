// Stand-in for the Jaldezo backend, which is not in this code base: api/ClassChanges.
using JaldezoApi.Api;
using JaldezoApi.Store;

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
    }

    /// <summary>A class change nobody has approved or denied yet.</summary>
    public static bool IsPending(System.Text.Json.Nodes.JsonObject row) => row["Confirmed"] == null;
}
