/*
 * Renders the email template list and the email editor as bUnit components, signed in as the
 * admin, and drives them through their buttons and forms. Each test takes its own context from
 * Context and disposes it at the end. Context adds authorization with a policy and claims, so
 * pages that check a policy or read the user's email claim render their admin view. The first test
 * shows that a blank template is stopped in the form and never stored. The second adds recipients
 * by type, sends at once, and confirms the stored email is now sent.
 */
using System.Security.Claims;
using Bunit;
using Jaldezo.Client.Pages.Email;
using Jaldezo.Client.Services.Api.EmailTemplates;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Tests.Infrastructure;
using Xunit;

namespace Jaldezo.Tests.Email;

/// <summary>The /email/templates and /email/edit pages, rendered, as the admin.</summary>
public class EmailPagesTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    private BunitContext Context()
    {
        // server.Pages supplies a bUnit context wired to the admin's services, and the
        // authorization added after it is what the components' auth checks see.
        var ctx = server.Pages(ServerFactory.Admin);
        ctx.AddAuthorization().SetAuthorized("Morgan Reyes").SetPolicies("Tenant Admin")
            .SetClaims(new Claim("AccountType", "Admin"), new Claim(ClaimTypes.Email, "admin@mail.example"));
        return ctx;
    }

    [Fact]
    public async Task A_template_left_empty_shows_its_validation_messages_instead_of_saving()
    {
        await using var ctx = Context();

        var page = ctx.Render<Templates>();
        page.WaitForAssertion(() => Assert.Contains("Season welcome", page.Markup));
        page.FindAll("button").First(b => b.TextContent.Contains("Add Template")).Click();
        // The address given as the email claim in Context appears once the edit form is open, so
        // waiting for it keeps the submit from running before the form exists.
        page.WaitForAssertion(() => Assert.Contains("admin@mail.example", page.Markup));
        page.Find("#template-edit-form").Submit();

        page.WaitForAssertion(() => Assert.Contains("Name is required", page.Markup));
        Assert.Contains("Body is required", page.Markup);
        // Read back through the service, the grid total is still two, which shows the failed
        // submit stored nothing.
        Assert.Equal(2, (await server.Service<EmailTemplateService>(ServerFactory.Admin)
            .GetTemplatesGrid(new() { DataSourceRequest = new() { Page = 1, PageSize = 25 } })).TotalItemCount);
    }

    [Fact]
    public async Task Send_immediately_sends_the_draft_and_the_page_then_says_it_was_sent()
    {
        await using var ctx = Context();

        var page = ctx.Render<Edit>(p => p.Add(e => e.EmailId, "system-email-judges"));
        page.WaitForAssertion(() => Assert.Contains("has not been sent or scheduled", page.Markup));
        var userType = page.FindAll("select").Single(s => s.TextContent.Contains("Manual Entry"));
        userType.Change(userType.QuerySelectorAll("option").Single(o => o.TextContent == "Secretaries").GetAttribute("value"));
        page.FindAll("button").First(b => b.TextContent.Trim() == "Add").Click();
        // Adding recipients is asynchronous, so the wait holds, for up to 10 seconds, until the
        // added address is listed and the saving indicator is gone.
        page.WaitForAssertion(() => Assert.True(page.Markup.Contains("secretary@mail.example") && !page.Markup.Contains("Saving...")), TimeSpan.FromSeconds(10));
        await page.InvokeAsync(() => page.Find("input[type=checkbox]").Change(true));
        page.FindAll("button").First(b => b.TextContent.Contains("Save & Send")).Click();

        page.WaitForAssertion(() => Assert.Contains("cannot be edited", page.Markup));
        var email = await server.Service<EmailTemplateService>(ServerFactory.Admin).GetSystemEmailById("system-email-judges");
        Assert.Equal(SystemEmailStatus.Sent, email.Status);
    }
}
