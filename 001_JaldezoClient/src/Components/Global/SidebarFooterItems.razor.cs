/*
 * Renders the footer of the sidebar. The environment banner is always shown. The install prompt
 * appears until JavaScript reports the app as installed. The sign-in link appears when Auth is
 * null; otherwise the impersonation banner, an optional season end date and an account dropdown
 * are shown. OnInitializedAsync asks the page script whether the app is installed and fetches the
 * current season, storing both in fields that the render reads. The dropdown shows the assembly
 * version, a profile link, a speed test button that opens a modal captured by reference, and a
 * logout form that posts with an antiforgery token.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Client.Components.Generic;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Client.StateContainers;
using Jaldezo.Client.Components.SpeedTest;
using Microsoft.AspNetCore.Components.Rendering;
using Jaldezo.Shared.Extensions;

namespace Jaldezo.Client.Components.Global
{

    /// <summary>
    /// This uses the same WebAssembly-only, non-prerendered mode as the parent sidebar.
    /// </summary>
    [SidebarFooterItems.WebAssemblyNoPrerender]
    public class SidebarFooterItems : ComponentBase
    {
        [Inject] private IJSRuntime JsRuntime { get; set; }
        /// <summary>
        /// A null value means the user is not signed in. In that case the parent also passes a null
        /// ProfileStateContainer.
        /// </summary>
        [Parameter] public AuthenticationState Auth { get; set; }
        [Parameter] public ProfileStateContainer ProfileStateContainer { get; set; }
        [Parameter] public string currentUrl { get; set; }
        [Parameter] public NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// This defaults to false, so the install prompt shows until the JavaScript check reports
        /// true.
        /// </summary>
        private bool isInstalled;
        /// <summary>
        /// This is set by the reference capture during an authorized render, and stays null until
        /// that branch has rendered.
        /// </summary>
        public SpeedTestModal _speedTestModal { get; set; }
        /// <summary>
        /// This stays null until the season fetch succeeds. A null value suppresses the end-date
        /// line.
        /// </summary>
        private Shared.Models.Seasons.SeasonEditModel CurrentSeason { get; set; }
        [Inject] private SeasonService SeasonService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "w-100 text-center");
            builder.AddAttribute(2, "b-cazyibo0qh");
            builder.OpenComponent<EnvironmentBanner>(3);
            builder.CloseComponent();
            if (Auth != null)
            {
                builder.OpenComponent<ImpersonationBanner>(4);
                builder.CloseComponent();
            }
            if (!isInstalled)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "b-cazyibo0qh");
                builder.AddContent(7, "Install App ");
                builder.OpenComponent<HxIcon>(8);
                builder.AddComponentParameter(9, "Icon", BootstrapIcon.Download);
                builder.AddComponentParameter(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BlazorInstallMethod));
                builder.AddComponentParameter(11, "CssClass", "fs-4 ms-2 me-1 align-self-center");
                builder.AddComponentParameter(12, "style", "cursor: pointer;");
                builder.CloseComponent();
                builder.CloseElement();
            }
            // The user's claims, the claim type "AccountType" and the values Secretary and Admin
            // are passed to HasClaimAnyValue. The date block is considered only when that call
            // returns true.
            if (Auth != null && Auth.User.Claims.HasClaimAnyValue("AccountType", new[] { "Secretary", "Admin" }))
            {
                // A null season makes the left side null, which is not equal to true. For example,
                // with no season, or with a season whose EndDate is null, nothing renders.
                if (CurrentSeason?.EndDate.HasValue == true)
                {
                    builder.OpenElement(13, "div");
                    builder.AddAttribute(14, "class", "small text-muted");
                    builder.AddAttribute(15, "b-cazyibo0qh");
                    builder.AddContent(16, "Current Season End Date: ");
                    // ToShortDateString formats the date with the current culture's short pattern.
                    builder.AddContent(17, CurrentSeason.EndDate.Value.ToShortDateString());
                    builder.CloseElement();
                }
            }
            if (Auth != null)
            {
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "dropdown border-top");
                builder.AddAttribute(20, "b-cazyibo0qh");
                builder.OpenElement(21, "a");
                builder.AddAttribute(22, "href", "#");
                builder.AddAttribute(23, "class", "d-flex align-items-center justify-content-center p-3 link-body-emphasis text-decoration-none dropdown-toggle");
                builder.AddAttribute(24, "data-bs-toggle", "dropdown");
                builder.AddAttribute(25, "aria-expanded", "false");
                builder.AddAttribute(26, "b-cazyibo0qh");
                builder.OpenElement(27, "img");
                // This requires a non-null ProfileStateContainer and Profile whenever Auth is
                // non-null.
                builder.AddAttribute(28, "src", ProfileStateContainer.Profile.ProfilePictureUrl);
                builder.AddAttribute(29, "alt", "mdo");
                builder.AddAttribute(30, "width", "24");
                builder.AddAttribute(31, "height", "24");
                builder.AddAttribute(32, "class", "rounded-circle cover");
                builder.AddAttribute(33, "b-cazyibo0qh");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(34, "\r\n            ");
                builder.OpenElement(35, "ul");
                builder.AddAttribute(36, "class", "dropdown-menu text-small shadow");
                builder.AddAttribute(37, "style");
                builder.AddAttribute(38, "b-cazyibo0qh");
                builder.OpenElement(39, "li");
                builder.AddAttribute(40, "b-cazyibo0qh");
                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "w-100 text-center text-muted");
                builder.AddAttribute(43, "b-cazyibo0qh");
                builder.OpenElement(44, "small");
                builder.AddAttribute(45, "class", "text-muted");
                builder.AddAttribute(46, "b-cazyibo0qh");
                // Shows the version of the assembly that contains Program.
                builder.AddContent(47, typeof(Program).Assembly.GetName().Version);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(48, "\r\n                    ");
                builder.OpenElement(49, "a");
                builder.AddAttribute(50, "class", "dropdown-item");
                // This navigates client-side to /profile/ without forcing a full page load.
                builder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) => NavigationManager.NavigateTo("/profile/", false, false)));
                builder.AddAttribute(52, "b-cazyibo0qh");
                builder.AddContent(53, ProfileStateContainer.Profile.Name);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(54, "\r\n                ");
                builder.AddMarkupContent(55, "<li b-cazyibo0qh><hr class=\"dropdown-divider\" b-cazyibo0qh></li>\r\n                ");
                builder.OpenElement(56, "li");
                builder.AddAttribute(57, "b-cazyibo0qh");
                builder.OpenComponent<HxButton>(58);
                builder.AddComponentParameter(59, "Text", "Speedtest");
                builder.AddComponentParameter(60, "ButtonType", "ButtonType.Primary");
                builder.AddComponentParameter(61, "ButtonSize", "ButtonSize.Small");
                // The lambda reads _speedTestModal when the button is clicked, not during
                // rendering, so it sees the reference captured further down in the same render.
                builder.AddComponentParameter(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => _speedTestModal.Show())));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(63, "\r\n                ");
                builder.OpenElement(64, "li");
                builder.AddAttribute(65, "b-cazyibo0qh");
                // Logout is a plain HTML form POST to Account/Logout. The AntiforgeryToken
                // component adds the hidden token field that goes with the request.
                builder.OpenElement(66, "form");
                builder.AddAttribute(67, "action", "Account/Logout");
                builder.AddAttribute(68, "method", "post");
                builder.AddAttribute(69, "b-cazyibo0qh");
                builder.OpenComponent<AntiforgeryToken>(70);
                builder.CloseComponent();
                builder.AddMarkupContent(71, "\r\n                        ");
                builder.AddMarkupContent(72, "<button type=\"submit\" class=\"dropdown-item\" b-cazyibo0qh><span class=\"bi bi-arrow-bar-left-nav-menu\" aria-hidden=\"true\" b-cazyibo0qh></span> Logout\r\n                        </button>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(73, "\r\n        ");
                builder.OpenComponent<SpeedTestModal>(74);
                // The reference capture stores the rendered modal instance so the Speedtest button
                // can call Show on it.
                builder.AddComponentReferenceCapture(75, value => _speedTestModal = (SpeedTestModal)value);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(76, "<a href=\"/Account/Login\" b-cazyibo0qh>Sign In / Sign Up</a>");
            }
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // The page must define BlazorPWA.isPWAInstalled returning a boolean.
                var isPWAInstalled = await JsRuntime.InvokeAsync<bool>("BlazorPWA.isPWAInstalled");
                isInstalled = isPWAInstalled;

                // The season is fetched only after the JavaScript check succeeds. Any exception
                // from either call is discarded, which leaves isInstalled false and CurrentSeason
                // null.
                CurrentSeason = await SeasonService.GetCurrentSeason();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// JSInvokable lets JavaScript call this method by name; in this file it is also the click
        /// handler of the install icon.
        /// </summary>
        [JSInvokable]
        public async Task BlazorInstallMethod()
        {
            // The install flow itself runs in the page script's BlazorPWA.installPWA, and nothing
            // is returned.
            await JsRuntime.InvokeVoidAsync("BlazorPWA.installPWA");
        }

        private sealed class WebAssemblyNoPrerenderAttribute : RenderModeAttribute
        {
            /// <summary>
            /// Passing false as the prerender flag disables prerendering, matching the parent
            /// sidebar.
            /// </summary>
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
        }
    }

}
