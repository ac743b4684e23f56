/*
 * Renders the judge add/edit off-canvas component with bUnit as an admin, enters a name, ticks
 * both the Regular and Senior type boxes and presses Save. The test expects the component's
 * validation message and then checks through JudgeService that no judge with that name was saved.
 */
using Bunit;
using Jaldezo.Client.Components.Judges;
using Jaldezo.Client.Services.Api.Judges;
using Jaldezo.Shared.Models.Judges;
using Jaldezo.Tests.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.ReferenceData;

/// <summary>The judge editor's own rule, with the component rendered against the stand-in server.</summary>
public class JudgeEditorTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    [Fact]
    public async Task A_judge_cannot_be_both_regular_and_senior_and_is_not_saved()
    {
        await using var ctx = server.Pages(ServerFactory.Admin);
        ctx.AddAuthorization().SetAuthorized("Morgan Reyes").SetClaims(new System.Security.Claims.Claim("AccountType", "Admin"));

        var cut = ctx.Render<JudgeEditOffCanvasComponent>();
        // AddEdit is run on the renderer's dispatcher through InvokeAsync; the wait below holds
        // until the type checkboxes have loaded.
        await cut.InvokeAsync(() => cut.Instance.AddEdit());
        cut.WaitForAssertion(() => Assert.Contains("Senior", cut.Markup), TimeSpan.FromSeconds(10));

        cut.Find("input[type=text]").Change("Casey Both");
        foreach (var type in new[] { "Regular", "Senior" })
        {
            // Each checkbox is found through its label's for attribute, since the label text is
            // what names the judge type.
            var label = cut.FindAll("label.form-check-label").Single(l => l.TextContent.Trim() == type);
            cut.Find("#" + label.GetAttribute("for")).Change(true);
        }
        cut.FindAll("button").Single(b => b.TextContent.Trim() == "Save").Click();

        cut.WaitForAssertion(() => Assert.Contains("Judge cannot be both Regular and Senior.", cut.Markup), TimeSpan.FromSeconds(10));
        // ShowInactive is set so a judge saved as inactive would still show up and fail the check.
        var grid = await server.Service<JudgeService>(ServerFactory.Admin).GetGrid(new JudgeGridFilterModel { SearchText = "Casey Both", ShowInactive = true, DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 25 } });
        Assert.Empty(grid.CurrentPageData);
    }
}
