// Stand-in for the Jaldezo backend, which is not in this code base: sign-in page, sign-out, and the current user's claims.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using JaldezoApi.Api;
using JaldezoApi.Auth;
using JaldezoApi.Store;
using Microsoft.AspNetCore.Authentication;

namespace JaldezoApi.Endpoints;

/// <summary>
/// /Account/Login lists the seeded users; choosing one signs in as that user.
/// /Account/Logout signs out. /Account/User tells the client who is signed in.
/// </summary>
public static class AccountEndpoints
{
    public static void Map(IEndpointRouteBuilder app)
    {
        var account = app.MapGroup("Account").AllowAnonymous();

        // GET /Account/Login[?returnUrl=]            → the page listing the users
        // GET /Account/Login?userId=..[&returnUrl=]  → signs in as that user, then redirects to returnUrl (default "/")
        account.MapGet("Login", async (HttpContext http, DataStore store, string userId = null, string returnUrl = null) =>
        {
            if (string.IsNullOrEmpty(userId))
            {
                return Results.Content(LoginPage(store.All("Users"), returnUrl), "text/html; charset=utf-8");
            }

            var user = store.Get("Users", userId);
            if (user == null)
            {
                return Results.Content(LoginPage(store.All("Users"), returnUrl, "There is no such user."),
                    "text/html; charset=utf-8", statusCode: StatusCodes.Status400BadRequest);
            }

            await UserClaims.SignInAsync(http, user);
            return Results.Redirect(LocalUrl(http, returnUrl));
        });

        // The client posts a form (with an antiforgery field, which is not checked); a link may GET it.
        account.MapMethods("Logout", new[] { "GET", "POST" }, async (HttpContext http) =>
        {
            await http.SignOutAsync(UserClaims.Scheme);
            return Results.Redirect("/");
        });

        // [{ "type": ..., "value": ... }] of the signed-in user; [] when anonymous.
        account.MapGet("User", (HttpContext http) =>
            ApiResults.Json(http.User.Identity?.IsAuthenticated == true
                ? http.User.Claims.Select(c => new { c.Type, c.Value }).ToList()
                : new List<object>()));
    }

    /// <summary>
    /// returnUrl as a path on this site: a relative path is kept, an absolute URL of this host is cut to
    /// its path and query (the client sends its full current URL), anything else becomes "/".
    /// </summary>
    private static string LocalUrl(HttpContext http, string returnUrl)
    {
        if (string.IsNullOrEmpty(returnUrl))
        {
            return "/";
        }

        if (returnUrl.StartsWith('/') && !returnUrl.StartsWith("//") && !returnUrl.StartsWith("/\\"))
        {
            return returnUrl;
        }

        if (Uri.TryCreate(returnUrl, UriKind.Absolute, out var uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            && string.Equals(uri.Authority, http.Request.Host.Value, StringComparison.OrdinalIgnoreCase))
        {
            return uri.PathAndQuery;
        }

        return "/";
    }

    private static string LoginPage(List<JsonObject> users, string returnUrl, string message = null)
    {
        static string H(string text) => WebUtility.HtmlEncode(text ?? "");

        var html = new StringBuilder();
        html.Append("""
            <!DOCTYPE html>
            <html lang="en">
            <head>
            <meta charset="utf-8">
            <title>Sign in - Jaldezo</title>
            <style>
            body { font-family: sans-serif; margin: 2rem; }
            table { border-collapse: collapse; }
            th, td { border: 1px solid #ccc; padding: .4rem .8rem; text-align: left; }
            .message { color: #b00; }
            </style>
            </head>
            <body>
            <h1>Sign in</h1>
            <p>This stand-in server has no passwords: choose the user to sign in as.</p>
            """);

        if (message != null)
        {
            html.Append($"<p class=\"message\">{H(message)}</p>");
        }

        html.Append("<table><thead><tr><th>Name</th><th>E-mail</th><th>Account types</th><th></th></tr></thead><tbody>");
        foreach (var user in users.Where(u => u["IsActive"]?.GetValue<bool>() != false))
        {
            var id = DataStore.IdOf(user);
            var link = "/Account/Login?userId=" + Uri.EscapeDataString(id)
                       + (string.IsNullOrEmpty(returnUrl) ? "" : "&returnUrl=" + Uri.EscapeDataString(returnUrl));
            var name = $"{Resources.Text(user["FirstName"])} {Resources.Text(user["LastName"])}";
            html.Append("<tr>")
                .Append($"<td>{H(name)}</td>")
                .Append($"<td>{H(Resources.Text(user["Email"]))}</td>")
                .Append($"<td>{H(string.Join(", ", UserClaims.AccountTypes(user)))}</td>")
                .Append($"<td><a href=\"{H(link)}\" data-user-id=\"{H(id)}\">Sign in as {H(name)}</a></td>")
                .Append("</tr>");
        }
        html.Append("</tbody></table></body></html>");
        return html.ToString();
    }
}
