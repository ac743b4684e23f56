using System.Security.Claims;
using Bunit;
using Jaldezo.Client.Pages.Email;
using Jaldezo.Shared.Config.Settings;
using Jaldezo.Tests.Infrastructure;
using Xunit;

namespace Jaldezo.Tests.Email;

/// <summary>The /email/templates page and its off-canvas editor, rendered.</summary>
public class TemplatesPageTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    [Fact]
    public async Task A_template_left_empty_shows_its_validation_messages_instead_of_saving()
    {
        await using var ctx = new BunitContext();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        // Signed in before rendering: the sign-in waits for its answer, which must not happen on the renderer.
        var http = server.SignedIn(ServerFactory.Admin);
        global::Program.AddClientServices(ctx.Services, new ClientAppSettings(), _ => http);
        ctx.AddAuthorization().SetAuthorized("Morgan Reyes").SetPolicies("Tenant Admin")
            .SetClaims(new Claim("AccountType", "Admin"), new Claim(ClaimTypes.Email, "admin@mail.example"));

        var page = ctx.Render<Templates>();
        page.WaitForAssertion(() => Assert.Contains("Season welcome", page.Markup));
        page.FindAll("button").First(b => b.TextContent.Contains("Add Template")).Click();
        page.WaitForAssertion(() => Assert.Contains("admin@mail.example", page.Markup));
        page.Find("#template-edit-form").Submit();

        page.WaitForAssertion(() => Assert.Contains("Name is required", page.Markup));
        Assert.Contains("Body is required", page.Markup);
        Assert.Equal(2, (await server.Service<Jaldezo.Client.Services.Api.EmailTemplates.EmailTemplateService>(ServerFactory.Admin)
            .GetTemplatesGrid(new() { DataSourceRequest = new() { Page = 1, PageSize = 25 } })).TotalItemCount);
    }
}
