extern alias api;
using Jaldezo.Shared.Config.Settings;
using Bunit;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Mvc.Testing.Handlers;
using Microsoft.Extensions.DependencyInjection;

namespace Jaldezo.Tests.Infrastructure;

/// <summary>
/// The stand-in server hosted in-process, with its own store seeded from seed.json.
/// </summary>
public class ServerFactory : WebApplicationFactory<api::Program>
{
    public const string SystemAdmin = "f5ace74b-0bb7-43a6-a016-705d787c4da1";
    public const string Admin = "user-admin";
    public const string Secretary = "user-secretary";
    public const string Member = "user-member";
    public const string Guest = "user-guest";

    /// <summary>An HttpClient on the server, signed in as the user (anonymous when null), keeping its cookie.</summary>
    public HttpClient SignedIn(string userId)
    {
        var http = CreateDefaultClient(new Uri("http://127.0.0.1/"), new CookieContainerHandler());
        if (userId != null)
        {
            // Signing in answers a redirect back to the app, with the cookie.
            var response = http.GetAsync($"Account/Login?userId={userId}").Result;
            if (response.StatusCode != System.Net.HttpStatusCode.Redirect)
                throw new InvalidOperationException($"Sign-in as {userId} answered {response.StatusCode}");
        }
        return http;
    }

    /// <summary>
    /// The client's services as its Program joins them, talking to this server as the user.
    /// </summary>
    public IServiceProvider Client(string userId)
    {
        var http = SignedIn(userId);
        var services = new ServiceCollection().AddLogging();
        global::Program.AddClientServices(services, new ClientAppSettings(), _ => http);
        return services.BuildServiceProvider().CreateScope().ServiceProvider;
    }

    /// <summary>
    /// A bunit context with the client's services, talking to this server as the user (signed in before
    /// anything renders: signing in waits on a request, which must not block the renderer).
    /// The caller sets the authorization state the page needs.
    /// </summary>
    public BunitContext Pages(string userId, ClientAppSettings settings = null)
    {
        var ctx = new BunitContext();
        var http = SignedIn(userId);
        global::Program.AddClientServices(ctx.Services, settings ?? new ClientAppSettings(), _ => http);
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        return ctx;
    }

    /// <summary>A client service of type T, as the user.</summary>
    public T Service<T>(string userId) => Client(userId).GetRequiredService<T>();
}
