/*
 * Exercises the services behind the user administration pages against the in-process API. The
 * tests cover listing with filters, create, edit and delete, field validation, limits on what a
 * non-admin may change, password reset and activation messages, and impersonation. Filter and
 * NewUser build the request models. The API's DataStore, reached through the extern alias, exposes
 * the recorded mail and text messages. All tests share one fixture, so the total user count is
 * checked only as a lower bound and new users get an e-mail of their own.
 */
extern alias api;
using System.Net;
using System.Security.Claims;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Shared.Models.Users;
using Jaldezo.Tests.Infrastructure;
using Jaldezo.Client.Providers;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using Xunit;
using DataStore = api::JaldezoApi.Store.DataStore;

namespace Jaldezo.Tests.Users;

/// <summary>/administration/users and /administration/user/edit/{id}: list, edit, reset, impersonate.</summary>
public class UserAccountTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// Null search and types mean no filtering, and inactive users stay hidden unless inactive is
    /// true. The page is always the first 25 rows.
    /// </summary>
    private static UserGridFilterModel Filter(string search = null, List<string> types = null, bool inactive = false) =>
        new() { SearchText = search, AccountType = types, ShowInactive = inactive, DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 25 } };

    /// <summary>
    /// Always a Secretary with fixed names; only the e-mail varies, so one call can be unique and
    /// another can collide with a seeded user.
    /// </summary>
    private static UserEditModel NewUser(string email) =>
        new() { FirstName = "Riley", LastName = "Nguyen", Email = email, AccountType = "Secretary" };

    [Fact]
    public async Task An_admin_lists_searches_and_narrows_users_to_secretaries()
    {
        var users = server.Service<UserService>(ServerFactory.Admin);

        var all = await users.GetGrid(Filter());
        // A lower-case search text must match exactly one user, so the search ignores case.
        var found = await users.GetGrid(Filter("brooks"));
        // The seed data has a single Secretary. The grid row also carries the facility, tenant
        // name and event count.
        var secretary = Assert.Single((await users.GetGrid(Filter(types: ["Secretary"]))).CurrentPageData);

        Assert.True(all.TotalItemCount >= 5);
        Assert.Equal("user-member", Assert.Single(found.CurrentPageData).Id);
        Assert.Equal(("facility-splash-point", "Jaldezo"), (secretary.FacilityId, secretary.TenantName));
        Assert.True(secretary.EventCount > 0);
    }

    [Fact]
    public async Task An_admin_creates_edits_sets_permissions_of_and_deletes_a_user()
    {
        var users = server.Service<UserService>(ServerFactory.Admin);

        // Add returns the new user's id in Data.
        var id = (await users.Add(NewUser("riley@mail.example"))).Data;
        var user = await users.GetById(id);
        user.City = "Round Rock";
        // Deactivating the user makes it drop out of the default grid below.
        user.IsActive = false;
        Assert.True((await users.Update(user)).HttpResponseMessage.IsSuccessStatusCode);
        // Afterwards the user holds exactly this one permission, as asserted below.
        await users.UpdateUserPermissions(["Permissions.Event.View"], id);

        // The user gets TenantId even though NewUser set none, so the tenant is filled on the
        // server.
        Assert.Equal(("Round Rock", "tenant-jaldezo"), ((await users.GetById(id)).City, (await users.GetById(id)).TenantId));
        Assert.Equal("Permissions.Event.View", Assert.Single(await users.GetUserPermissions(id)).ClaimValue);
        // The inactive user is found only when ShowInactive is set.
        Assert.Empty((await users.GetGrid(Filter("riley"))).CurrentPageData);
        Assert.Single((await users.GetGrid(Filter("riley", inactive: true))).CurrentPageData);
        // Delete takes the whole model, not the id.
        Assert.True((await users.Delete(user)).HttpResponseMessage.IsSuccessStatusCode);
        Assert.Null(await users.GetById(id));
    }

    [Fact]
    public async Task A_user_without_names_or_with_a_taken_email_is_refused_with_field_messages()
    {
        var users = server.Service<UserService>(ServerFactory.Admin);

        // Missing names give 400, with a model-state key for each missing field.
        var noNames = await users.Add(new UserEditModel { Email = "nobody@mail.example", AccountType = "Member" });
        // The e-mail belongs to a seeded user, so Email is the only key reported.
        var taken = await users.Add(NewUser("member@mail.example"));

        Assert.Equal(HttpStatusCode.BadRequest, noNames.HttpResponseMessage.StatusCode);
        Assert.Contains("FirstName", noNames.ModelStateErrors.Keys);
        Assert.Contains("LastName", noNames.ModelStateErrors.Keys);
        Assert.Equal(["Email"], taken.ModelStateErrors.Keys);
    }

    [Fact]
    public async Task Only_an_admin_lists_or_changes_others_and_a_user_updating_themself_keeps_their_account_type()
    {
        var member = server.Service<UserService>(ServerFactory.Member);
        var self = await member.GetById(ServerFactory.Member);
        self.AccountType = "Admin";
        self.Permissions = ["Permissions.Facility.Edit"];
        self.ProfilePictureUrl = "/api/download/DownloadPhoto?fileName=me.png";

        // A non-admin's grid call throws on the client instead of returning a result.
        await Assert.ThrowsAsync<Exception>(() => member.GetGrid(Filter()));
        // Loading another user is allowed, but saving changes to them is refused with 403.
        Assert.Equal(HttpStatusCode.Forbidden, (await member.Update(await member.GetById(ServerFactory.Guest))).HttpResponseMessage.StatusCode);
        // Updating oneself succeeds, but only some fields are kept: the picture URL persists,
        // while the account type and permissions sent in the model do not.
        Assert.True((await member.Update(self)).HttpResponseMessage.IsSuccessStatusCode);
        var stored = await member.GetById(ServerFactory.Member);
        Assert.Equal(("Member", "/api/download/DownloadPhoto?fileName=me.png"), (stored.AccountType, stored.ProfilePictureUrl));
        Assert.DoesNotContain("Permissions.Facility.Edit", stored.Permissions);
    }

    [Fact]
    public async Task A_password_reset_is_recorded_as_an_email_and_an_activation_as_a_text()
    {
        var users = server.Service<UserService>(ServerFactory.Admin);
        var store = server.Services.GetRequiredService<DataStore>();

        // Neither message is sent for real; each is recorded in the DataStore and checked below.
        await users.ResetPassword(ServerFactory.Guest);
        await users.UserActivationText(ServerFactory.Member);
        // The Guest has no phone number, so the activation text is refused with 400.
        var noPhone = await users.UserActivationText(ServerFactory.Guest);
        // A member may reset their own password through the profile service, but resetting another
        // user's password is refused with 403.
        var ownReset = await server.Service<ProfileService>(ServerFactory.Member).ResetPassword();
        var othersReset = await server.Service<UserService>(ServerFactory.Member).ResetPassword(ServerFactory.Guest);

        // The reset mail must mention a password, go to the Guest, and carry the user's id as a
        // query value in its body.
        Assert.Contains(store.All("MailMessages"), m => m["Subject"]!.ToString().Contains("password")
            && m["Recipients"]!.ToJsonString().Contains("guest@mail.example") && m["Body"]!.ToString().Contains("userId=user-guest"));
        // The activation text goes to the member's phone and its body carries the member's id.
        Assert.Contains(store.All("RecordedMessages"), m => m["To"]!.ToString() == "512-555-0103" && m["Body"]!.ToString().Contains("userId=user-member"));
        Assert.Equal(HttpStatusCode.BadRequest, noPhone.StatusCode);
        Assert.True(ownReset.IsSuccessStatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, othersReset.StatusCode);
    }

    [Fact]
    public async Task An_admin_impersonates_a_member_and_ends_it_back_to_themself()
    {
        var client = server.Client(ServerFactory.Admin);
        var impersonation = client.GetRequiredService<ImpersonationService>();
        // The app reloads after each step: a fresh authentication state provider over the same cookie.
        async Task<ClaimsPrincipal> Who() =>
            (await new ServerAuthenticationStateProvider(client.GetRequiredService<HttpClient>()).GetAuthenticationStateAsync()).User;

        // Ending an impersonation that hasn't started returns false.
        Assert.False(await impersonation.EndImpersonation());
        Assert.True(await impersonation.StartImpersonation(ServerFactory.Member));
        var impersonated = await Who();
        Assert.True(await impersonation.EndImpersonation());
        var back = await Who();

        // While impersonating, NameIdentifier is the member, and ImpersonatedById records the
        // admin who started it.
        Assert.Equal((ServerFactory.Member, ServerFactory.Admin), (impersonated.FindFirstValue(ClaimTypes.NameIdentifier), impersonated.FindFirstValue("ImpersonatedById")));
        Assert.Equal(ServerFactory.Admin, back.FindFirstValue(ClaimTypes.NameIdentifier));
        // After ending, the admin is back and the ImpersonatedById claim is gone.
        Assert.Null(back.FindFirst("ImpersonatedById"));
        // A member can't start impersonating anyone, not even the admin.
        Assert.False(await server.Service<ImpersonationService>(ServerFactory.Member).StartImpersonation(ServerFactory.Admin));
    }
}
