/*
 * Shows members a fixed message saying an ACH payment has been scheduled and telling them to check
 * their bank account. It runs client-side in WebAssembly without prerendering. It uses the same
 * pattern as other pages: a TelerikLayout wrapper holding an AuthorizeView. Here the AuthorizeView
 * checks the "Member" policy and shows the message to members, while everyone else is sent to
 * RedirectToLogin.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Breeds;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Shared.Config.Settings;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace Jaldezo.Client.Pages.Member.Dogs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/member/dogs/paymentpending")]
[RenderModeInteractiveWebAssembly(prerender: false)]
public class PaymentPending : ComponentBase
{
    [Inject]
    IJSRuntime JS { get; set; }
    [Inject]
    private ClientAppSettings AppSettings { get; set; }

    [Inject]
    private PaymentService PaymentService { get; set; }

    [Inject]
    private DogService DogService { get; set; }

    [Inject]
    private BreedService BreedService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IHxMessengerService MessengerService { get; set; }

    [Inject]
    private IHxMessageBoxService MessageBoxService { get; set; }

    /// <summary>
    /// Sequence numbers 0 to 7 are fixed per frame so Blazor's diff can match frames between
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<AuthorizeView>(2);
            // [Authorize] admits any signed-in user, and this "Member" policy then picks between
            // the message and the redirect.
            layoutBuilder.AddComponentParameter(3, "Policy", "Member");
            layoutBuilder.AddAttribute(4, "Authorized", (RenderFragment<AuthenticationState>)(authContext => authorizedBuilder =>
            {
                // Two empty col-md-3 columns flank the col-md-6 message, which fills the 12-column
                // Bootstrap row (3+6+3) and centers the text. The string is added as raw markup,
                // so it is not HTML-escaped.
                authorizedBuilder.AddMarkupContent(5, "<div class=\"row\"><div class=\"col-md-3\"></div>\r\n                <div class=\"col-md-6\"><div style=\"margin-top: 100px\"><h5>ACH payment scheduled. Please check your bank account for the payment.</h5></div></div>\r\n                <div class=\"col-md-3\"></div></div>");
            }));
            layoutBuilder.AddAttribute(6, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => notAuthorizedBuilder =>
            {
                // Signed-in users who lack the "Member" policy also land here and get redirected.
                notAuthorizedBuilder.OpenComponent<RedirectToLogin>(7);
                notAuthorizedBuilder.CloseComponent();
            }));
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
