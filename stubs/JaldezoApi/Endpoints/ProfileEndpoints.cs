// Stand-in for the Jaldezo backend, which is not in this code base: api/Profile.
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Users;
using JaldezoApi.Api;
using JaldezoApi.Auth;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>api/Profile: the signed-in user's own record.</summary>
public static class ProfileEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var profile = api.MapGroup("Profile");

        // The signed-in user's UserEditModel; JSON null when anonymous (the sidebar asks on every page).
        profile.MapGet("GetProfile", (HttpContext http, DataStore store) =>
                ApiResults.Json(DataStore.As<UserEditModel>(store.CurrentUser(http.User))))
            .AllowAnonymous();

        // The signed-in user's own record: account type, permissions, tenant and status flags stay as they are.
        profile.MapPost("Update", async (HttpContext http, DataStore store) =>
        {
            var (row, error) = await Resources.ReadEditModel<UserEditModel>(http.Request);
            if (error != null)
            {
                return error;
            }
            var id = http.User.GetId();
            KeepAccountFields(row);
            row["Id"] = id;
            return store.Update("Users", row) ? ApiResults.Id(id) : ApiResults.NotFound();
        });
    }

    /// <summary>Drops from a posted user row the fields only an administrator changes, so the stored ones stay.</summary>
    public static void KeepAccountFields(System.Text.Json.Nodes.JsonObject row)
    {
        foreach (var kept in new[] { "AccountType", "Permissions", "TenantId", "IsActive", "Suspended", "Banned", "BanReason", "NoPreReg", "UserNotes" })
        {
            row.Remove(kept);
        }
    }
}
