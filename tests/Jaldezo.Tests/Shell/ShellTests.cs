/*
 * Exercises sign-in, sign-out and the app shell's first calls against the shared in-process server
 * fixture. server.Client gives a service provider whose client is signed in as the given user, or
 * anonymous when null is passed. server.SignedIn gives an HTTP client for raw endpoint calls. The
 * tests read the principal the UI would see, hit the Account endpoints, and confirm that the
 * feature and season services still answer for an anonymous visitor while the API refuses. The
 * remaining facts depend on seeded data: one pending class change, the admin's profile, and the
 * secretary's facility.
 */
using System.Net;
using Jaldezo.Client.Services.Api.ClassChanges;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Services.Api.Features;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Client.StateContainers;
using Jaldezo.Tests.Infrastructure;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Jaldezo.Tests.Shell;

public class ShellTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// Reads the principal through AuthenticationStateProvider, which is where components get the
    /// signed-in user.
    /// </summary>
    private async Task<System.Security.Claims.ClaimsPrincipal> UserOf(IServiceProvider client)
        => (await client.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync()).User;

    [Fact]
    public async Task Signing_in_gives_the_client_the_users_claims()
    {
        var user = await UserOf(server.Client(ServerFactory.Admin));

        // The claims that must reach the client are AccountType, the user id as NameIdentifier,
        // Email, and at least one Permission claim.
        Assert.True(user.Identity.IsAuthenticated);
        Assert.Contains(user.Claims, c => c.Type == "AccountType" && c.Value == "Admin");
        Assert.Contains(user.Claims, c => c.Type == System.Security.Claims.ClaimTypes.NameIdentifier && c.Value == ServerFactory.Admin);
        Assert.Contains(user.Claims, c => c.Type == System.Security.Claims.ClaimTypes.Email && c.Value == "admin@mail.example");
        Assert.Contains(user.Claims, c => c.Type == "Permission");
    }

    [Fact]
    public async Task Signing_out_leaves_an_anonymous_visitor()
    {
        // The logout response is disposed unread because only its effect matters. The next request
        // goes through the same client, so it sees whatever state the logout left.
        var http = server.SignedIn(ServerFactory.Member);
        (await http.PostAsync("Account/Logout", null)).Dispose();

        var claims = await http.GetStringAsync("Account/User");

        // An anonymous caller gets an empty JSON array from Account/User, not an error status.
        Assert.Equal("[]", claims);
    }

    [Fact]
    public async Task The_sign_in_page_lists_the_seeded_users()
    {
        // A client with no sign-in can still load the login page. The returnUrl is URL-encoded.
        var page = await server.SignedIn(null).GetStringAsync("Account/Login?returnUrl=%2FDashboard");

        Assert.Contains("secretary@mail.example", page);
        Assert.Contains("member@mail.example", page);
    }

    [Fact]
    public async Task Anonymous_calls_to_the_api_answer_401_but_the_shell_still_loads()
    {
        var http = server.SignedIn(null);

        // The API itself answers 401 to an anonymous caller.
        Assert.Equal(HttpStatusCode.Unauthorized, (await http.GetAsync("api/ClassChanges/GetPendingCount")).StatusCode);
        var client = server.Client(null);
        // The feature and season services still return data for an anonymous client, so the shell
        // can render before sign-in.
        await client.GetRequiredService<FeatureService>().UpdateFeaturesContainer();
        Assert.True(client.GetRequiredService<FeaturesStateContainer>().Features.ContainsKey("Documents"));
        Assert.NotNull(await client.GetRequiredService<SeasonService>().GetCurrentSeason());
    }

    [Fact]
    public async Task The_admin_sidebar_shows_the_pending_class_changes_and_the_profile()
    {
        var client = server.Client(ServerFactory.Admin);

        // The seed data holds exactly one pending class change visible to the admin.
        Assert.Equal(1, await client.GetRequiredService<ClassChangeService>().GetPendingCountAsync());
        await client.GetRequiredService<ProfileService>().UpdateProfileContainer();
        Assert.Equal("Morgan", client.GetRequiredService<ProfileStateContainer>().Profile.FirstName);
    }

    [Fact]
    public async Task My_items_lists_the_secretarys_own_facilities()
    {
        var facilities = await server.Service<FacilityService>(ServerFactory.Secretary).GetMyFacilities();

        // Only the facility tied to the secretary is returned, compared by id.
        Assert.Equal(["facility-splash-point"], facilities.Select(f => f.Id));
    }
}
