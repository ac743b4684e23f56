/*
 * Builds the Events page by hand: a Telerik layout wraps an AuthorizeView that checks the
 * "Secretary" policy. Users who pass see a page title and an events grid; all others get the login
 * redirect component. A nested attribute makes the page run under interactive WebAssembly
 * rendering with prerendering turned off.
 */
using Jaldezo.Client.Components.Events;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Layouts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Jaldezo.Client.Pages.Events;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/Events")]
[EventsPage.WebAssemblyRenderModeAttribute]
public class EventsPage : ComponentBase
{
    /// <summary>
    /// Set by the reference capture once the grid renders, so it stays null until then and whenever
    /// the user fails the policy.
    /// </summary>
    private EventsGridComponent    EventsGrid { get; set; }

    /// <summary>
    /// Blazor's diff matches frames by sequence numbers 0 to 14, so keep each number unique and
    /// fixed to its position when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<AuthorizeView>(2);
            layoutBuilder.AddComponentParameter(3, "Policy", "Secretary");
            layoutBuilder.AddAttribute(4, "Authorized", (RenderFragment<AuthenticationState>)(authContext => authorizedBuilder =>
            {
                authorizedBuilder.OpenComponent<EnvironmentPageTitle>(5);
                authorizedBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(titleBuilder =>
                {
                    titleBuilder.AddContent(7, "Events - ");
                    titleBuilder.AddContent(8, "JALDEZO");
                }));
                authorizedBuilder.CloseComponent();
                authorizedBuilder.AddMarkupContent(9, "\r\n\r\n            ");
                authorizedBuilder.OpenComponent<EventsGridComponent>(10);
                // This CSS calc value makes the grid fill the viewport height minus 160px.
                authorizedBuilder.AddComponentParameter(11, "GridHeight", "calc(100vh - 160px)");
                authorizedBuilder.AddComponentReferenceCapture(12, value => EventsGrid = (EventsGridComponent)value);
                authorizedBuilder.CloseComponent();
            }));
            layoutBuilder.AddAttribute(13, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => notAuthorizedBuilder =>
            {
                notAuthorizedBuilder.OpenComponent<RedirectToLogin>(14);
                notAuthorizedBuilder.CloseComponent();
            }));
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private sealed class WebAssemblyRenderModeAttribute : RenderModeAttribute
    {
        /// <summary>
        /// Passing false turns off prerendering, so the page first renders on the client.
        /// </summary>
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
    }
}
