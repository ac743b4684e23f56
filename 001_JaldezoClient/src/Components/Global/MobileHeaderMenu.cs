/*
 * Renders a sticky mobile header with a menu icon, a centered logo and, unless the app reports
 * itself installed as a PWA, an install icon, plus a start-side offcanvas sidebar whose items and
 * footer depend on authentication. BuildRenderTree wraps everything in AuthorizeView, which calls
 * BuildMenu, and BuildMenu composes BuildNavbar and BuildSidebar. OnInitializedAsync refreshes the
 * feature and profile containers, subscribes to their changes and to navigation, and asks
 * JavaScript for install status. Dispose removes the same three subscriptions. Each navigation
 * stores the new relative URL and hides the sidebar if it is open.
 */
using System;
using System.Threading.Tasks;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;

namespace Jaldezo.Client.Components.Global
{
    /// <summary>
    /// Uses the nested attribute at the bottom of the class, so the component runs as interactive
    /// WebAssembly with prerendering off and the JavaScript interop in initialization runs in the
    /// browser.
    /// </summary>
    [MobileHeaderMenu.ClientOnlyRenderMode]
    public class MobileHeaderMenu : ComponentBase, IDisposable
    {
        /// <summary>
        /// Emitted as raw markup ahead of the menu on every render. Inside a collapsed container it
        /// hides .hideBanners elements and shows .showIcons centered. Inside the bt-mobile wrapper
        /// it hides the sidebar's own toggler, because the header's list icon opens the sidebar.
        /// </summary>
        private const string MenuStyles =
            "<style>\r\n" +
            "    .collapsed .hideBanners {\r\n        display: none;\r\n    }\r\n\r\n" +
            "    .collapsed .showIcons {\r\n        display: block !important;\r\n        text-align: center;\r\n        font-size: 1.25em;\r\n    }\r\n\r\n" +
            "    .bt-mobile .hx-sidebar-toggler {\r\n        display: none !important;\r\n    }\r\n" +
            "</style>\r\n\r\n";

        private const string LogoUrl = "https://assets.example/public/logo_HorizLockup.png";

        [Inject]
        IWebAssemblyHostEnvironment HostEnvironment { get; set; }
        [Inject]
        NavigationManager NavigationManager { get; set; } = default!;
        [Inject]
        Jaldezo.Client.Services.Api.Features.FeatureService FeaturesService { get; set; } = default!;
        [Inject]
        Jaldezo.Client.StateContainers.ProfileStateContainer ProfileStateContainer { get; set; } = default!;
        [Inject]
        Jaldezo.Client.StateContainers.FeaturesStateContainer FeaturesStateContainer { get; set; } = default!;
        [Inject]
        Jaldezo.Client.Services.Api.Users.ProfileService ProfileService { get; set; } = default!;
        [Inject]
        IJSRuntime JsRuntime { get; set; } = default!;
        // Header Bar
        private string currentUrl;

        //Sidebar
        private HxOffcanvas mobileSidebar;
        /// <summary>
        /// Set by the offcanvas OnShown and OnClosed callbacks, so OnLocationChanged asks for a
        /// hide only while the panel is open.
        /// </summary>
        private bool isMobileSidebarOpen;

        //PWA
        private bool isInstalled;

        /// <summary>
        /// AuthorizeView renders one of the two fragments. The authorized fragment passes its
        /// AuthenticationState through, and the other passes null and false, so anonymous users'
        /// sidebar components get no auth and no state containers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            RenderFragment<AuthenticationState> authorized = auth => menuBuilder => BuildMenu(menuBuilder, auth, true);
            RenderFragment<AuthenticationState> notAuthorized = context => menuBuilder => BuildMenu(menuBuilder, null, false);

            builder.AddMarkupContent(0, MenuStyles);
            builder.OpenComponent<AuthorizeView>(1);
            builder.AddAttribute(2, "Authorized", authorized);
            builder.AddAttribute(3, "NotAuthorized", notAuthorized);
            builder.CloseComponent();
        }

        private void BuildMenu(RenderTreeBuilder builder, AuthenticationState auth, bool authorized)
        {
            RenderFragment navbarContent = BuildNavbar;
            RenderFragment bodyTemplate = bodyBuilder => BuildSidebar(bodyBuilder, auth, authorized);

            // The wrapper is sticky at top 0 with z-index 9, so the header stays above scrolled
            // page content.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "position-sticky bt-mobile w-100");
            builder.AddAttribute(2, "style", "z-index:9; top: 0px; background: #212529; color: white;");

            builder.OpenComponent<HxNavbar>(3);
            builder.AddAttribute(4, "ChildContent", navbarContent);
            builder.CloseComponent();

            builder.OpenComponent<HxOffcanvas>(5);
            // OpenOnly renders the body template only while the panel is open, so BuildSidebar
            // runs again each time the panel opens.
            builder.AddComponentParameter(6, "OnShown", EventCallback.Factory.Create(this, MobileMenuShown));
            builder.AddComponentParameter(7, "OnClosed", EventCallback.Factory.Create(this, MobileMenuClose));
            builder.AddComponentParameter(8, "Placement", OffcanvasPlacement.Start);
            builder.AddComponentParameter(9, "RenderMode", OffcanvasRenderMode.OpenOnly);
            builder.AddComponentParameter(10, "Size", OffcanvasSize.Small);
            builder.AddAttribute(11, "BodyTemplate", bodyTemplate);
            // The reference is assigned once the offcanvas is rendered. The list icon and
            // OnLocationChanged use it to call ShowAsync and HideAsync.
            builder.AddComponentReferenceCapture(12, value => mobileSidebar = (HxOffcanvas)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildNavbar(RenderTreeBuilder builder)
        {
            RenderFragment brandContent = BuildLogo;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "w-100 d-flex justify-content-center");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex justify-content-center");
            // Prevents the default click action and stops the click from bubbling past this
            // wrapper, so tapping the list icon only opens the sidebar.
            builder.AddEventPreventDefaultAttribute(4, "onclick", true);
            builder.AddEventStopPropagationAttribute(5, "onclick", true);
            builder.OpenComponent<HxIcon>(6);
            builder.AddComponentParameter(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => mobileSidebar.ShowAsync()));
            builder.AddComponentParameter(8, "Icon", BootstrapIcon.List);
            builder.AddComponentParameter(9, "CssClass", "fs-2 ms-2 me-1 align-self-center");
            builder.AddComponentParameter(10, "style", "cursor: pointer;");
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<HxNavbarBrand>(11);
            builder.AddComponentParameter(12, "CssClass", "flex-fill w-100");
            builder.AddAttribute(13, "ChildContent", brandContent);
            builder.CloseComponent();

            // isInstalled starts false and changes only when the JavaScript query returns true.
            // The download icon therefore shows by default, including when that query throws.
            if (!isInstalled)
            {
                builder.OpenComponent<HxIcon>(14);
                builder.AddComponentParameter(15, "Icon", BootstrapIcon.Download);
                builder.AddComponentParameter(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BlazorInstallMethod));
                builder.AddComponentParameter(17, "CssClass", "fs-2 ms-2 me-1 align-self-center");
                builder.AddComponentParameter(18, "style", "cursor: pointer;");
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void BuildLogo(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "w-100");
            builder.OpenElement(2, "img");
            builder.AddAttribute(3, "src", LogoUrl);
            // Scales the logo to the full width, capped at 30px high, and keeps its aspect ratio
            // with object-fit contain.
            builder.AddAttribute(4, "style", "width:100%; max-height: 30px;object-fit: contain;");
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildSidebar(RenderTreeBuilder builder, AuthenticationState auth, bool authorized)
        {
            RenderFragment itemsTemplate = itemsBuilder =>
            {
                itemsBuilder.OpenComponent<SidebarItems>(0);
                itemsBuilder.AddComponentParameter(1, "Auth", auth);
                // Both state containers are passed only for authorized users and are null
                // otherwise, so SidebarItems and SidebarFooterItems must handle null.
                itemsBuilder.AddComponentParameter(2, "FeaturesStateContainer", authorized ? FeaturesStateContainer : null);
                itemsBuilder.CloseComponent();
            };

            RenderFragment<SidebarFooterTemplateContext> footerTemplate = context => footerBuilder =>
            {
                footerBuilder.OpenComponent<SidebarFooterItems>(0);
                footerBuilder.AddComponentParameter(1, "Auth", auth);
                // currentUrl is read each time the footer fragment runs, so the re-render that
                // follows a navigation hands the footer the new path.
                footerBuilder.AddComponentParameter(2, "currentUrl", currentUrl);
                footerBuilder.AddComponentParameter(3, "NavigationManager", NavigationManager);
                footerBuilder.AddComponentParameter(4, "ProfileStateContainer", authorized ? ProfileStateContainer : null);
                footerBuilder.CloseComponent();
            };

            builder.OpenComponent<HxSidebar>(0);
            builder.AddComponentParameter(1, "CssClass", "h-100");
            builder.AddComponentParameter(2, "ResponsiveBreakpoint", SidebarResponsiveBreakpoint.AlwaysCollapsed);
            builder.AddComponentParameter(3, "Collapsed", false);
            builder.AddAttribute(4, "ItemsTemplate", itemsTemplate);
            builder.AddAttribute(5, "FooterTemplate", footerTemplate);
            builder.CloseComponent();
        }

        /// <summary>
        /// ComponentBase renders once when the first await is still pending and again when the
        /// method finishes. So the header can first appear with the install icon before the
        /// JavaScript answer arrives.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            currentUrl = NavigationManager.ToBaseRelativePath(NavigationManager.Uri);
            NavigationManager.LocationChanged += OnLocationChanged;
            await FeaturesService.UpdateFeaturesContainer();
            FeaturesStateContainer.OnChange += StateHasChanged;

            await ProfileService.UpdateProfileContainer();

            ProfileStateContainer.OnChange += StateHasChanged;

            // If the interop call throws, the exception is swallowed and isInstalled keeps its
            // previous value.
            try
            {
                bool PWAinstalled = await JsRuntime.InvokeAsync<bool>("BlazorPWA.isPWAInstalled");
                isInstalled = PWAinstalled;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// These handlers are EventCallbacks bound to this component, so each call also triggers a
        /// re-render. They only flip the open flag.
        /// </summary>
        private void MobileMenuShown()
        {
            isMobileSidebarOpen = true;
        }

        private void MobileMenuClose()
        {
            isMobileSidebarOpen = false;
        }

        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            currentUrl = NavigationManager.ToBaseRelativePath(e.Location);

            // Navigation was detected. If the mobile menu is open, we close it.
            if (isMobileSidebarOpen)
            {
                // The hide is started on a separate task and not awaited, so StateHasChanged below
                // runs without waiting for the panel to close.
                _ = Task.Run(async () => { await mobileSidebar.HideAsync(); });
            }

            StateHasChanged();
        }

        /// <summary>
        /// JavaScript can also call this through a DotNetObjectReference. Here it is also the
        /// download icon's click handler, and it asks the BlazorPWA script to start installation.
        /// </summary>
        [JSInvokable]
        public async Task BlazorInstallMethod()
        {
            await JsRuntime.InvokeVoidAsync("BlazorPWA.installPWA");

        }

        /// <summary>
        /// Removes the handlers added in OnInitializedAsync, so navigation and container changes
        /// stop calling this component's StateHasChanged after disposal.
        /// </summary>
        public void Dispose()
        {
            NavigationManager.LocationChanged -= OnLocationChanged;

            FeaturesStateContainer.OnChange -= StateHasChanged;

            ProfileStateContainer.OnChange -= StateHasChanged;
        }

        private sealed class ClientOnlyRenderModeAttribute : RenderModeAttribute
        {
            /// <summary>
            /// Creates a new render mode instance on each read, with prerender false.
            /// </summary>
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
        }
    }
}
