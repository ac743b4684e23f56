/*
 * Shows the app's side navigation in one of two forms, depending on whether the user is signed in.
 * When signed in, the authentication state and the profile container are passed to the child
 * components; otherwise both are passed as null. The component keeps the current base-relative URL
 * up to date by listening for navigation events. It loads the feature flags and the profile once
 * during initialization. It redraws whenever either state container raises OnChange, and Dispose
 * removes all three subscriptions.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Jaldezo.Client.Services.Api.Features;
using Jaldezo.Client.StateContainers;
using Jaldezo.Client.Components.Global;
using Jaldezo.Client.Services.Api.Users;
using Microsoft.AspNetCore.Components.Routing;
using Havit.Blazor.Components.Web;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Components.Generic;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Client.Services.Api.Seasons;
using Microsoft.AspNetCore.Components.Forms;
using Jaldezo.Shared.Extensions;
using Microsoft.JSInterop;
using Jaldezo.Client.Components.SpeedTest;

namespace Jaldezo.Client.Components.Global
{
    /// <summary>
    /// The nested attribute below forces interactive WebAssembly rendering with prerendering turned
    /// off, so this component only ever runs in the browser.
    /// </summary>
    [Sidebar.WebAssemblyNoPrerender]
    public class Sidebar : ComponentBase, IDisposable
    {
        [Inject] private IWebAssemblyHostEnvironment HostEnvironment { get; set; }
        private string currentUrl;
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private ProfileStateContainer ProfileStateContainer { get; set; }
        [Inject] private FeatureService FeaturesService { get; set; }
        [Inject] private ProfileService ProfileService { get; set; }
        [Inject] private FeaturesStateContainer FeaturesStateContainer { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // These scoped rules hide .hideBanners and show .showIcons centered when the sidebar
            // is collapsed, and hide the sidebar toggler under a bt-mobile ancestor.
            builder.AddMarkupContent(0, "<style b-0471xljir7>\r\n    .collapsed .hideBanners {\r\n        display: none;\r\n    }\r\n\r\n    .collapsed .showIcons {\r\n        display: block !important;\r\n        text-align: center;\r\n        font-size: 1.25em;\r\n    }\r\n\r\n    .bt-mobile .hx-sidebar-toggler {\r\n        display: none !important;\r\n    }\r\n</style>\r\n\r\n");
            // AuthorizeView picks the Authorized or NotAuthorized fragment, so only one of the two
            // HxSidebar trees exists at a time.
            builder.OpenComponent<AuthorizeView>(1);
            // The authentication state received here is captured by the item and footer fragments
            // so they can inspect the user's claims.
            builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(auth => sidebarBuilder =>
            {
                sidebarBuilder.OpenComponent<HxSidebar>(3);
                sidebarBuilder.AddComponentParameter(4, "CssClass", "h-100 bt-desktop");
                sidebarBuilder.AddAttribute(5, "HeaderTemplate", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(6, "img");
                    headerBuilder.AddAttribute(7, "src", "https://storage.example/public/logo_horizontal.png");
                    headerBuilder.AddAttribute(8, "style", "width:100%; max-height: 80px;object-fit: contain;");
                    headerBuilder.AddAttribute(9, "b-0471xljir7");
                    headerBuilder.CloseElement();
                }));
                sidebarBuilder.AddAttribute(10, "ItemsTemplate", (RenderFragment)(itemsBuilder =>
                {
                    itemsBuilder.OpenComponent<SidebarItems>(11);
                    itemsBuilder.AddComponentParameter(12, "Auth", auth);
                    itemsBuilder.AddComponentParameter(13, "FeaturesStateContainer", FeaturesStateContainer);
                    itemsBuilder.CloseComponent();
                }));
                sidebarBuilder.AddAttribute(14, "FooterTemplate", (RenderFragment<SidebarFooterTemplateContext>)(context => footerBuilder =>
                {
                    footerBuilder.OpenComponent<SidebarFooterItems>(15);
                    footerBuilder.AddComponentParameter(16, "Auth", auth);
                    // Because currentUrl is read each time the fragment renders, the
                    // StateHasChanged call in OnLocationChanged is enough to push the new path
                    // down.
                    footerBuilder.AddComponentParameter(17, "currentUrl", currentUrl);
                    footerBuilder.AddComponentParameter(18, "NavigationManager", NavigationManager);
                    footerBuilder.AddComponentParameter(19, "ProfileStateContainer", ProfileStateContainer);
                    footerBuilder.CloseComponent();
                }));
                sidebarBuilder.CloseComponent();
            }));
            // This branch mirrors the authorized one with its own sequence numbers, but passes
            // null for Auth and for the profile container. The footer only reads the container
            // when Auth is non-null.
            builder.AddAttribute(20, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => sidebarBuilder =>
            {
                sidebarBuilder.OpenComponent<HxSidebar>(21);
                sidebarBuilder.AddComponentParameter(22, "CssClass", "h-100 bt-desktop");
                sidebarBuilder.AddAttribute(23, "HeaderTemplate", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenElement(24, "img");
                    headerBuilder.AddAttribute(25, "src", "https://storage.example/public/logo_horizontal.png");
                    headerBuilder.AddAttribute(26, "style", "width:100%; max-height: 80px;object-fit: contain;");
                    headerBuilder.AddAttribute(27, "b-0471xljir7");
                    headerBuilder.CloseElement();
                }));
                sidebarBuilder.AddAttribute(28, "ItemsTemplate", (RenderFragment)(itemsBuilder =>
                {
                    itemsBuilder.OpenComponent<SidebarItems>(29);
                    itemsBuilder.AddComponentParameter(30, "Auth", (AuthenticationState)null);
                    itemsBuilder.AddComponentParameter(31, "FeaturesStateContainer", FeaturesStateContainer);
                    itemsBuilder.CloseComponent();
                }));
                sidebarBuilder.AddAttribute(32, "FooterTemplate", (RenderFragment<SidebarFooterTemplateContext>)(footerUnauthContext => footerBuilder =>
                {
                    footerBuilder.OpenComponent<SidebarFooterItems>(33);
                    footerBuilder.AddComponentParameter(34, "Auth", (AuthenticationState)null);
                    footerBuilder.AddComponentParameter(35, "currentUrl", currentUrl);
                    footerBuilder.AddComponentParameter(36, "NavigationManager", NavigationManager);
                    footerBuilder.AddComponentParameter(37, "ProfileStateContainer", (ProfileStateContainer)null);
                    footerBuilder.CloseComponent();
                }));
                sidebarBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The starting URL is read directly here, because LocationChanged only fires for
            // navigations that happen after subscribing.
            currentUrl = NavigationManager.ToBaseRelativePath(NavigationManager.Uri);
            NavigationManager.LocationChanged += OnLocationChanged;
            // The feature flags are loaded before subscribing to the container. Later OnChange
            // events then trigger a redraw through StateHasChanged.
            await FeaturesService.UpdateFeaturesContainer();
            FeaturesStateContainer.OnChange += StateHasChanged;
            // The profile is fetched after the features, so the profile subscription only starts
            // once both loads have finished.
            await ProfileService.UpdateProfileContainer();
            ProfileStateContainer.OnChange += StateHasChanged;
        }

        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            currentUrl = NavigationManager.ToBaseRelativePath(e.Location);
            StateHasChanged();
        }

        public void Dispose()
        {
            // Removing the handlers stops the navigation manager and the containers from holding
            // this instance and calling StateHasChanged after it is gone. Removing a handler that
            // was never added does nothing.
            NavigationManager.LocationChanged -= OnLocationChanged;
            FeaturesStateContainer.OnChange -= StateHasChanged;
            ProfileStateContainer.OnChange -= StateHasChanged;
        }

        private sealed class WebAssemblyNoPrerenderAttribute : RenderModeAttribute
        {
            /// <summary>
            /// Passing false as the prerender flag turns off server prerendering for this render
            /// mode.
            /// </summary>
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
        }
    }
}
