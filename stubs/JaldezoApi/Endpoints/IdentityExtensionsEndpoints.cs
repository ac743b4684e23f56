// Stand-in for the Jaldezo backend, which is not in this code base: api/IdentityExtensions.
using Jaldezo.Shared.Constants.Authentication;
using Jaldezo.Shared.Extensions;
using Microsoft.AspNetCore.Authorization;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/IdentityExtensions: a password-reset e-mail or an activation text for a user (no userId = the
/// signed-in user; another user only for a Tenant Admin). The message is recorded, nothing is sent.
/// </summary>
public static class IdentityExtensionsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var identity = api.MapGroup("IdentityExtensions");

        identity.MapGet("SendUserPasswordReset", (HttpContext http, DataStore store, string userId = null) =>
            Send(http, store, userId, "Email", "Email", "Reset your Jaldezo password",
                link => $"Someone asked to reset the password of your Jaldezo account. To choose a new password, open {link}"));

        identity.MapGet("SendUserActivationText", (HttpContext http, DataStore store, string userId = null) =>
            Send(http, store, userId, "Text", "PhoneNumber", "Activate your Jaldezo account",
                link => $"Jaldezo: activate your account at {link}"));
    }

    private static async Task<IResult> Send(HttpContext http, DataStore store, string userId, string kind, string addressField,
        string subject, Func<string, string> body)
    {
        userId = string.IsNullOrEmpty(userId) ? http.User.GetId() : userId;
        if (userId != http.User.GetId()
            && !(await http.RequestServices.GetRequiredService<IAuthorizationService>()
                .AuthorizeAsync(http.User, Policies.TenantAdmin)).Succeeded)
        {
            return Results.Forbid();
        }

        var user = store.Get("Users", userId);
        if (user == null)
        {
            return ApiResults.NotFound("There is no such user.");
        }
        var address = Resources.Text(user[addressField]);
        if (string.IsNullOrEmpty(address))
        {
            return ApiResults.Error(kind == "Text" ? "The user has no phone number." : "The user has no e-mail address.");
        }

        var token = Guid.NewGuid().ToString("N");
        var link = $"{http.Request.Scheme}://{http.Request.Host}/Account/Login?userId={Uri.EscapeDataString(userId)}&token={token}";
        if (kind == "Text")
        {
            Outbox.Record(store, address, subject, body(link), kind);
        }
        else
        {
            Mailer.Send(store, http.User, subject, body(link), address);
        }
        return ApiResults.Id(userId);
    }
}
