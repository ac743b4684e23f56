// Stand-in for the Jaldezo backend, which is not in this code base: api/User.
using System.Text.Json;
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Authentication;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Permissions;
using Jaldezo.Shared.Models.Users;
using JaldezoApi.Api;
using JaldezoApi.Auth;
using JaldezoApi.Store;
using Microsoft.AspNetCore.Authorization;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/User: user accounts over the "Users" collection (a row holds the UserEditModel fields; AccountType
/// may list several types separated by commas; Permissions is the list of permission claim values).
/// Reading a user is open to signed-in users; listing and changing other users needs Tenant Admin.
/// </summary>
public static class UserEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var user = api.MapGroup("User");

        // Grid rows: the facility the user is secretary of, the events they run and the tenant's name come from the store.
        user.MapPost("GetGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await Resources.ReadFilter(request);
            if (error != null)
            {
                return error;
            }
            var types = body["AccountType"]?.Deserialize<List<string>>() ?? new List<string>();
            var tenantId = Resources.Text(body["TenantId"]);

            var rows = store.All("Users")
                .Where(row => types.Count == 0 || UserClaims.AccountTypes(row).Intersect(types, StringComparer.OrdinalIgnoreCase).Any())
                .Where(row => string.IsNullOrEmpty(tenantId) || Resources.Text(row["TenantId"]) == tenantId)
                .Select(row => GridRow(store, row));
            return Resources.Grid(rows, filter);
        }).RequireAuthorization(Policies.TenantAdmin);

        user.MapGet("GetById", (DataStore store, string id = null) =>
            ApiResults.Json(DataStore.As<UserEditModel>(store.Get("Users", id))));

        user.MapPost("Add", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadUser(request, store);
            if (error != null)
            {
                return error;
            }
            row["DateCreatedUtc"] = DateTime.UtcNow;
            row["TenantId"] ??= request.HttpContext.User.FindFirst(ClaimType.TenantId)?.Value;
            return ApiResults.Id(store.Add("Users", row));
        }).RequireAuthorization(Policies.TenantAdmin);

        // A Tenant Admin updates anyone; a user their own record (the profile page saves a cropped
        // picture this way), without its account fields.
        user.MapPost("Update", async (HttpContext http, DataStore store, IAuthorizationService authorization) =>
        {
            var (row, error) = await ReadUser(http.Request, store);
            if (error != null)
            {
                return error;
            }
            if (!(await authorization.AuthorizeAsync(http.User, Policies.TenantAdmin)).Succeeded)
            {
                if (DataStore.IdOf(row) != http.User.GetId())
                {
                    return Results.Forbid();
                }
                ProfileEndpoints.KeepAccountFields(row);
            }
            return store.Update("Users", row) ? ApiResults.Id(DataStore.IdOf(row)) : ApiResults.NotFound();
        });

        // The client posts the whole model.
        user.MapPost("Delete", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<UserEditModel>(request);
            if (error != null)
            {
                return error;
            }
            return store.Delete("Users", model.Id) ? ApiResults.Id(model.Id) : ApiResults.NotFound();
        }).RequireAuthorization(Policies.TenantAdmin);

        user.MapGet("GetUserPermissions", (DataStore store, string id = null) =>
        {
            var row = store.Get("Users", id);
            return ApiResults.Json(row == null
                ? null
                : (row["Permissions"]?.AsArray() ?? new JsonArray())
                    .Select(p => new PermissionModel { ClaimType = "Permission", ClaimValue = Resources.Text(p), UserId = id })
                    .ToList());
        });

        user.MapPost("UpdateUserPermissions", async (HttpRequest request, DataStore store, string userId = null) =>
        {
            var (permissions, error) = await ApiResults.ReadBody<List<string>>(request);
            if (error != null)
            {
                return error;
            }
            var row = new JsonObject { ["Id"] = userId, ["Permissions"] = new JsonArray(permissions.Distinct().Select(p => (JsonNode)p).ToArray()) };
            return store.Update("Users", row) ? ApiResults.Id(userId) : ApiResults.NotFound();
        }).RequireAuthorization(Policies.TenantAdmin);

        // Active secretaries by name; the current secretary is kept even when no longer one.
        user.MapGet("GetSecretariesDropdown", (DataStore store, string currentSecretaryId = null) =>
            ApiResults.Json(store.All("Users")
                .Where(row => DataStore.IdOf(row) == currentSecretaryId
                              || (row["IsActive"]?.GetValue<bool>() != false && UserClaims.AccountTypes(row).Contains("Secretary")))
                .Select(row => new DropdownItem { Name = Resources.UserName(row), Value = DataStore.IdOf(row) })
                .OrderBy(item => item.Name, StringComparer.OrdinalIgnoreCase)
                .ToList()));
    }

    /// <summary>A posted UserEditModel as a row, validated; a second user with the same e-mail is refused.</summary>
    private static async Task<(JsonObject Row, IResult Error)> ReadUser(HttpRequest request, DataStore store)
    {
        var (row, error) = await Resources.ReadEditModel<UserEditModel>(request);
        if (error != null)
        {
            return (null, error);
        }
        var email = Resources.Text(row["Email"]);
        if (!string.IsNullOrEmpty(email) && store.All("Users").Any(other =>
                DataStore.IdOf(other) != DataStore.IdOf(row)
                && string.Equals(Resources.Text(other["Email"]), email, StringComparison.OrdinalIgnoreCase)))
        {
            return (null, ApiResults.FieldErrors(new Dictionary<string, string[]> { ["Email"] = ["Another user has this e-mail address."] }));
        }
        return (row, null);
    }

    private static UserGridModel GridRow(DataStore store, JsonObject row)
    {
        var id = DataStore.IdOf(row);
        var grid = DataStore.As<UserGridModel>(row);
        var facility = store.All("Facilities").FirstOrDefault(f => Resources.Text(f["SecretaryId"]) == id);
        var events = store.All("Events").Where(e => Resources.Text(e["SecretaryUserId"]) == id).ToList();
        grid.FacilityId = DataStore.IdOf(facility);
        grid.FacilityName = Resources.Text(facility?["Name"]);
        grid.EventCount = events.Count;
        grid.PendingEventsCount = events.Count(e => e["Status"]?.GetValue<int>() == (int)EventStatus.Pending);
        grid.TenantName = Resources.Text(store.Get("Tenants", Resources.Text(row["TenantId"]))?["Name"]);
        return grid;
    }
}
