/*
 * Builds a navigation sidebar by writing the render tree by hand, choosing entries from the
 * AccountType claims on the supplied authentication state. On initialization it loads the pending
 * class change count for Admins and the user's facilities for Admins or Secretaries. It reloads
 * that data whenever SidebarStateContainer raises OnChange, then re-renders. Every entry goes
 * through AddItem or AddGroup, which wrap an HxSidebarItem in a region so each helper can reuse
 * its own sequence numbers. Groups take RenderFragments that nest further items, and a private
 * attribute fixes the component to interactive WebAssembly without prerendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Services.Api.ClassChanges;
using Jaldezo.Client.StateContainers;
using Jaldezo.Shared.Extensions;
using System.Collections.Generic;
using System.Threading.Tasks;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Client.Icons;

namespace Jaldezo.Client.Components.Global;

/// <summary>
/// The nested attribute below fixes the render mode for every use of this component, so its code
/// runs only in the browser.
/// </summary>
[SidebarItems.WebAssemblyWithoutPrerenderAttribute]
public class SidebarItems : ComponentBase
{
    /// <summary>
    /// A null value is treated as an anonymous visitor: only the public Facilities and Events links
    /// are rendered, and no data is fetched.
    /// </summary>
    [Parameter]
    public AuthenticationState Auth { get; set; }

    /// <summary>
    /// Only read for System Admin users, through its Features dictionary, so it must be set
    /// whenever such a user can see the sidebar.
    /// </summary>
    [Parameter]
    public FeaturesStateContainer FeaturesStateContainer { get; set; }

    [Inject]
    public ClassChangeService ClassChangeService { get; set; }

    [Inject]
    public SidebarStateContainer SidebarStateContainer { get; set; }

    [Inject]
    public FacilityService FacilityService { get; set; }

    /// <summary>
    /// Stays null for users who are neither Admin nor Secretary, and until the first load finishes;
    /// MyItemsContent checks for this.
    /// </summary>
    public List<FacilityPublicGridModel> Facilities { get; set; }

    /// <summary>
    /// Shown in the Class Changes badge; it stays 0 for users without the Admin claim because
    /// GetDataAsync never fetches it for them.
    /// </summary>
    public int PendingClassChangeCount = 0;

    protected override async Task OnInitializedAsync()
    {
        // The event comes from outside the render cycle, so the handler reloads the data first and
        // then calls StateHasChanged so the new render sees the fresh values.
        SidebarStateContainer.OnChange += async () =>
        {
            await GetDataAsync();
            StateHasChanged();
        };

        await GetDataAsync();
    }

    private async Task GetDataAsync()
    {
        // Two separate checks: an Admin gets both the count and the facilities, while a Secretary
        // gets only the facilities.
        if (Auth != null && Auth.User.Claims.HasClaimAnyValue("AccountType", new[] { "Admin" }))
        {
            PendingClassChangeCount = await ClassChangeService.GetPendingCountAsync();
        }

        if (Auth != null && Auth.User.Claims.HasClaimAnyValue("AccountType", new[] { "Admin", "Secretary" }))
        {
            Facilities = await FacilityService.GetMyFacilities();
        }
    }

    /// <summary>
    /// Matches one exact AccountType value; the section checks in BuildRenderTree each call this
    /// once.
    /// </summary>
    private bool HasAccountType(string accountType)
    {
        return Auth != null && Auth.User.Claims.HasClaimAnyValue("AccountType", new[] { accountType });
    }

    /// <summary>
    /// The sections are not exclusive. A user holding both the Admin and Secretary claims gets both
    /// blocks, including two "My Items" groups. Each call site has its own fixed sequence number (0
    /// to 28) so Blazor's diffing can match entries between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Auth == null)
        {
            AddItem(builder, 0, "Facilities", BootstrapIcon.Buildings, "/Public/Facilities");
            AddItem(builder, 1, "Events", BootstrapIcon.CalendarEvent, "/Public/Events");
        }

        if (HasAccountType("System Admin"))
        {
            if (FeaturesStateContainer.Features.ContainsKey("MultiTenancy"))
            {
                AddItem(builder, 2, "Tenant Management", BootstrapIcon.Building, "/administration/tenants");
            }
            AddItem(builder, 3, "User Accounts", BootstrapIcon.People, "/administration/users");
            AddItem(builder, 4, "Account Type Defaults", BootstrapIcon.PersonFillLock, "/administration/accounttypes");
            AddItem(builder, 5, "Data Conversion", BootstrapIcon.DatabaseFillGear, "/conversion");
        }

        if (HasAccountType("Admin"))
        {
            // Admins see an eye icon on the watchlist entry inside My Items; Secretaries get a dot
            // icon at their call site.
            AddGroup(builder, 6, "My Items", BootstrapIcon.ListCheck, MyItemsContent(BootstrapIcon.Eye));
            AddItem(builder, 7, "Facilities", BootstrapIcon.Buildings, "/Facilities");
            AddItem(builder, 8, "Events", BootstrapIcon.CalendarEvent, "/Events");
            AddItem(builder, 9, "Dogs", CustomSvgIcon.Paw, "/Dogs");
            AddItem(builder, 10, "Secretaries", BootstrapIcon.People, "/Administration/Users/Secretary");
            AddItem(builder, 11, "Judges", CustomSvgIcon.Gavel, "/Judges");
            AddItem(builder, 12, "Payments", BootstrapIcon.CurrencyDollar, "/Payments");
            AddGroup(builder, 13, "Email", BootstrapIcon.Envelope, EmailContent);
            AddGroup(builder, 14, "Scoreboards", BootstrapIcon.CardList, ScoreboardsContent);
            AddGroup(builder, 15, "National Invites", BootstrapIcon.CardList, NationalInvitesContent);
            AddGroup(builder, 16, "Reports", BootstrapIcon.FileRuled, ReportsContent);
            AddGroup(builder, 17, "Administration", BootstrapIcon.Gear, AdministrationContent);
        }

        if (HasAccountType("Guest"))
        {
            AddItem(builder, 18, "My Watchlist", BootstrapIcon.Eye, "/Watchlist");
        }

        if (HasAccountType("Secretary"))
        {
            AddGroup(builder, 19, "My Items", BootstrapIcon.ListCheck, MyItemsContent(BootstrapIcon.Dot));
            AddItem(builder, 20, "Facilities", BootstrapIcon.Buildings, "/Facilities");
            AddItem(builder, 21, "Events", BootstrapIcon.CalendarEvent, "/Events");
            AddGroup(builder, 22, "Scoreboards", BootstrapIcon.CardList, ScoreboardsContent);
            AddItem(builder, 23, "Excuse Notes", BootstrapIcon.ListCheck, "/VetNotes");
        }

        if (HasAccountType("Member"))
        {
            AddItem(builder, 24, "My Dogs", CustomSvgIcon.Paw, "/Member/Dogs");
            AddItem(builder, 25, "My Watchlist", BootstrapIcon.Eye, "/Watchlist");
            AddItem(builder, 26, "Facilities", BootstrapIcon.Buildings, "/Public/Facilities");
            AddItem(builder, 27, "Events", BootstrapIcon.CalendarEvent, "/Public/Events");
            AddGroup(builder, 28, "Scoreboards", BootstrapIcon.CardList, ScoreboardsContent);
        }
    }

    /// <summary>
    /// The returned fragment reads Facilities when it renders, not when it is created, so a reload
    /// triggered by OnChange shows up on the next render. Each facility links by Id, e.g. Id 42
    /// gives "/facility/edit/42". The loop reuses sequence 2 for every facility, and AddItem's
    /// region keeps each one's inner numbers separate.
    /// </summary>
    private RenderFragment MyItemsContent(IconBase watchlistIcon) => builder =>
    {
        AddItem(builder, 0, "My Watchlist", watchlistIcon, "/Watchlist");
        AddItem(builder, 1, "My Dogs", CustomSvgIcon.Paw, "/Member/Dogs");

        if (Facilities != null && Facilities.Count > 0)
        {
            foreach (var facility in Facilities)
            {
                AddItem(builder, 2, facility.Name, BootstrapIcon.Building, "/facility/edit/" + facility.Id);
            }
        }
    };

    /// <summary>
    /// Static because it uses no instance state; passed directly as a RenderFragment to AddGroup.
    /// </summary>
    private static void EmailContent(RenderTreeBuilder builder)
    {
        AddItem(builder, 0, "Templates", BootstrapIcon.EnvelopeHeart, "/email/templates");
        AddItem(builder, 1, "Manage", BootstrapIcon.Inbox, "/email/manage");
        AddItem(builder, 2, "History", BootstrapIcon.ClockHistory, "/email/history");
    }

    private static void ScoreboardsContent(RenderTreeBuilder builder)
    {
        AddItem(builder, 0, "Qualifier", BootstrapIcon.Dot, "/scoreboard/1");
        AddItem(builder, 1, "Regional", BootstrapIcon.Dot, "/scoreboard/3");
        AddItem(builder, 2, "National", BootstrapIcon.Dot, "/scoreboard/5");
    }

    private static void NationalInvitesContent(RenderTreeBuilder builder)
    {
        AddItem(builder, 0, "Division Top 10", BootstrapIcon.Dot, "/NationalInviteTop10");
        AddItem(builder, 1, "Top 25% Regional Placements", BootstrapIcon.Dot, "/NationalInviteTop25");
    }

    private static void ReportsContent(RenderTreeBuilder builder)
    {
        AddItem(builder, 0, "Events", BootstrapIcon.CalendarEvent, "/Reports/Events");
    }

    /// <summary>
    /// An instance method, unlike the other group contents, because the badge reads
    /// PendingClassChangeCount.
    /// </summary>
    private void AdministrationContent(RenderTreeBuilder builder)
    {
        AddItem(builder, 0, "User Accounts", BootstrapIcon.People, "/administration/users");

        // Written inline instead of through AddItem because it needs a ContentTemplate with a
        // badge in place of plain Text. It opens no region, so it takes sequence numbers 1 to 5
        // directly.
        builder.OpenComponent<HxSidebarItem>(1);
        builder.AddComponentParameter(2, "Icon", CustomSvgIcon.ClassChange);
        builder.AddComponentParameter(3, "Href", "/ClassChanges");
        builder.AddComponentParameter(4, "Match", (NavLinkMatch?)NavLinkMatch.All);
        builder.AddComponentParameter(5, "ContentTemplate", (RenderFragment<SidebarItemContentTemplateContext>)(context => content =>
        {
            content.AddContent(0, "Class Changes ");
            content.OpenComponent<HxBadge>(1);
            content.AddComponentParameter(2, "Color", (ThemeColor?)ThemeColor.Primary);
            content.AddComponentParameter(3, "CssClass", "ms-2");
            // The badge reads the field when it renders, so it shows the count from the latest
            // GetDataAsync.
            content.AddComponentParameter(4, "ChildContent", (RenderFragment)(badge => badge.AddContent(0, PendingClassChangeCount)));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // The numbering resumes at 6 because 1 to 5 are taken by the inline Class Changes
        // component above.
        AddItem(builder, 6, "Seasons", BootstrapIcon.CalendarRange, "/Seasons");
        AddItem(builder, 7, "Titles", BootstrapIcon.Award, "/Titles");
        AddItem(builder, 8, "Breeds", CustomSvgIcon.Breed, "/Breeds");
        AddItem(builder, 9, "Divisions", CustomSvgIcon.Ranking, "/Divisions");
        AddItem(builder, 10, "No Shows", BootstrapIcon.CalendarX, "/administration/NoShows");
        AddItem(builder, 11, "Dropped Splashes", BootstrapIcon.ArrowDownSquare, "/administration/DroppedSplashes");
        AddItem(builder, 12, "Excuse Notes", BootstrapIcon.ListCheck, "/VetNotes");
        AddItem(builder, 13, "Combine JALDEZO IDs", CustomSvgIcon.Paw, "/CombineJaldezoIds");
        AddItem(builder, 14, "Global Defaults", BootstrapIcon.GearWideConnected, "/administration/globalDefaults");
    }

    /// <summary>
    /// The region gives this item a private sequence space, so the fixed inner numbers 0 to 4 never
    /// clash with the caller's numbers. Match All highlights the item only on an exact URL match.
    /// </summary>
    private static void AddItem(RenderTreeBuilder builder, int sequence, string text, IconBase icon, string href)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxSidebarItem>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddComponentParameter(2, "Icon", icon);
        builder.AddComponentParameter(3, "Href", href);
        builder.AddComponentParameter(4, "Match", (NavLinkMatch?)NavLinkMatch.All);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// A group has no Href; its ChildContent holds the nested items rendered beneath it.
    /// </summary>
    private static void AddGroup(RenderTreeBuilder builder, int sequence, string text, IconBase icon, RenderFragment childContent)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxSidebarItem>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddComponentParameter(2, "Icon", icon);
        builder.AddComponentParameter(3, "Match", (NavLinkMatch?)NavLinkMatch.All);
        builder.AddComponentParameter(4, "ChildContent", childContent);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private sealed class WebAssemblyWithoutPrerenderAttribute : RenderModeAttribute
    {
        /// <summary>
        /// Passing false turns off prerendering, so the component is rendered only once WebAssembly
        /// is running.
        /// </summary>
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
    }
}
