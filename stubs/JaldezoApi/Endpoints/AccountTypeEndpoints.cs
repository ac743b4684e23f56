// Stand-in for the Jaldezo backend, which is not in this code base: api/AccountType.
using Jaldezo.Shared.Models.AccountTypes;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/AccountType/GetByName: the permissions an account type allows and ticks by default
/// ("AccountTypes" collection: Name, PermissionsAllowed, PermissionsDefaulted).
/// </summary>
public static class AccountTypeEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        api.MapGroup("AccountType").MapGet("GetByName", (DataStore store, string name = null) =>
            ApiResults.Json(store.All<AccountTypeEditModel>("AccountTypes")
                .FirstOrDefault(type => string.Equals(type.Name, name, StringComparison.OrdinalIgnoreCase))));
    }
}
