// Stand-in for the Jaldezo backend, which is not in this code base: api/Impersonation.
using System.Security.Claims;
using Jaldezo.Shared.Constants.Authentication;
using Jaldezo.Shared.Extensions;
using JaldezoApi.Api;
using JaldezoApi.Auth;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Impersonation: a Tenant Admin signs the browser in as another user; the cookie then carries that
/// user's claims plus "ImpersonatedById" (the admin's id). Ending signs the admin back in.
/// </summary>
public static class ImpersonationEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var impersonation = api.MapGroup("Impersonation");

        impersonation.MapGet("StartImpersonation", async (HttpContext http, DataStore store, string userIdToImpersonate = null) =>
        {
            var user = store.Get("Users", userIdToImpersonate);
            if (user == null)
            {
                return ApiResults.NotFound("There is no such user.");
            }
            // While already impersonating, the original admin stays the impersonator.
            var adminId = http.User.FindFirstValue(ClaimType.ImpersonatedById) ?? http.User.GetId();
            await UserClaims.SignInAsync(http, user, [new Claim(ClaimType.ImpersonatedById, adminId)]);
            return ApiResults.Id(userIdToImpersonate);
        }).RequireAuthorization(Policies.TenantAdmin);

        impersonation.MapGet("EndImpersonation", async (HttpContext http, DataStore store) =>
        {
            var admin = store.Get("Users", http.User.FindFirstValue(ClaimType.ImpersonatedById));
            if (admin == null)
            {
                return ApiResults.Error("You are not impersonating anyone.");
            }
            await UserClaims.SignInAsync(http, admin);
            return ApiResults.Id(DataStore.IdOf(admin));
        });
    }
}
