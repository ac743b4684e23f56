/*
 * Shows a fixed bottom tab bar of three identical placeholder links, with the first marked active,
 * and only for authenticated users. On initialization it stores the current base-relative path and
 * subscribes to navigation changes. It then awaits a features refresh and subscribes to the
 * features container's change event. Both handlers trigger a re-render, and Dispose removes them.
 * A nested attribute forces interactive WebAssembly rendering with prerendering off.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Jaldezo.Client.Services.Api.Features;
using Jaldezo.Client.StateContainers;

namespace Jaldezo.Client.Components.Global;

[MobileFooterMenu.WebAssemblyWithoutPrerenderingAttribute]
public class MobileFooterMenu : ComponentBase, IDisposable
{
    private const string CssScope = "b-s31e4q6k59";
    /// <summary>
    /// Number of tab items the render loop emits.
    /// </summary>
    private const int MenuItemCount = 3;

    [Inject]
    private IWebAssemblyHostEnvironment HostEnvironment { get; set; }
    [Inject]
    private NavigationManager NavigationManager { get; set; }
    [Inject]
    private FeaturesStateContainer FeaturesStateContainer { get; set; }
    [Inject]
    private FeatureService FeaturesService { get; set; }

    private string currentUrl;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Only the Authorized fragment is supplied, so nothing renders while unauthenticated or
        // while authorization is still being resolved.
        builder.OpenComponent<AuthorizeView>(0);
        builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(auth => tabBar =>
        {
            tabBar.OpenElement(0, "div");
            tabBar.AddAttribute(1, "class", "bt-mobile-tabbar bt-mobile w-100 position-fixed bottom-0 d-flex flex-row justify-content-center bg-dark");
            tabBar.AddAttribute(2, "style", "z-index:2; font-size:16px;");
            tabBar.AddAttribute(3, CssScope);
            // Every item uses sequence 4, but each opens its own region, so inner sequence numbers
            // 0–6 restart per item; i == 0 makes only the first item active.
            for (var i = 0; i < MenuItemCount; i++)
            {
                RenderMenuItem(tabBar, 4, i == 0);
            }
            tabBar.CloseElement();
        }));
        builder.CloseComponent();
    }

    private static void RenderMenuItem(RenderTreeBuilder builder, int sequence, bool active)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "style", "cursor: pointer;");
        builder.AddAttribute(2, "class", active ? "flex-fill text-center p-3 pb-4 active" : "flex-fill text-center p-3 pb-4");
        builder.AddAttribute(3, CssScope);
        builder.OpenComponent<HxIcon>(4);
        builder.AddComponentParameter(5, nameof(HxIcon.Icon), BootstrapIcon.QuestionSquareFill);
        builder.CloseComponent();
        // Raw markup bypasses AddAttribute, so the scope attribute name is written into the HTML
        // string directly.
        builder.AddMarkupContent(6, $"<div class=\"text-muted small\" {CssScope}>Menu Item</div>");
        builder.CloseElement();
        builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
        // For an app based at the root, a page at /orders yields "orders".
        currentUrl = NavigationManager.ToBaseRelativePath(NavigationManager.Uri);
        NavigationManager.LocationChanged += OnLocationChanged;


        // Awaited before subscribing, so a change raised during this refresh is not handled here;
        // the render after initialization completes shows it anyway.
        await FeaturesService.UpdateFeaturesContainer();
        FeaturesStateContainer.OnChange += StateHasChanged;
    }

    private void OnLocationChanged(object sender, LocationChangedEventArgs e)
    {
        currentUrl = NavigationManager.ToBaseRelativePath(e.Location);
        StateHasChanged();
    }

    public void Dispose()
    {
        NavigationManager.LocationChanged -= OnLocationChanged;
        // Without unsubscribing, both services would keep referencing this component and invoke
        // its handlers after disposal.
        FeaturesStateContainer.OnChange -= StateHasChanged;
    }

    private sealed class WebAssemblyWithoutPrerenderingAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
    }
}
