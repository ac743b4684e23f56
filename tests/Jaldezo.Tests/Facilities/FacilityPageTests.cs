/*
 * Renders the facility editor with bUnit as the seeded secretary and checks whether its Save
 * button is enabled: enabled for the facility that secretary runs, disabled for any other. Each
 * test sets authorization claims that match the user the HTTP client signed in as. It then waits
 * on the markup, because the page fills in after asynchronous loads.
 */
using System.Security.Claims;
using Bunit;
using Jaldezo.Client.Pages.Facilities;
using Jaldezo.Tests.Infrastructure;
using Xunit;

namespace Jaldezo.Tests.Facilities;

/// <summary>/facility/edit/{Id}: an Admin or the facility's own secretary may edit; another secretary only looks.</summary>
public class FacilityPageTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    [Theory]
    [InlineData("facility-splash-point", "Splash Point Dock", true)]
    [InlineData("facility-lakeside", "Lakeside Aquatic Center", false)]
    public void Only_the_facilitys_secretary_gets_the_save_button(string facilityId, string name, bool canEdit)
    {
        using var ctx = server.Pages(ServerFactory.Secretary);
        // NameIdentifier carries the same id the HTTP client signed in with, so the rendered page
        // and the API see the same secretary.
        ctx.AddAuthorization().SetAuthorized("Sam Carter")
            .SetClaims(new Claim(ClaimTypes.NameIdentifier, ServerFactory.Secretary), new Claim("AccountType", "Secretary"));

        var page = ctx.Render<FacilityDetail>(p => p.Add(f => f.Id, facilityId));

        page.WaitForAssertion(() => Assert.Contains(name, page.Markup), TimeSpan.FromSeconds(10));
        // Save is found by its trimmed text and must be the only such button. When canEdit is
        // true, the button must have no disabled attribute.
        page.WaitForAssertion(() => Assert.Equal(canEdit,
            !page.FindAll("button").Single(b => b.TextContent.Trim() == "Save").HasAttribute("disabled")), TimeSpan.FromSeconds(5));
    }

    [Fact]
    public void A_secretary_moving_from_their_own_facility_to_another_sees_it_read_only()
    {
        using var ctx = server.Pages(ServerFactory.Secretary);
        ctx.AddAuthorization().SetAuthorized("Sam Carter")
            .SetClaims(new Claim(ClaimTypes.NameIdentifier, ServerFactory.Secretary), new Claim("AccountType", "Secretary"));
        var page = ctx.Render<FacilityDetail>(p => p.Add(f => f.Id, "facility-splash-point"));
        page.WaitForAssertion(() => Assert.False(page.FindAll("button").Single(b => b.TextContent.Trim() == "Save").HasAttribute("disabled")),
            TimeSpan.FromSeconds(10));

        // Re-renders the same component instance with a new Id. This checks that edit rights are
        // worked out again on a parameter change, not just on the first load.
        page.Render(p => p.Add(f => f.Id, "facility-lakeside"));

        page.WaitForAssertion(() => Assert.Contains("Lakeside Aquatic Center", page.Markup), TimeSpan.FromSeconds(10));
        page.WaitForAssertion(() => Assert.True(page.FindAll("button").Single(b => b.TextContent.Trim() == "Save").HasAttribute("disabled")),
            TimeSpan.FromSeconds(5));
    }
}
