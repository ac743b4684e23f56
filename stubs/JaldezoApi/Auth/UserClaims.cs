// Stand-in for the Jaldezo backend, which is not in this code base: the signed-in user's claims and cookie.
using System.Security.Claims;
using System.Text.Json.Nodes;
using Jaldezo.Shared.Extensions;
using JaldezoApi.Api;
using JaldezoApi.Store;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Jaldezo.Shared.Config;
using SharedClaimType = Jaldezo.Shared.Constants.Authentication.ClaimType;

namespace JaldezoApi.Auth;

/// <summary>
/// Builds the claims the client's policies read (Shared/Config/PolicyConfig.cs) from a row of the
/// store's "Users" collection, and signs them in with a cookie. Keep all claim building here, so that
/// sign-in and impersonation issue the same identity.
/// </summary>
public static class UserClaims
{
    public const string Scheme = CookieAuthenticationDefaults.AuthenticationScheme;

    /// <summary>
    /// The claims of a user row:
    /// <list type="bullet">
    /// <item>ClaimTypes.NameIdentifier = Id, ClaimTypes.Name = "FirstName LastName" (also "FullName"), ClaimTypes.Email = Email</item>
    /// <item>"TenantId" = TenantId</item>
    /// <item>one "AccountType" per account type: AccountType holds one, or several separated by commas</item>
    /// <item>one "Permission" per entry of Permissions</item>
    /// </list>
    /// </summary>
    public static List<Claim> Build(JsonObject user)
    {
        var name = Resources.UserName(user);
        var claims = new List<Claim>
        {
            new(ClaimTypes.NameIdentifier, DataStore.IdOf(user)),
            new(ClaimTypes.Name, name),
            new(SharedClaimType.FullName, name),
        };

        AddIfPresent(claims, ClaimTypes.Email, Resources.Text(user["Email"]));
        AddIfPresent(claims, SharedClaimType.TenantId, Resources.Text(user["TenantId"]));

        foreach (var accountType in AccountTypes(user))
        {
            claims.Add(new Claim(SharedClaimType.AccountType, accountType));
        }

        foreach (var permission in user["Permissions"]?.AsArray() ?? new JsonArray())
        {
            AddIfPresent(claims, SharedClaimType.Permission, Resources.Text(permission));
        }

        return claims;
    }

    /// <summary>The account types of a user row ("AccountType", split on commas).</summary>
    public static List<string> AccountTypes(JsonObject user) =>
        (Resources.Text(user["AccountType"]) ?? "")
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .ToList();

    /// <summary>A principal for a user row, with any extra claims (e.g. "ImpersonatedById").</summary>
    public static ClaimsPrincipal Principal(JsonObject user, IEnumerable<Claim> extraClaims = null)
    {
        var claims = Build(user);
        claims.AddRange(extraClaims ?? Enumerable.Empty<Claim>());
        return new ClaimsPrincipal(new ClaimsIdentity(claims, Scheme));
    }

    /// <summary>Signs the user in: the cookie carries <see cref="Build"/>'s claims plus any extra ones.</summary>
    public static Task SignInAsync(HttpContext http, JsonObject user, IEnumerable<Claim> extraClaims = null) =>
        http.SignInAsync(Scheme, Principal(user, extraClaims));

    /// <summary>The signed-in user's row, or null for an anonymous request or an unknown id.</summary>
    public static JsonObject CurrentUser(this DataStore store, ClaimsPrincipal user) =>
        user.Identity?.IsAuthenticated == true ? store.Get("Users", user.GetId()) : null;

    /// <summary>
    /// Cookie authentication for the stand-in, and the client's policies (so endpoints can require them).
    /// Requests under /api are answered 401/403, never redirected to the sign-in page.
    /// </summary>
    public static IServiceCollection AddStandInAuthentication(this IServiceCollection services)
    {
        services.AddAuthentication(Scheme).AddCookie(Scheme, options =>
        {
            options.Cookie.Name = "Jaldezo.Auth";
            options.Cookie.HttpOnly = true;
            options.Cookie.SameSite = SameSiteMode.Lax;
            options.LoginPath = "/Account/Login";
            options.LogoutPath = "/Account/Logout";
            options.SlidingExpiration = true;
            options.ExpireTimeSpan = TimeSpan.FromDays(7);
            options.Events.OnRedirectToLogin = context => Answer(context, StatusCodes.Status401Unauthorized);
            options.Events.OnRedirectToAccessDenied = context => Answer(context, StatusCodes.Status403Forbidden);
        });

        services.AddAuthorization(options => options.AddPolicies());
        return services;
    }

    private static Task Answer(RedirectContext<CookieAuthenticationOptions> context, int statusCode)
    {
        if (context.Request.Path.StartsWithSegments("/api", StringComparison.OrdinalIgnoreCase))
        {
            context.Response.StatusCode = statusCode;
        }
        else
        {
            context.Response.Redirect(context.RedirectUri);
        }
        return Task.CompletedTask;
    }

    private static void AddIfPresent(List<Claim> claims, string type, string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            claims.Add(new Claim(type, value));
        }
    }
}
