/*
 * Renders the judges admin page at /Judges, running only client-side in WebAssembly with
 * prerendering off, and requires an authenticated user to reach it. Inside a TelerikLayout
 * wrapper, an AuthorizeView checks the "Tenant Admin" policy. Users who meet it see a page title
 * and the judges grid sized to the viewport. Anyone else gets RedirectToLogin. The grid instance
 * is captured into a property when it is rendered.
 */
using GoogleMapsComponents.Maps;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Components.Judges;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Judges;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Shared.Config.Settings;
using Havit.Blazor.Components.Web.Bootstrap;

namespace Jaldezo.Client.Pages.Judges;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/Judges") ]
[RenderModeInteractiveWebAssembly(prerender: false)]
public class JudgesPage : ComponentBase
{
    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it is null until the grid has been
    /// rendered once under an authorized user.
    /// </summary>
    private JudgesGridComponent JudgesGrid { get; set; } = default!;

    /// <summary>
    /// Each frame keeps a fixed sequence number (0 to 14) so Blazor's diff can match frames across
    /// renders, and changing or reusing numbers would break that matching.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<AuthorizeView>(2);
            // The page-level [Authorize] only needs a signed-in user, while this policy decides
            // which of the two fragments below is shown.
            layoutBuilder.AddComponentParameter(3, "Policy", "Tenant Admin");
            layoutBuilder.AddAttribute(4, "Authorized", (RenderFragment<AuthenticationState>)(authContext => authorizedBuilder =>
            {
                authorizedBuilder.OpenComponent<EnvironmentPageTitle>(5);
                authorizedBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(titleBuilder =>
                {
                    // The title is built from two content frames, giving "Judges - JALDEZO".
                    titleBuilder.AddContent(7, "Judges - ");
                    titleBuilder.AddContent(8, "JALDEZO");
                }));
                authorizedBuilder.CloseComponent();
                authorizedBuilder.AddMarkupContent(9, "\r\n\r\n            ");
                authorizedBuilder.OpenComponent<JudgesGridComponent>(10);
                // The height is the viewport height minus a fixed 160px, so a 900px-tall window
                // gives a 740px grid.
                authorizedBuilder.AddComponentParameter(11, "GridHeight", "calc(100vh - 160px)");
                authorizedBuilder.AddComponentReferenceCapture(12, component => JudgesGrid = (JudgesGridComponent)component);
                authorizedBuilder.CloseComponent();
            }));
            layoutBuilder.AddAttribute(13, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => notAuthorizedBuilder =>
            {
                // A user who is signed in but fails the "Tenant Admin" policy also ends up here
                // and is sent to login.
                notAuthorizedBuilder.OpenComponent<RedirectToLogin>(14);
                notAuthorizedBuilder.CloseComponent();
            }));
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
