// Stand-in for the Jaldezo backend, which is not in this code base: api/Tenant.
using Jaldezo.Shared.Models.Tenants;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Tenant (store collection "Tenants"): GetGrid, GetById, Add, Update, and Delete, which posts the
/// whole model instead of HTTP DELETE ?id=.
/// </summary>
public static class TenantEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        // Grid column NumActiveAccounts = the active users of the tenant; a new tenant is created now.
        var tenants = Resource<TenantGridModel, TenantEditModel>(api, "Tenant", collection: "Tenants",
            toGrid: (store, row) =>
            {
                var tenant = DataStore.As<TenantGridModel>(row);
                tenant.NumActiveAccounts = store.All("Users")
                    .Count(user => Text(user["TenantId"]) == tenant.Id && user["IsActive"]?.GetValue<bool>() != false);
                return tenant;
            },
            beforeSave: (store, row) =>
            {
                if (store.Get("Tenants", DataStore.IdOf(row)) == null)
                {
                    row["DateCreatedUtc"] = DateTime.UtcNow;
                }
            });

        tenants.MapPost("Delete", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<TenantEditModel>(request);
            if (error != null)
            {
                return error;
            }
            return store.Delete("Tenants", model.Id) ? ApiResults.Id(model.Id) : ApiResults.NotFound();
        });
    }
}
