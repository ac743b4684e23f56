// Stand-in for the Jaldezo backend, which is not in this code base: api/AccountType.
using Jaldezo.Shared.Models.AccountTypes;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/AccountType (store collection "AccountTypes": Id, Name, PermissionsAllowed, PermissionsDefaulted):
/// GetGrid, GetById, GetByName, Delete; Create and Update answer the saved model as JSON.
/// </summary>
public static class AccountTypeEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var accountTypes = api.MapGroup("AccountType");

        accountTypes.MapPost("GetGrid", async (HttpRequest request, DataStore store) =>
        {
            var (_, filter, error) = await ReadFilter(request);
            return error ?? Grid(store.All<AccountTypeGridViewModel>("AccountTypes"), filter);
        });

        accountTypes.MapGet("GetById", (DataStore store, string id = null) =>
            ApiResults.Json(store.Get<AccountTypeEditModel>("AccountTypes", id)));

        accountTypes.MapGet("GetByName", (DataStore store, string name = null) =>
            ApiResults.Json(store.All<AccountTypeEditModel>("AccountTypes")
                .FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))));

        accountTypes.MapPost("Create", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<AccountTypeEditModel>(request);
            return error ?? ApiResults.Json(store.Get<AccountTypeEditModel>("AccountTypes", store.Add("AccountTypes", row)));
        });

        accountTypes.MapPost("Update", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<AccountTypeEditModel>(request);
            if (error != null)
            {
                return error;
            }
            return store.Update("AccountTypes", row)
                ? ApiResults.Json(store.Get<AccountTypeEditModel>("AccountTypes", DataStore.IdOf(row)))
                : ApiResults.NotFound();
        });

        accountTypes.MapDelete("Delete", (DataStore store, string id = null) =>
            store.Delete("AccountTypes", id) ? ApiResults.Id(id) : ApiResults.NotFound());
    }
}
