// Stand-in for the Jaldezo backend, which is not in this code base: api/Profile.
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
    }
}
