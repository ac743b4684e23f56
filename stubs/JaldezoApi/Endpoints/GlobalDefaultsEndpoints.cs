// Stand-in for the Jaldezo backend, which is not in this code base: api/GlobalDefaults.
using Jaldezo.Shared.Models.GlobalDefaults;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>api/GlobalDefaults: the one record of prices and fees (store collection "GlobalDefaults", one row).</summary>
public static class GlobalDefaultsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var defaults = api.MapGroup("GlobalDefaults");

        defaults.MapGet("GetGlobalDefaults", (DataStore store) =>
            ApiResults.Json(DataStore.As<GlobalDefaultEditModel>(store.All("GlobalDefaults").FirstOrDefault())));

        // Saves the posted values over the one row (adding it when there is none); answers its id.
        defaults.MapPost("UpdateGlobalDefaults", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<GlobalDefaultEditModel>(request);
            if (error != null)
            {
                return error;
            }

            var id = DataStore.IdOf(store.All("GlobalDefaults").FirstOrDefault());
            if (id == null)
            {
                return ApiResults.Id(store.Add("GlobalDefaults", row));
            }
            row["Id"] = id;
            store.Update("GlobalDefaults", row);
            return ApiResults.Id(id);
        });
    }
}
