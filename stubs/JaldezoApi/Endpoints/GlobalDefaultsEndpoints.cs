// Stand-in for the Jaldezo backend, which is not in this code base: api/GlobalDefaults.
using Jaldezo.Shared.Models.GlobalDefaults;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>api/GlobalDefaults (store collection "GlobalDefaults": one row of the prices and fees).</summary>
public static class GlobalDefaultsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var defaults = api.MapGroup("GlobalDefaults");

        // The prices and fees (checkout reads the card and PayPal surcharges).
        defaults.MapGet("GetGlobalDefaults", (DataStore store) =>
            ApiResults.Json(store.All<GlobalDefaultEditModel>("GlobalDefaults").FirstOrDefault()));
    }
}
