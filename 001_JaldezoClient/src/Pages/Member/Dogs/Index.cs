/*
 * Renders the My Dogs page at /member/dogs for users who pass the Member policy, and redirects
 * everyone else to login. BuildRenderTree wraps the page in TelerikLayout and an AuthorizeView
 * whose Authorized and NotAuthorized fragments call RenderAuthorized and RenderNotAuthorized.
 * RenderAuthorized draws the title, a breadcrumb, a Show Details switch and a register button. It
 * then draws one DogCard for each entry in the _dogs list that the partial class loads during
 * initialization. The switch and every card share the _showDetails field.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Client.Components.Dogs;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Models.Dogs;

namespace Jaldezo.Client.Pages.Member.Dogs;

[Layout(typeof(MainLayout))]
[Route("/member/dogs")]
[Authorize]
[NoPrerenderWebAssemblyRenderMode]
public partial class Index : ComponentBase
{
    /// <summary>
    /// Moves to the registration page inside the running app. forceLoad false keeps the client-side
    /// router in charge instead of reloading the page from the server.
    /// </summary>
    private async Task AddDog()
    {
        NavigationManager.NavigateTo($"/member/dogs/register", forceLoad: false);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // This style block gives the switch label, which carries the switch-text class, a small
        // gap from the switch.
        builder.AddMarkupContent(0, "<style>\r\n    .switch-text{\r\n        margin-left: 6px;\r\n    }\r\n</style>\r\n");
        builder.OpenComponent<TelerikLayout>(1);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<AuthorizeView>(3);
            // Access is checked against the named Member policy here, on top of the page-level
            // Authorize attribute.
            layoutBuilder.AddComponentParameter(4, "Policy", "Member");
            // Each fragment ignores the authentication state it is given. The method groups are
            // converted to RenderFragment and rendered as they are.
            layoutBuilder.AddAttribute(5, "Authorized", (RenderFragment<AuthenticationState>)(authContext => RenderAuthorized));
            layoutBuilder.AddAttribute(64, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => RenderNotAuthorized));
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderAuthorized(RenderTreeBuilder builder)
    {
        // The box class makes the dog cards wrap in a flexible row.
        builder.AddMarkupContent(6, "<style>\r\n                .box {\r\n                    display: flex;\r\n                    flex-wrap: wrap;\r\n                }\r\n            </style>\r\n            ");

        builder.OpenComponent<EnvironmentPageTitle>(7);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(9, "My Dogs - ");
            // The title reads "My Dogs - " followed by GlobalVariables.PageTitlePrefix.
            titleBuilder.AddContent(10, GlobalVariables.PageTitlePrefix);
        }));
        builder.CloseComponent();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "row");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "col-md");
        builder.OpenComponent<HxBreadcrumb>(16);
        builder.AddComponentParameter(17, "Divider", ">");
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(breadcrumbBuilder =>
        {
            breadcrumbBuilder.OpenComponent<HxBreadcrumbItem>(19);
            breadcrumbBuilder.AddComponentParameter(20, "Href", "/member/dogs");
            breadcrumbBuilder.AddComponentParameter(21, "Text", "Home");
            breadcrumbBuilder.CloseComponent();
            breadcrumbBuilder.OpenComponent<HxBreadcrumbItem>(23);
            breadcrumbBuilder.AddComponentParameter(24, "Text", "My Dogs");
            breadcrumbBuilder.AddComponentParameter(25, "Active", true);
            breadcrumbBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "row");
        builder.AddAttribute(29, "style", "margin-top: 30px;");
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "top-row mb-2");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "col-md-12");
        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "d-flex w-100 justify-content-between");
        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "d-flex");
        builder.AddMarkupContent(38, "<h5 class=\"fw-bold\">MY DOGS</h5>\r\n                                ");
        builder.OpenComponent<HxSwitch>(39);
        builder.AddComponentParameter(40, "style", "margin-left: 6px;");
        builder.AddComponentParameter(41, "Text", "Show Details");
        builder.AddComponentParameter(42, "TextCssClass", "small text-muted switch-text");
        // Value, ValueChanged and ValueExpression together bind the switch two-way to
        // _showDetails. The callback is created against this component, so setting the field also
        // re-renders the page and passes the new value to every DogCard.
        builder.AddComponentParameter(43, "Value", _showDetails);
        builder.AddComponentParameter(44, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _showDetails = value));
        builder.AddComponentParameter(45, "ValueExpression", (Expression<Func<bool>>)(() => _showDetails));
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenComponent<HxButton>(47);
        builder.AddComponentParameter(48, "Size", (ButtonSize?)ButtonSize.Small);
        builder.AddComponentParameter(49, "Color", (ThemeColor?)ThemeColor.Primary);
        // Clicking the button runs AddDog, which only navigates.
        builder.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddDog));
        builder.AddComponentParameter(51, "Text", "Register New Dog");
        builder.AddComponentParameter(52, "Icon", (IconBase)BootstrapIcon.PlusCircle);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(53, "\r\n                        <hr>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "col-md-12");
        builder.OpenElement(57, "div");
        // The empty-state message is shown only when _dogs is null.
        if (_dogs != null)
        {
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "w-100 box");
            // Each DogCard gets its dog model and the current _showDetails value as parameters.
            foreach (var d in _dogs)
            {
                builder.OpenComponent<DogCard>(60);
                builder.AddComponentParameter(61, "DogModel", d);
                builder.AddComponentParameter(62, "ShowDetails", _showDetails);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(63, "<div class=\"text-center\"><h5>You have not registered any dogs yet. Click 'Register New Dog' to get started.</h5></div>");
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderNotAuthorized(RenderTreeBuilder builder)
    {
        // RedirectToLogin takes over for users the Member policy rejects.
        builder.OpenComponent<RedirectToLogin>(65);
        builder.CloseComponent();
    }

    /// <summary>
    /// Serves as the page's render mode attribute. Passing false turns prerendering off, so the
    /// page renders only in the browser after WebAssembly starts, and OnInitializedAsync runs there
    /// once instead of also on the server.
    /// </summary>
    private sealed class NoPrerenderWebAssemblyRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
    }
}
