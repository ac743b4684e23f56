/*
 * Builds the event page's whole render tree in code. The outer layout holds an AuthorizeView:
 * signed-in users get RenderPage and everyone else is sent to login. RenderPage sets the page
 * title and then lays out three card-style tabs. The details tab holds the edit form, whose body
 * and footer come from RenderDetailsRow and RenderFooterButtons. The splashes tab renders
 * RenderEventSplashTabs. The check-in tab renders BuildSummaryAndModals followed by
 * RenderRegistrationCard. The image off-canvas is rendered after the tab panel, and closing it
 * calls LoadImages.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Jaldezo.Client.Components.Events;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Layouts;

namespace Jaldezo.Client.Pages.Events;

/// <summary>
/// The page's root render tree: composes the render methods of the other pieces into tabs
/// (details form, splashes, check-in and registration).
/// </summary>
public partial class EventDetail
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // TelerikLayout wraps everything, including the redirect for users who are not signed in.
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<AuthorizeView>(2);
            // The authentication state is not used; being authorized is enough to render the page.
            layout.AddAttribute(3, "Authorized", (RenderFragment<AuthenticationState>)(_ => RenderPage));
            // Rendering RedirectToLogin is what sends an anonymous visitor away; nothing else on
            // the page renders for them.
            layout.AddAttribute(4, "NotAuthorized", (RenderFragment<AuthenticationState>)(_ => notAuthorized =>
            {
                notAuthorized.OpenComponent<RedirectToLogin>(5);
                notAuthorized.CloseComponent();
            }));
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderPage(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EnvironmentPageTitle>(6);
        // For example, a Title of "Spring Splash" gives "Spring Splash - JALDEZO".
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(title => title.AddContent(8, Title + " - JALDEZO")));
        builder.CloseComponent();

        builder.OpenComponent<HxTabPanel>(9);
        builder.AddComponentParameter(10, "Variant", TabPanelVariant.Card);
        builder.AddComponentParameter(11, "CardSettings", _cardSettings);
        // The active tab is stored in _persistentTabId and updated by the callback below, so the
        // chosen tab stays selected across re-renders.
        builder.AddComponentParameter(12, "ActiveTabId", _persistentTabId);
        builder.AddComponentParameter(39, "ActiveTabIdChanged", EventCallback.Factory.Create<string>(this, tabId => _persistentTabId = tabId));
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(tabs =>
        {
            tabs.OpenComponent<HxTab>(14);
            // A new event has no name yet, so the tab falls back to Title.
            tabs.AddComponentParameter(15, "Title", EventEditModel.Name ?? Title);
            tabs.AddComponentParameter(16, "Id", "details");
            tabs.AddAttribute(17, "Content", (RenderFragment)(content =>
            {
                // The form uses the page's EditContext, so validation state is shared with
                // whatever else reads that context; OnValidSubmit runs only when validation
                // passes.
                content.OpenComponent<EditForm>(18);
                content.AddComponentParameter(19, "EditContext", EditContext);
                content.AddComponentParameter(20, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
                content.AddAttribute(21, "ChildContent", (RenderFragment<EditContext>)(_ => form =>
                {
                    // Adds data-annotation validation to the form; without it, attribute rules on
                    // the model would not be checked before submit.
                    form.OpenComponent<DataAnnotationsValidator>(22);
                    form.CloseComponent();
                    form.OpenComponent<HxCard>(23);
                    form.AddAttribute(24, "BodyTemplate", (RenderFragment)RenderDetailsRow);
                    form.AddAttribute(25, "FooterTemplate", (RenderFragment)RenderFooterButtons);
                    form.CloseComponent();
                }));
                content.CloseComponent();
            }));
            tabs.CloseComponent();

            tabs.OpenComponent<HxTab>(26);
            tabs.AddComponentParameter(27, "Title", "Splashes");
            tabs.AddComponentParameter(28, "Id", "splashes");
            // The splashes and check-in tabs stay disabled until the event exists (IsNew false),
            // since both work with a saved event.
            tabs.AddComponentParameter(29, "Enabled", !IsNew);
            tabs.AddAttribute(30, "Content", (RenderFragment)RenderEventSplashTabs);
            tabs.CloseComponent();

            tabs.OpenComponent<HxTab>(31);
            tabs.AddComponentParameter(32, "Title", "Check-In & Registration");
            tabs.AddComponentParameter(33, "Id", "checkInAndRegistration");
            tabs.AddComponentParameter(34, "Enabled", !IsNew);
            tabs.AddAttribute(35, "Content", (RenderFragment)(content =>
            {
                // Summary and modals are rendered first, then the registration card, in that order
                // inside one tab.
                BuildSummaryAndModals(content);
                RenderRegistrationCard(content);
            }));
            tabs.CloseComponent();
        }));
        builder.CloseComponent();

        // Rendered outside the tab panel, so it does not depend on which tab is active.
        builder.OpenComponent<EventImageOffCanvasComponent>(36);
        builder.AddComponentParameter(37, "OffCanvasClosed", EventCallback.Factory.Create(this, LoadImages));
        // The captured reference is how the rest of the page opens the off-canvas.
        builder.AddComponentReferenceCapture(38, CaptureEventImageOffCanvas);
        builder.CloseComponent();
    }
}
