// Stand-in for the Jaldezo backend, which is not in this code base: api/Tenant.
using Jaldezo.Shared.Models.Tenants;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>api/Tenant/GetById: the tenant named on /administration/tenant/{id}/users ("Tenants" collection).</summary>
public static class TenantEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        api.MapGroup("Tenant").MapGet("GetById", (DataStore store, string id = null) =>
            ApiResults.Json(DataStore.As<TenantEditModel>(store.Get("Tenants", id))));
    }
}
