// Stand-in for the Jaldezo backend, which is not in this code base: api/Divisions.
using Jaldezo.Shared.Models.Divisions;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>api/Divisions: GetGrid, GetById, Add, Update, Delete, GetDropdown.</summary>
public static class DivisionsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        // The edit model's Title is the grid model's (and the entity's) Name.
        Resource<DivisionGridModel, DivisionEditModel>(api, "Divisions",
            beforeSave: (_, row) => row["Name"] = row["Title"]?.DeepClone());
    }
}
