// Stand-in for the Jaldezo backend, which is not in this code base: api/Divisions.
using Jaldezo.Shared.Models.Divisions;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>api/Divisions: GetGrid, GetById, Add, Update, Delete, GetDropdown, GetList, GetDropdownForTitle.</summary>
public static class DivisionsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        // The edit model's Title is the grid model's (and the entity's) Name.
        var divisions = Resource<DivisionGridModel, DivisionEditModel>(api, "Divisions",
            beforeSave: (_, row) => row["Name"] = row["Title"]?.DeepClone());

        // Every division, active or not, in their order (the client assigns divisions from scores with it).
        divisions.MapGet("GetList", (DataStore store) =>
            ApiResults.Json(store.All<DivisionGridModel>("Divisions").OrderBy(d => d.Order).ToList()));

        // The active divisions offered in the title editor (which keeps the Name).
        divisions.MapGet("GetDropdownForTitle", (DataStore store) =>
            ApiResults.Json(Dropdown(store.All("Divisions"), "Name")));
    }
}
