/*
 * Builds the dog details page for a signed-in member by writing its render tree directly, as one
 * part of a partial class whose fields, data loaders and event handlers are defined elsewhere in
 * that class. BuildRenderTree wraps the page in a Telerik layout and an AuthorizeView. Authorized
 * users get RenderAuthorized, which waits for the dog model and breed list and then draws a
 * breadcrumb, a card-style tab panel and a registration edit modal. Each tab has its own Render
 * method, and the grids inside the tabs pull their rows through OnRead or DataProvider callbacks
 * on this class. Small static helpers build the repeated grid columns and cells, each within its
 * own range of sequence numbers, so the render diff stays stable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http.Json;

using Agilx.Extensions;

using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.AspNetCore.WebUtilities;

using Jaldezo.Client.Components.Dogs;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Icons;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Pages.Dogs;
using Jaldezo.Client.Services;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Breeds;
using Jaldezo.Shared.Models.DogImages;
using Jaldezo.Shared.Models.DogInvites;
using Jaldezo.Shared.Models.DogRegistrations;
using Jaldezo.Shared.Models.DogTitles;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Qualifiers;

using Plk.Blazor.DragDrop;

using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace Jaldezo.Client.Pages.Member.Dogs;

public partial class DogDetails : ComponentBase
{
    /// <summary>
    /// Style block that is emitted as raw markup at the top of the layout on every render. It
    /// defines the classes used by the render methods: box, plk-flex and flex-container for the
    /// drag-and-drop photo area, dog-upload-progress for the upload overlay, reg-grid and
    /// grid-no-scroll for the registrations grid, and paw-icon for the details tab icon. If a class
    /// is renamed here, the matching string in the render code must be renamed as well, or the
    /// element falls back to unstyled output.
    /// </summary>
    private const string PageStyles = """
        <style>
                .dog-tp {
                    min-height: calc(100vh - 125px);
                }

                .box {
                    display: flex;
                    flex-wrap: wrap;
                }

                .dog-upload-progress {
                    border-radius: 14px;
                    background-color: #f1f1f1;
                    padding: 10px;
                }

                .flex-item {
                    width: 100px;
                    height: 100px;
                    margin-top: 10px;
                    margin-bottom: 10px;
                    background-color: lightgray;
                    align-items: center;
                    justify-content: center;
                }

                .flex-container {
                    display: flex;
                    flex-wrap: wrap;
                }

                .plk-flex .plk-dd-spacing {
                    width: 0px;
                    height: auto;
                }

                .plk-flex .plk-dd-dragged-over {
                    background-color: lightgray;
                    opacity: 0.6;
                    animation: blinker 1s linear infinite;
                }

                    .plk-flex .plk-dd-dragged-over > div {
                        background-color: lightgray;
                        opacity: 0.9;
                        animation: blinker 1s linear infinite;
                    }

                .plk-flex .plk-dd-in-transit {
                    background-color: lightgray;
                }

                    .plk-flex .plk-dd-in-transit > div {
                        background-color: lightgray;
                    }

                .plk-dd-noselect {
                    -webkit-touch-callout: none; /* iOS Safari */
                    -webkit-user-select: none; /* Safari */
                    -khtml-user-select: none; /* Konqueror HTML */
                    -moz-user-select: none; /* Old versions of Firefox */
                    -ms-user-select: none; /* Internet Explorer/Edge */
                    user-select: none; /* Non-prefixed version, currently
                                          supported by Chrome, Edge, Opera and Firefox */
                }

                .reg-grid {
                    border-width: 0px;
                }

                .grid-no-scroll .k-grid-content {
                    overflow-y: auto;
                }

                .grid-no-scroll .k-grid-header,
                .grid-no-scroll .k-grid-footer {
                    padding-right: 0; /* version 2.26 and older requires !important here */
                }

                .grid-no-scroll .k-grid-header-wrap,
                .grid-no-scroll .k-grid-footer-wrap {
                    border-right-width: 0;
                }

                .paw-icon {
                    margin-top: 3px;
                }
            </style>
        """;

    /// <summary>
    /// Entry point of the page's rendering. The fixed style markup comes first, followed by an
    /// AuthorizeView that checks the Member policy. Both the Authorized and NotAuthorized templates
    /// receive the authentication state but ignore it; each lambda returns a method group, which
    /// converts to a RenderFragment because the method takes a RenderTreeBuilder and returns void.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // All page content sits inside TelerikLayout, so the Telerik grids, loaders, date picker
        // and upload control further down are rendered as its descendants.
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(layout =>
        {
            layout.AddMarkupContent(2, PageStyles);
            // Only users who satisfy the Member policy see the page content; everyone else
            // receives the NotAuthorized fragment.
            layout.OpenComponent<AuthorizeView>(3);
            layout.AddComponentParameter(4, "Policy", "Member");
            layout.AddAttribute(5, "Authorized", new RenderFragment<AuthenticationState>(authContext => RenderAuthorized));
            // The sequence number continues from the highest number used inside the Authorized
            // content, so each source position keeps a distinct and stable number. Gaps between
            // numbers are allowed; the diff only needs each call site to keep the same number on
            // every render.
            layout.AddAttribute(986, "NotAuthorized", new RenderFragment<AuthenticationState>(authContext => RenderNotAuthorized));
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Rendered when the Member policy fails, and its only content is RedirectToLogin. It is static
    /// because it reads no page state.
    /// </summary>
    private static void RenderNotAuthorized(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RedirectToLogin>(987);
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the page body for authorized users. A loader comes first, then the body proper,
    /// which waits until the dog and breed data exist: title, breadcrumb row, tab panel and, last,
    /// the registration modal that sits outside the tabs.
    /// </summary>
    private void RenderAuthorized(RenderTreeBuilder builder)
    {
        // The loader is emitted before the null check, so the Loading text can show even while the
        // rest of the page is still empty. Its visibility follows _isLoading, not the null state
        // of the data.
        builder.OpenComponent<TelerikLoaderContainer>(6);
        builder.AddComponentParameter(7, "Visible", _isLoading);
        builder.AddComponentParameter(8, "Text", "Loading...");
        builder.CloseComponent();

        // Nothing beyond the loader is drawn until both the dog model and the breed list are set.
        // Every later render method reads _dogEditModel, and the details form looks up the breed
        // name in _breeds, so this early return protects all of them.
        if (_dogEditModel == null || _breeds == null)
        {
            return;
        }

        builder.OpenComponent<EnvironmentPageTitle>(9);
        // The page title is two fixed text pieces with no dog-specific data in them.
        builder.AddAttribute(10, "ChildContent", new RenderFragment(title =>
        {
            title.AddContent(11, "My Dogs - ");
            title.AddContent(12, "JALDEZO");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\n");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "row");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "col-md");
        // Breadcrumb row; its items come from RenderBreadcrumbItems, which reads the dog's call
        // name and ID and therefore relies on the null check above.
        builder.OpenComponent<HxBreadcrumb>(18);
        builder.AddComponentParameter(19, "Divider", ">");
        builder.AddAttribute(20, "ChildContent", new RenderFragment(RenderBreadcrumbItems));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(32, "\n");

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "row");
        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "col-md");
        // The tab panel opens on the tab whose Id is details and uses card styling with
        // _cardSettings. Because RenderMode is ActiveTabOnly, only the selected tab's Content
        // fragment is rendered, so each tab's render method runs only while its tab is active.
        builder.OpenComponent<HxTabPanel>(37);
        builder.AddComponentParameter(38, "InitialActiveTabId", "details");
        builder.AddComponentParameter(39, "Variant", TabPanelVariant.Card);
        builder.AddComponentParameter(40, "CardSettings", _cardSettings);
        builder.AddComponentParameter(41, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
        builder.AddAttribute(42, "ChildContent", new RenderFragment(RenderTabs));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(981, "\n");

        // The registration modal is rendered once, outside the tab panel, so it exists whichever
        // tab is active. ModalClosed passes a bool to DogRegistrationEditModalClosed, DogId ties
        // the modal to the current dog, and the captured reference in _addEditDogRegistrationModal
        // lets other methods in this class reach the modal instance.
        builder.OpenComponent<DogRegistrationEditModal>(982);
        builder.AddComponentParameter(983, "ModalClosed", EventCallback.Factory.Create<bool>(this, DogRegistrationEditModalClosed));
        builder.AddComponentParameter(984, "DogId", _dogEditModel.Id);
        builder.AddComponentReferenceCapture(985, value => _addEditDogRegistrationModal = (DogRegistrationEditModal)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Three crumbs: Home, the My Dogs list, and the current dog. The literal newline markup
    /// between them keeps the whitespace that would separate the items in markup.
    /// </summary>
    private void RenderBreadcrumbItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxBreadcrumbItem>(21);
        builder.AddComponentParameter(22, "Href", "/profile");
        builder.AddComponentParameter(23, "Text", "Home");
        builder.CloseComponent();
        builder.AddMarkupContent(24, "\n");
        builder.OpenComponent<HxBreadcrumbItem>(25);
        builder.AddComponentParameter(26, "Href", "/member/dogs");
        builder.AddComponentParameter(27, "Text", "My Dogs");
        builder.CloseComponent();
        builder.AddMarkupContent(28, "\n");
        builder.OpenComponent<HxBreadcrumbItem>(29);
        // The last crumb has no Href and is marked Active. Its text combines the call name with
        // the dog's ID, so it changes as soon as the call name is edited in the form and the page
        // re-renders.
        builder.AddComponentParameter(30, "Text", $"{_dogEditModel.CallName} - JALDEZO# {_dogEditModel.JaldezoId}");
        builder.AddComponentParameter(31, "Active", true);
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment instead of rendering directly, so each HxTab can take it as its
    /// TitleTemplate. The icon and the label sit in a flex row with a small left margin on the
    /// label. Sequence numbers start again at zero because the fragment is rendered by its own
    /// builder inside the tab header.
    /// </summary>
    private static RenderFragment TabTitle(IconBase icon, string title, string iconCssClass = null) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex w-100 justify-content-between");
        builder.OpenComponent<HxIcon>(2);
        builder.AddComponentParameter(3, "Icon", icon);
        // CssClass is passed only when a class is given, so tabs without one keep HxIcon's
        // default. Skipping sequence 4 on other calls is harmless, because numbers only need to
        // stay the same for each call site.
        if (iconCssClass != null)
        {
            builder.AddComponentParameter(4, "CssClass", iconCssClass);
        }
        builder.CloseComponent();
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "style", "margin-left: 6px;");
        builder.AddContent(7, title);
        builder.CloseElement();
        builder.CloseElement();
    };

    /// <summary>
    /// Row render callback shared by the registration, qualifier, invite and event grids. It sets
    /// the same class on every row whatever the row's data, and it is static because it reads no
    /// page state.
    /// </summary>
    private static void SetRowHoverClass(GridRowRenderEventArgs args)
    {
        args.Class = "row-hover";
    }

    /// <summary>
    /// Declares the six tabs in display order. Each tab gets an Id, a title made by TabTitle and a
    /// Content fragment. The large jumps in the Content sequence numbers leave room for the numbers
    /// used inside each tab's render method.
    /// </summary>
    private void RenderTabs(RenderTreeBuilder builder)
    {
        // Every tab except details is disabled while the dog is PendingPayment. For example, an
        // Active dog has all six tabs enabled, but a PendingPayment dog has only Basic Info and
        // Stats. The details tab gets no Enabled parameter, so it stays usable and can show the
        // Pay Now alert.
        bool tabsEnabled = _dogEditModel.DogStatus != DogStatus.PendingPayment;

        builder.OpenComponent<HxTab>(43);
        builder.AddComponentParameter(44, "Id", "details");
        // The paw icon is the only tab title that gets an extra class; paw-icon in the style block
        // moves it down slightly to line up with the label.
        builder.AddAttribute(45, "TitleTemplate", TabTitle(CustomSvgIcon.Paw, "Basic Info and Stats", "paw-icon"));
        builder.AddAttribute(52, "Content", new RenderFragment(RenderDetailsTab));
        builder.CloseComponent();
        builder.AddMarkupContent(352, "\n");

        builder.OpenComponent<HxTab>(353);
        builder.AddComponentParameter(354, "Id", "photos");
        builder.AddComponentParameter(355, "Enabled", tabsEnabled);
        builder.AddAttribute(356, "TitleTemplate", TabTitle(BootstrapIcon.Image, "Photos"));
        builder.AddAttribute(362, "Content", new RenderFragment(RenderPhotosTab));
        builder.CloseComponent();
        builder.AddMarkupContent(430, "\n");

        builder.OpenComponent<HxTab>(431);
        builder.AddComponentParameter(432, "Id", "titles");
        builder.AddComponentParameter(433, "Enabled", tabsEnabled);
        builder.AddAttribute(434, "TitleTemplate", TabTitle(BootstrapIcon.Award, "Titles"));
        builder.AddAttribute(440, "Content", new RenderFragment(RenderTitlesTab));
        builder.CloseComponent();
        builder.AddMarkupContent(542, "\n");

        builder.OpenComponent<HxTab>(543);
        builder.AddComponentParameter(544, "Id", "jumphistory");
        builder.AddComponentParameter(545, "Enabled", tabsEnabled);
        builder.AddAttribute(546, "TitleTemplate", TabTitle(BootstrapIcon.ClockHistory, "Jump History"));
        builder.AddAttribute(552, "Content", new RenderFragment(RenderJumpHistory));
        builder.CloseComponent();
        builder.AddMarkupContent(688, "\n");

        builder.OpenComponent<HxTab>(689);
        builder.AddComponentParameter(690, "Id", "invites");
        builder.AddComponentParameter(691, "Enabled", tabsEnabled);
        builder.AddAttribute(692, "TitleTemplate", TabTitle(BootstrapIcon.Envelope, "Qualifiers/Invites"));
        builder.AddAttribute(698, "Content", new RenderFragment(RenderInvitesTab));
        builder.CloseComponent();
        builder.AddMarkupContent(884, "\n");

        builder.OpenComponent<HxTab>(885);
        builder.AddComponentParameter(886, "Id", "events");
        builder.AddComponentParameter(887, "Enabled", tabsEnabled);
        builder.AddAttribute(888, "TitleTemplate", TabTitle(BootstrapIcon.Calendar, "Registered Events"));
        builder.AddAttribute(894, "Content", new RenderFragment(RenderEventsTab));
        builder.CloseComponent();
        builder.AddMarkupContent(969, "\n");

        builder.OpenComponent<HxTab>(970);
        builder.AddComponentParameter(971, "Id", "awards");
        builder.AddComponentParameter(972, "Enabled", tabsEnabled);
        builder.AddAttribute(973, "TitleTemplate", TabTitle(BootstrapIcon.Award, "Awards"));
        // The awards tab shows fixed text and loads no data.
        builder.AddAttribute(979, "Content", new RenderFragment(awards => awards.AddContent(980, "Awards go here - i.e. Best of Breed")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the details tab from top to bottom: an optional payment alert, a short description,
    /// a heading with the call name and ID, the edit form, and the registrations section that
    /// RenderRegistrations adds to the same builder.
    /// </summary>
    private void RenderDetailsTab(RenderTreeBuilder builder)
    {
        // The Pay Now alert needs both the PendingPayment status and a known _pendingPaymentId. A
        // pending dog whose payment ID is null gets no alert, yet RenderTabs still disables its
        // other tabs.
        if (_dogEditModel.DogStatus == DogStatus.PendingPayment && _pendingPaymentId != null)
        {
            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "row mb-2");
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "col-md-12");
            builder.OpenComponent<HxAlert>(57);
            builder.AddComponentParameter(58, "Color", ThemeColor.Warning);
            builder.AddAttribute(59, "ChildContent", new RenderFragment(alert =>
            {
                alert.OpenElement(60, "div");
                alert.AddAttribute(61, "class", "d-flex w-100 justify-content-between");
                alert.AddMarkupContent(62, "<span>Payment has not been completed for this dog's registration. Click the Pay Now button to complete the registration.</span>\n");
                alert.OpenComponent<HxButton>(63);
                alert.AddComponentParameter(64, "Size", ButtonSize.Small);
                alert.AddComponentParameter(65, "Color", ThemeColor.Warning);
                alert.AddComponentParameter(66, "Text", "Pay Now");
                // The button calls NavigateToCheckout. The alert's child content is built inline,
                // so its numbers continue in the same range as the rest of the tab.
                alert.AddComponentParameter(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToCheckout));
                alert.CloseComponent();
                alert.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "row mb-2");
        builder.OpenElement(70, "div");
        builder.AddAttribute(71, "class", "col-md");
        builder.OpenElement(72, "span");
        builder.AddAttribute(73, "class", "text-muted");
        // The description is plain text with the call name concatenated in. AddContent encodes it,
        // so a call name that contains markup characters shows up literally.
        builder.AddContent(74, "Find information about this dog including full name, JALDEZO ID, and status. View owners' names, and view " + _dogEditModel.CallName + "'s lifetime jump statistics and current season data.");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(75, "\n");

        builder.OpenElement(76, "div");
        builder.AddAttribute(77, "class", "row mb-2 mt-3");
        builder.OpenElement(78, "div");
        builder.AddAttribute(79, "class", "col-md");
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "d-flex w-100 justify-content-between");
        builder.OpenElement(82, "span");
        builder.AddAttribute(83, "class", "fw-bold h5");
        // The heading row puts the call name on the left and the ID on the right, using the
        // justify-content-between flex layout, with a rule drawn under it.
        builder.AddContent(84, "About " + _dogEditModel.CallName);
        builder.CloseElement();
        builder.AddMarkupContent(85, "\n");
        builder.OpenElement(86, "span");
        builder.AddAttribute(87, "class", "fw-bold h5");
        builder.AddContent(88, $"JALDEZO ID# {_dogEditModel.JaldezoId}");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(89, "\n<hr class=\"mt-2\">");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(90, "\n");

        // EditForm binds to _dogEditModel and calls SaveDogDetails only after validation passes.
        // EditForm does not declare an id parameter, so the value falls through as an extra
        // attribute on the rendered form element and gives the form the id dog-edit-form.
        builder.OpenComponent<EditForm>(91);
        builder.AddComponentParameter(92, "Model", _dogEditModel);
        builder.AddComponentParameter(93, "id", "dog-edit-form");
        builder.AddComponentParameter(94, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveDogDetails));
        // The child content receives the EditContext but ignores it; RenderDetailsForm reads and
        // writes the model fields directly.
        builder.AddAttribute(95, "ChildContent", new RenderFragment<EditContext>(context => RenderDetailsForm));
        builder.CloseComponent();
        builder.AddMarkupContent(259, "\n");

        // Registrations render after the EditForm has closed, outside it, so the registration grid
        // and its buttons are not part of the form.
        RenderRegistrations(builder);
    }

    /// <summary>
    /// Renders the form body as two columns. The left column holds the read-only breed and status
    /// rows, the call name, registered name, date of birth and sex inputs, a disabled height field,
    /// a read-only class badge and the submit button. The right column holds the breed information
    /// card when one is available.
    /// </summary>
    private void RenderDetailsForm(RenderTreeBuilder builder)
    {
        // The validator links the model's data annotation attributes to the EditContext, so
        // OnValidSubmit fires only when they pass and the inputs can show their messages.
        builder.OpenComponent<DataAnnotationsValidator>(96);
        builder.CloseComponent();
        builder.AddMarkupContent(97, "\n");

        builder.OpenElement(98, "div");
        builder.AddAttribute(99, "class", "row");
        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", "col-md-6");

        builder.OpenElement(102, "div");
        builder.AddAttribute(103, "class", "row mb-2");
        // The fixed 38px row height matches the height of the input rows below, so the read-only
        // rows line up with the editable ones.
        builder.AddAttribute(104, "style", "height: 38px;");
        builder.AddMarkupContent(105, "<div class=\"col-md-4 align-self-center\"><span class=\"text-muted fw-bold\">BREED:</span></div>\n");
        builder.OpenElement(106, "div");
        builder.AddAttribute(107, "class", "col-md-8 align-self-center");
        builder.OpenElement(108, "span");
        builder.AddAttribute(109, "class", "h5 fw-bold text-primary");
        // The breed name comes from the first _breeds entry whose Value equals the model's
        // BreedId, and that entry's Name is read directly.
        builder.AddContent(110, _breeds.FirstOrDefault(b => b.Value == _dogEditModel.BreedId).Name);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(111, "\n");

        builder.OpenElement(112, "div");
        builder.AddAttribute(113, "class", "row mb-2");
        builder.AddAttribute(114, "style", "height: 38px;");
        builder.AddMarkupContent(115, "<div class=\"col-md-4 align-self-center\"><span class=\"text-muted fw-bold\">STATUS:</span></div>\n");
        builder.OpenElement(116, "div");
        builder.AddAttribute(117, "class", "col-md-8 align-self-center");
        builder.OpenElement(118, "span");
        builder.AddAttribute(119, "class", "text-uppercase");
        // Maps the status to a badge color. Inactive and Deceased share Secondary, and any status
        // not listed falls through to Info. For example, Suspended gives a Danger badge and
        // PendingPayment a Warning badge, which matches the payment alert above.
        ThemeColor statusColor = _dogEditModel.DogStatus switch
        {
            DogStatus.Active => ThemeColor.Success,
            DogStatus.Inactive => ThemeColor.Secondary,
            DogStatus.Deceased => ThemeColor.Secondary,
            DogStatus.Suspended => ThemeColor.Danger,
            DogStatus.PendingPayment => ThemeColor.Warning,
            _ => ThemeColor.Info
        };
        builder.OpenComponent<HxBadge>(120);
        builder.AddComponentParameter(121, "Color", statusColor);
        // The badge shows the status's display attribute text, and the surrounding text-uppercase
        // span displays it in capitals.
        builder.AddAttribute(122, "ChildContent", new RenderFragment(badge => badge.AddContent(123, _dogEditModel.DogStatus.GetDisplayAttribute())));
        builder.CloseComponent();
        // _isVeteran is set elsewhere in the class; here it only decides whether the extra VETERAN
        // badge and its tooltip appear next to the status.
        if (_isVeteran)
        {
            builder.OpenComponent<HxTooltip>(144);
            builder.AddComponentParameter(145, "Text", "A dog who is 8+ years old is classified as a veteran");
            builder.AddAttribute(146, "ChildContent", new RenderFragment(tooltip =>
            {
                tooltip.OpenComponent<HxBadge>(147);
                tooltip.AddComponentParameter(148, "Color", ThemeColor.Primary);
                tooltip.AddComponentParameter(149, "style", "margin-left: 6px;");
                tooltip.AddAttribute(150, "ChildContent", new RenderFragment(badge => badge.AddContent(151, "VETERAN")));
                tooltip.CloseComponent();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(152, "\n");

        // Each editable input gets Value, ValueChanged and ValueExpression together, the expanded
        // form of a two-way binding. The expression tells the input which field it edits in the
        // EditContext, for validation state and messages, so it must point at the same property
        // that the ValueChanged lambda writes.
        Expression<Func<string>> callNameExpression = () => _dogEditModel.CallName;
        builder.OpenElement(153, "div");
        builder.AddAttribute(154, "class", "row mb-2");
        builder.AddMarkupContent(155, "<div class=\"col-md-4 align-self-center\"><span class=\"text-muted fw-bold align-middle\">CALL NAME:</span></div>\n");
        builder.OpenElement(156, "div");
        builder.AddAttribute(157, "class", "col-md-8");
        builder.OpenComponent<HxInputText>(158);
        builder.AddComponentParameter(159, "Value", _dogEditModel.CallName);
        // The EventCallback targets this component, so after the new value is stored the page
        // re-renders, and labels that use the call name, such as the breadcrumb and the submit
        // button, update as well.
        builder.AddComponentParameter(160, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _dogEditModel.CallName = value));
        builder.AddComponentParameter(161, "ValueExpression", callNameExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(162, "\n");

        Expression<Func<string>> fullNameExpression = () => _dogEditModel.FullName;
        builder.OpenElement(163, "div");
        builder.AddAttribute(164, "class", "row mb-2");
        builder.AddMarkupContent(165, "<div class=\"col-md-4 align-self-center\"><span class=\"text-muted fw-bold align-middle\">REGISTERED NAME:</span></div>\n");
        builder.OpenElement(166, "div");
        builder.AddAttribute(167, "class", "col-md-8");
        builder.OpenComponent<HxInputText>(168);
        builder.AddComponentParameter(169, "Value", _dogEditModel.FullName);
        builder.AddComponentParameter(170, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _dogEditModel.FullName = value));
        builder.AddComponentParameter(171, "ValueExpression", fullNameExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(172, "\n");

        // The date picker is typed for DateOnly to match the model's Dob, so the Value,
        // ValueChanged and ValueExpression types must all stay DateOnly.
        Expression<Func<DateOnly>> dobExpression = () => _dogEditModel.Dob;
        builder.OpenElement(173, "div");
        builder.AddAttribute(174, "class", "row mb-2");
        builder.AddMarkupContent(175, "<div class=\"col-md-4 align-self-center\"><span class=\"text-muted fw-bold align-middle\">DATE OF BIRTH:</span></div>\n");
        builder.OpenElement(176, "div");
        builder.AddAttribute(177, "class", "col-md-8");
        builder.OpenComponent<TelerikDatePicker<DateOnly>>(178);
        builder.AddComponentParameter(179, "Value", _dogEditModel.Dob);
        builder.AddComponentParameter(180, "ValueChanged", EventCallback.Factory.Create<DateOnly>(this, value => _dogEditModel.Dob = value));
        builder.AddComponentParameter(181, "ValueExpression", dobExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(182, "\n");

        Expression<Func<string>> sexExpression = () => _dogEditModel.Sex;
        builder.OpenElement(183, "div");
        builder.AddAttribute(184, "class", "row mb-2");
        builder.AddMarkupContent(185, "<div class=\"col-md-4 align-self-center\"><span class=\"text-muted fw-bold align-middle\">SEX:</span></div>\n");
        builder.OpenElement(186, "div");
        builder.AddAttribute(187, "class", "col-md-8");
        // The select takes Sexes as its data, shows each item's Name and stores its Value string
        // in _dogEditModel.Sex. AutoSort is off, so the options keep the order Sexes gives them,
        // and validation messages use the regular inline mode.
        builder.OpenComponent<HxSelect<string, DropdownItem>>(188);
        builder.AddComponentParameter(189, "Data", Sexes);
        builder.AddComponentParameter(190, "TextSelector", new Func<DropdownItem, string>(p => p.Name));
        builder.AddComponentParameter(191, "ValueSelector", new Func<DropdownItem, string>(p => p.Value));
        builder.AddComponentParameter(192, "AutoSort", false);
        builder.AddComponentParameter(193, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(194, "Value", _dogEditModel.Sex);
        builder.AddComponentParameter(195, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _dogEditModel.Sex = value));
        builder.AddComponentParameter(196, "ValueExpression", sexExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(197, "\n");

        // Height binds to the page field _dogHeight, not to the model, and the input is disabled,
        // so the user cannot change it here. The tooltip around the input explains why the field
        // is locked.
        Expression<Func<decimal>> heightExpression = () => _dogHeight;
        builder.OpenElement(198, "div");
        builder.AddAttribute(199, "class", "row mb-2");
        builder.AddMarkupContent(200, "<div class=\"col-md-4 align-self-center\"><span class=\"text-muted fw-bold align-middle\">HEIGHT:</span></div>\n");
        builder.OpenElement(201, "div");
        builder.AddAttribute(202, "class", "col-md-8");
        builder.OpenComponent<HxTooltip>(203);
        builder.AddComponentParameter(204, "Text", "Only JALDEZO officials can edit a dog's height");
        builder.AddAttribute(205, "ChildContent", new RenderFragment(tooltip =>
        {
            tooltip.OpenComponent<HxInputNumber<decimal>>(206);
            tooltip.AddComponentParameter(207, "Enabled", false);
            tooltip.AddComponentParameter(208, "Value", _dogHeight);
            tooltip.AddComponentParameter(209, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _dogHeight = value));
            tooltip.AddComponentParameter(210, "ValueExpression", heightExpression);
            tooltip.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(211, "\n");

        builder.OpenElement(212, "div");
        builder.AddAttribute(213, "class", "row mb-2");
        builder.AddAttribute(214, "style", "height: 38px;");
        builder.AddMarkupContent(215, "<div class=\"col-md-4 align-self-center\"><span class=\"text-muted fw-bold align-middle\">CLASS:</span></div>\n");
        builder.OpenElement(216, "div");
        builder.AddAttribute(217, "class", "col-md-8 align-self-center");
        builder.OpenElement(218, "span");
        builder.AddAttribute(219, "class", "text-uppercase");
        builder.OpenComponent<HxBadge>(220);
        builder.AddComponentParameter(221, "Color", ThemeColor.Primary);
        // The class is shown as a badge only; nothing on this page edits it.
        builder.AddAttribute(222, "ChildContent", new RenderFragment(badge => badge.AddContent(223, _dogEditModel.Class)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(224, "\n");

        builder.OpenElement(225, "div");
        builder.AddAttribute(226, "class", "row mb-2");
        builder.AddMarkupContent(227, "<div class=\"col-md-6\"></div>\n");
        builder.OpenElement(228, "div");
        builder.AddAttribute(229, "class", "col-md-6 text-end");
        // HxSubmit renders a submit button inside the EditForm. Clicking it runs validation and
        // then SaveDogDetails. Its label includes the current call name.
        builder.OpenComponent<HxSubmit>(230);
        builder.AddComponentParameter(231, "Text", "Save " + _dogEditModel.CallName + "'s Details");
        builder.AddComponentParameter(232, "Color", ThemeColor.Primary);
        builder.AddComponentParameter(233, "Icon", BootstrapIcon.Floppy);
        builder.AddComponentParameter(234, "Size", ButtonSize.Small);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(235, "\n");

        builder.OpenElement(236, "div");
        builder.AddAttribute(237, "class", "col-md-6");
        // The breed card appears only when a breed model with a description is loaded. The
        // null-conditional also covers the case where _breedEditModel itself is null, in which
        // case the right column stays an empty div.
        if (_breedEditModel?.AkcDescription != null)
        {
            builder.OpenComponent<HxCard>(238);
            builder.AddComponentParameter(239, "CssClass", "bg-primary text-white");
            builder.AddAttribute(240, "HeaderTemplate", new RenderFragment(header =>
            {
                header.AddMarkupContent(241, "\nBreed Details ");
                header.AddMarkupContent(242, "<span class=\"small\">from AKC.org</span>");
            }));
            builder.AddAttribute(243, "BodyTemplate", new RenderFragment(RenderBreedDetails));
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(258, "\n\n<hr>");
    }

    /// <summary>
    /// Fills the breed card body. It reads AkcDescription without a null check, because the card
    /// that calls it is shown only when that description is present.
    /// </summary>
    private void RenderBreedDetails(RenderTreeBuilder builder)
    {
        builder.OpenElement(244, "div");
        builder.OpenElement(245, "p");
        builder.AddAttribute(246, "class", "small");
        builder.AddContent(247, _breedEditModel.AkcDescription);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(248, "\n");
        builder.OpenElement(249, "div");
        builder.AddAttribute(250, "class", "text-end");
        // The link is added only when a URL exists. It opens in a new tab and adds a fixed query
        // string to the stored URL, so a stored URL that already has a query string would gain a
        // second question mark.
        if (_breedEditModel?.AkcUrl != null)
        {
            builder.OpenElement(251, "a");
            builder.AddAttribute(252, "href", _breedEditModel.AkcUrl + "?ref=divingclub.example");
            builder.AddAttribute(253, "role", "button");
            builder.AddAttribute(254, "aria-disabled", "true");
            builder.AddAttribute(255, "target", "_blank");
            builder.AddAttribute(256, "class", "btn btn-sm btn-success");
            builder.AddContent(257, "More Details...");
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Draws the Registrations heading with its Add Registration button, followed by the
    /// registrations grid. Sorting, paging, grouping, selection and filtering are all off, so every
    /// row the OnRead handler returns is listed in the order it gives them.
    /// </summary>
    private void RenderRegistrations(RenderTreeBuilder builder)
    {
        builder.OpenElement(260, "div");
        builder.AddAttribute(261, "class", "row");
        builder.OpenElement(262, "div");
        builder.AddAttribute(263, "class", "col-md-12");
        builder.OpenElement(264, "div");
        builder.AddAttribute(265, "class", "row mb-2");
        builder.OpenElement(266, "div");
        builder.AddAttribute(267, "class", "col-md-12");
        builder.OpenElement(268, "div");
        builder.AddAttribute(269, "class", "d-flex w-100 justify-content-between");
        builder.AddMarkupContent(270, "<span class=\"fw-bold h5\">Registrations</span>\n");
        builder.OpenComponent<HxButton>(271);
        builder.AddComponentParameter(272, "Size", ButtonSize.Small);
        builder.AddComponentParameter(273, "Color", ThemeColor.Primary);
        // Passing null to AddEditRegistration means a new registration; the grid's Type and
        // Actions cells pass the row's Id instead.
        builder.AddComponentParameter(274, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEditRegistration(null)));
        builder.AddComponentParameter(275, "Icon", BootstrapIcon.PlusCircle);
        builder.AddComponentParameter(276, "Text", "Add Registration");
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(277, "\n");

        builder.OpenComponent<TelerikGrid<DogRegistrationGridModel>>(278);
        builder.AddComponentParameter(279, "Sortable", false);
        builder.AddComponentParameter(280, "Pageable", false);
        builder.AddComponentParameter(281, "Groupable", false);
        builder.AddComponentParameter(282, "Class", "reg-grid grid-no-scroll");
        // The grid asks ReadRegistrationItems for its rows through OnRead, rather than taking a
        // Data list. Whatever that handler supplies is what the grid shows.
        builder.AddComponentParameter(283, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadRegistrationItems));
        builder.AddComponentParameter(284, "OnRowRender", new Action<GridRowRenderEventArgs>(SetRowHoverClass));
        builder.AddComponentParameter(285, "SelectionMode", GridSelectionMode.None);
        builder.AddComponentParameter(286, "FilterMode", GridFilterMode.None);
        builder.AddAttribute(287, "GridColumns", new RenderFragment(RenderRegistrationColumns));
        // The empty-grid message names the dog and points the user to the Add Registration button.
        builder.AddAttribute(345, "NoDataTemplate", new RenderFragment(noData =>
        {
            noData.OpenElement(346, "p");
            noData.AddAttribute(347, "class", "mt-1 mb-1");
            noData.OpenElement(348, "strong");
            noData.AddAttribute(349, "style", "color: var(--kendo-color-primary);");
            noData.AddContent(350, _dogEditModel.CallName + " doesn't have any registrations yet. Click Add Registration to begin.");
            noData.CloseElement();
            noData.CloseElement();
        }));
        // The captured reference keeps the grid instance in _registrationGrid so other methods in
        // the class can reach it.
        builder.AddComponentReferenceCapture(351, value => _registrationGrid = (TelerikGrid<DogRegistrationGridModel>)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Shared column builder for the Telerik grids. It uses the base sequence for the column and
    /// base plus one to five for Field, Title, Width, Filterable and Template. Callers pick bases
    /// that leave room for the offsets they use: the Number column at 299 uses 300 to 302, and the
    /// next column starts at 304. Filterable and Template are sent only when supplied, so otherwise
    /// the grid's defaults apply.
    /// </summary>
    private static void RenderGridColumn(RenderTreeBuilder builder, int sequence, string field, string title, string width, bool? filterable = null, RenderFragment<object> template = null)
    {
        builder.OpenComponent<GridColumn>(sequence);
        builder.AddComponentParameter(sequence + 1, "Field", field);
        builder.AddComponentParameter(sequence + 2, "Title", title);
        builder.AddComponentParameter(sequence + 3, "Width", width);
        if (filterable.HasValue)
        {
            builder.AddComponentParameter(sequence + 4, "Filterable", filterable.Value);
        }
        if (template != null)
        {
            builder.AddAttribute(sequence + 5, "Template", template);
        }
        builder.CloseComponent();
    }

    private void RenderRegistrationColumns(RenderTreeBuilder builder)
    {
        // The Type cell is a clickable div that opens the edit flow for its row by passing
        // model.Id. The pattern check renders nothing for a row of any other type.
        RenderGridColumn(builder, 288, "RegistrationType", "Type", "130px", template: context => cell =>
        {
            if (context is DogRegistrationGridModel model)
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "custom-ellipsis hover-link");
                cell.AddAttribute(2, "style", "cursor: pointer;");
                cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEditRegistration(model.Id)));
                cell.AddContent(4, model.RegistrationType);
                cell.CloseElement();
            }
        });

        // Plain bound column: no template, so the grid shows the RegistrationNumber field as text.
        RenderGridColumn(builder, 299, "RegistrationNumber", "Number", "130px");

        // Description gets the widest column, and the custom-ellipsis class is applied so long
        // descriptions are cut off within that width.
        RenderGridColumn(builder, 304, "RegistrationDescription", "Description", "500px", template: context => cell =>
        {
            if (context is DogRegistrationGridModel registration)
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "custom-ellipsis");
                cell.AddContent(2, registration.RegistrationDescription);
                cell.CloseElement();
            }
        });

        RenderGridColumn(builder, 313, "IsActive", "Active", "120px", template: context => cell =>
        {
            // This template casts the row directly rather than pattern-checking it, then shows a
            // full-width pill badge: green Active when IsActive is true, red Inactive otherwise.
            bool isActive = ((DogRegistrationGridModel)context).IsActive;
            cell.OpenComponent<HxBadge>(0);
            cell.AddComponentParameter(1, "Type", BadgeType.RoundedPill);
            cell.AddComponentParameter(2, "CssClass", "w-100");
            cell.AddComponentParameter(3, "Color", isActive ? ThemeColor.Success : ThemeColor.Danger);
            cell.AddAttribute(4, "ChildContent", new RenderFragment(badge => badge.AddContent(5, isActive ? "Active" : "Inactive")));
            cell.CloseComponent();
        });

        // Built inline instead of through RenderGridColumn because it needs Locked, which the
        // helper does not take. It has no Field, so the column holds only the edit icon.
        builder.OpenComponent<GridColumn>(331);
        builder.AddComponentParameter(332, "Title", "Actions");
        builder.AddComponentParameter(333, "Width", "75px");
        builder.AddComponentParameter(334, "Locked", true);
        builder.AddAttribute(335, "Template", new RenderFragment<object>(context => cell =>
        {
            if (context is DogRegistrationGridModel model)
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "hover-target");
                cell.OpenComponent<HxTooltip>(2);
                cell.AddComponentParameter(3, "Text", "Edit");
                cell.AddAttribute(4, "ChildContent", new RenderFragment(tooltip =>
                {
                    tooltip.OpenComponent<HxIcon>(5);
                    tooltip.AddComponentParameter(6, "Icon", BootstrapIcon.PencilFill);
                    tooltip.AddComponentParameter(7, "style", "cursor: pointer; margin-left: 10px;");
                    // The edit icon calls AddEditRegistration with the row's Id, the same action
                    // as clicking the Type cell.
                    tooltip.AddComponentParameter(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEditRegistration(model.Id)));
                    tooltip.CloseComponent();
                }));
                cell.CloseComponent();
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Photos tab: an upload progress overlay, an Add Photo button, then either a drag-and-drop
    /// gallery of _dogImages or an empty-state card, and last a hidden upload control that does the
    /// actual transfer.
    /// </summary>
    private void RenderPhotosTab(RenderTreeBuilder builder)
    {
        // The loader shows while _isUploading is true and uses a custom template with a progress
        // bar. The bar reads _fileUploadProgressValue against a maximum of 100, so that field is
        // treated as a percentage: a value of 40 fills 40 percent of the bar.
        builder.OpenComponent<TelerikLoaderContainer>(363);
        builder.AddComponentParameter(364, "Visible", _isUploading);
        builder.AddAttribute(365, "Template", new RenderFragment(progress =>
        {
            progress.OpenElement(366, "div");
            progress.AddAttribute(367, "class", "dog-upload-progress");
            progress.AddMarkupContent(368, "<span>Uploading image...</span>\n");
            progress.OpenComponent<TelerikProgressBar>(369);
            progress.AddComponentParameter(370, "Value", (double)_fileUploadProgressValue);
            progress.AddComponentParameter(371, "Max", 100d);
            progress.AddComponentParameter(372, "AriaLabel", "Upload Progress");
            progress.CloseComponent();
            progress.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(373, "\n");

        builder.OpenElement(374, "div");
        builder.AddAttribute(375, "class", "row");
        builder.OpenElement(376, "div");
        builder.AddAttribute(377, "class", "col-md-12");
        builder.OpenElement(378, "div");
        builder.AddAttribute(379, "class", "text-end");
        builder.OpenComponent<HxButton>(380);
        builder.AddComponentParameter(381, "Color", ThemeColor.Primary);
        builder.AddComponentParameter(382, "Size", ButtonSize.Small);
        builder.AddComponentParameter(383, "Icon", BootstrapIcon.Paperclip);
        builder.AddComponentParameter(384, "Text", "Add Photo");
        // Add Photo calls OpenFileUpload; the upload control itself is further down, with its
        // instance captured in UploadRef.
        builder.AddComponentParameter(385, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenFileUpload));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(386, "\n");

        builder.OpenElement(387, "div");
        builder.AddAttribute(388, "class", "row");
        builder.OpenElement(389, "div");
        builder.AddAttribute(390, "class", "col-md-12");
        // _dogImages?.Count > 0 is false both for a null list and for an empty one, so either case
        // falls to the empty-state card.
        if (_dogImages?.Count > 0)
        {
            builder.OpenElement(391, "div");
            builder.AddAttribute(392, "class", "w-100 box");
            builder.OpenElement(393, "div");
            builder.AddAttribute(394, "class", "plk-flex");
            // Dropzone renders one DogImageCard per image and lets the user drag cards to reorder
            // them. After a drop, HandleImageDrop receives the whole _dogImages list rather than
            // the dropped item, so the handler works with the list's order after the drop.
            builder.OpenComponent<Dropzone<DogImageEditModel>>(395);
            builder.AddComponentParameter(396, "Items", _dogImages);
            builder.AddComponentParameter(397, "InstantReplace", true);
            builder.AddComponentParameter(398, "OnItemDrop", EventCallback.Factory.Create<DogImageEditModel>(this, () => HandleImageDrop(_dogImages)));
            builder.AddComponentParameter(399, "Class", "h-100 flex-container");
            builder.AddAttribute(400, "ChildContent", new RenderFragment<DogImageEditModel>(image => card =>
            {
                card.OpenComponent<DogImageCard>(401);
                card.AddComponentParameter(402, "DogImage", image);
                // Each card reports back to the page: setting the primary image passes the image
                // model to TogglePrimaryImage, and deleting passes a string to DeleteImage.
                card.AddComponentParameter(403, "OnSetPrimary", EventCallback.Factory.Create<DogImageEditModel>(this, TogglePrimaryImage));
                card.AddComponentParameter(404, "OnDelete", EventCallback.Factory.Create<string>(this, DeleteImage));
                card.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<HxCard>(405);
            builder.AddComponentParameter(406, "CssClass", "mt-2");
            builder.AddAttribute(407, "BodyTemplate", new RenderFragment(body =>
            {
                body.OpenElement(408, "div");
                body.AddAttribute(409, "class", "w-100 text-center");
                body.AddContent(410, "You have not added any photos for " + _dogEditModel.CallName + " yet. Click the Add Photo button to add the first photo.");
                body.CloseElement();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(411, "\n");

        builder.OpenElement(412, "div");
        builder.AddAttribute(413, "class", "row");
        builder.OpenElement(414, "div");
        builder.AddAttribute(415, "class", "col-md-12");
        builder.OpenElement(416, "div");
        // visibility: hidden keeps the upload control rendered but invisible, so the component and
        // UploadRef exist while the user only sees the Add Photo button. Files are posted to
        // SaveUrl in the form field named file, one file per selection.
        builder.AddAttribute(417, "style", "visibility: hidden;");
        builder.OpenComponent<TelerikUpload>(418);
        builder.AddComponentParameter(419, "SaveUrl", "/api/file/UploadPublicFile");
        builder.AddComponentParameter(420, "SaveField", "file");
        builder.AddComponentParameter(421, "RemoveField", "fileToRemove");
        // The list holds only all-lower and all-upper spellings of each extension, and the size
        // limit is given in bytes through MaxFileSize.
        builder.AddComponentParameter(422, "AllowedExtensions", new List<string> { ".jpg", ".JPG", ".png", ".PNG", ".jpeg", ".JPEG", ".heic", ".HEIC", ".heif", ".HEIF" });
        builder.AddComponentParameter(423, "MaxFileSize", (long?)20480000L);
        builder.AddComponentParameter(424, "Multiple", false);
        // Upload events: UploadOnUpload runs before a file is sent, UploadOnProgress while it is
        // sent, and then UploadOnSuccess or UploadOnError when it ends.
        builder.AddComponentParameter(425, "OnSuccess", EventCallback.Factory.Create<UploadSuccessEventArgs>(this, UploadOnSuccess));
        builder.AddComponentParameter(426, "OnProgress", EventCallback.Factory.Create<UploadProgressEventArgs>(this, UploadOnProgress));
        builder.AddComponentParameter(427, "OnUpload", EventCallback.Factory.Create<UploadEventArgs>(this, UploadOnUpload));
        builder.AddComponentParameter(428, "OnError", EventCallback.Factory.Create<UploadErrorEventArgs>(this, UploadOnError));
        builder.AddComponentReferenceCapture(429, value => UploadRef = (TelerikUpload)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// While DogTitles is null, only a centered loader shows and the method returns. Visible is
    /// always true in that branch because it repeats the same null test. Once DogTitles is set, the
    /// tab draws one card per entry in TitleData.
    /// </summary>
    private void RenderTitlesTab(RenderTreeBuilder builder)
    {
        if (DogTitles == null)
        {
            builder.OpenElement(441, "div");
            builder.AddAttribute(442, "class", "d-flex justify-content-center");
            builder.OpenComponent<TelerikLoaderContainer>(443);
            builder.AddComponentParameter(444, "Visible", DogTitles == null);
            builder.AddComponentParameter(445, "Text", "Please wait...");
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        // An empty TitleData adds a No Titles Yet card. The loop below then adds nothing, so that
        // card is the whole tab.
        if (!TitleData.Any())
        {
            builder.OpenComponent<HxCard>(446);
            builder.AddAttribute(447, "BodyTemplate", new RenderFragment(body => body.AddMarkupContent(448, "<div class=\"w-100 text-center\">No Titles Yet</div>")));
            builder.CloseComponent();
        }

        // Each card's header shows the splash type's display text, and the body is handed to
        // RenderTitleDivisions. The sequence numbers repeat on every pass through the loop, so the
        // diff matches cards by their position.
        foreach (TitleProgressViewModel splashType in TitleData)
        {
            builder.OpenComponent<HxCard>(449);
            builder.AddAttribute(450, "HeaderTemplate", new RenderFragment(header =>
            {
                header.OpenElement(451, "div");
                header.AddAttribute(452, "style", "font-size:1.4em");
                header.AddContent(453, splashType.SplashType.GetDisplayAttribute());
                header.CloseElement();
            }));
            builder.AddAttribute(454, "BodyTemplate", new RenderFragment(body => RenderTitleDivisions(body, splashType)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Stacks one block per division in the splash type: a heading row with the division name and
    /// its measurement range, then an HxGrid of that division's titles.
    /// </summary>
    private void RenderTitleDivisions(RenderTreeBuilder builder, TitleProgressViewModel splashType)
    {
        builder.OpenElement(455, "div");
        builder.AddAttribute(456, "class", "d-flex flex-column gap-5");
        foreach (TitleProgressDivisionModel division in splashType.Divisions)
        {
            builder.OpenElement(457, "div");
            builder.OpenElement(458, "div");
            builder.AddAttribute(459, "class", "d-flex flex-row justify-content-between");
            builder.OpenElement(460, "h4");
            builder.AddContent(461, division.Division);
            builder.CloseElement();
            // HydroDash ranges show as plain numbers, the start with one decimal and the end with
            // three: 4.5 and 5.25 appear as 4.5 - 5.250. A null bound shows nothing on its side of
            // the dash. Other splash types pass both bounds to ToFeetInches(false).
            if (splashType.SplashType == SplashType.HydroDash)
            {
                builder.OpenElement(462, "h4");
                builder.AddContent(463, division.StartMeasurement?.ToString("0.0"));
                builder.AddContent(464, " - ");
                builder.AddContent(465, division.EndMeasurement?.ToString("0.000"));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(466, "h4");
                builder.AddContent(467, division.StartMeasurement.ToFeetInches(false));
                builder.AddContent(468, " - ");
                builder.AddContent(469, division.EndMeasurement.ToFeetInches(false));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(470, "\n");

            builder.OpenComponent<HxGrid<DogTitleTableItemModel>>(471);
            // The data provider ignores the grid's request and returns GetTitleGridData for this
            // division's titles. The lambda captures the foreach variable, which C# creates anew
            // for each pass, so each grid keeps its own division. The large PageSize keeps a
            // division's titles on one page.
            builder.AddComponentParameter(472, "DataProvider", new GridDataProviderDelegate<DogTitleTableItemModel>(request => GetTitleGridData(division.Titles)));
            builder.AddComponentParameter(473, "PageSize", 10000);
            builder.AddComponentParameter(474, "Responsive", true);
            builder.AddComponentParameter(475, "Striped", true);
            builder.AddComponentParameter(476, "SelectionEnabled", false);
            builder.AddAttribute(477, "Columns", new RenderFragment(RenderTitleColumns));
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// HxGrid version of RenderGridColumn. It uses the base sequence plus one to five for header
    /// class, item class, header text, text selector and item template. Callers pass either a text
    /// selector or a template; the one left out is not set, so the column uses its default for it.
    /// </summary>
    private static void RenderTitleColumn(RenderTreeBuilder builder, int sequence, string headerCssClass, string itemCssClass, string headerText, Func<DogTitleTableItemModel, string> itemTextSelector = null, RenderFragment<DogTitleTableItemModel> itemTemplate = null)
    {
        builder.OpenComponent<HxGridColumn<DogTitleTableItemModel>>(sequence);
        builder.AddComponentParameter(sequence + 1, "HeaderCssClass", headerCssClass);
        builder.AddComponentParameter(sequence + 2, "ItemCssClass", itemCssClass);
        builder.AddComponentParameter(sequence + 3, "HeaderText", headerText);
        if (itemTextSelector != null)
        {
            builder.AddComponentParameter(sequence + 4, "ItemTextSelector", itemTextSelector);
        }
        if (itemTemplate != null)
        {
            builder.AddComponentParameter(sequence + 5, "ItemTemplate", itemTemplate);
        }
        builder.CloseComponent();
    }

    private void RenderTitleColumns(RenderTreeBuilder builder)
    {
        // Column bases step by six so every offset fits, then by ten for the last two template
        // columns.
        RenderTitleColumn(builder, 478, "fw-bold text-muted", "title-col", "Title", s => s.Title?.ToString());
        RenderTitleColumn(builder, 484, "fw-bold text-muted", "title-name-col", "Name", s => s.Name?.ToString());
        RenderTitleColumn(builder, 490, "fw-bold text-muted text-end", "title-leg-col", "Required Legs", s => s.RequiredLegs.ToString());
        RenderTitleColumn(builder, 496, "fw-bold text-muted text-end", "title-leg-col", "Current Legs", s => s.CurrentLegs.ToString());
        // Remaining never goes below zero: 5 required and 2 current gives 3, while 3 required and
        // 4 current gives 0 instead of -1.
        RenderTitleColumn(builder, 502, "fw-bold text-muted text-end", "title-leg-col", "Remaining", s => Math.Max(0, s.RequiredLegs - s.CurrentLegs).ToString());
        // Dates use an unpadded month, a two-digit day and a four-digit year; a missing date
        // leaves the cell empty.
        RenderTitleColumn(builder, 508, "fw-bold text-muted", "title-date-col", "Earned", s => s.DateEarned?.ToString("M/dd/yyyy"));
        RenderTitleColumn(builder, 514, "fw-bold text-muted", "title-date-col", "Awarded", s => s.DateAwarded?.ToString("M/dd/yyyy"));
        // A green check appears only once DateAwarded is set; earned but not yet awarded titles
        // leave this cell blank.
        RenderTitleColumn(builder, 520, "fw-bold text-muted", "title-status-col", "Status", itemTemplate: title => cell =>
        {
            if (title.DateAwarded.HasValue)
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "d-flex justify-content-center text-success");
                cell.OpenComponent<HxIcon>(2);
                cell.AddComponentParameter(3, "Icon", BootstrapIcon.CheckCircleFill);
                cell.CloseComponent();
                cell.CloseElement();
            }
        });
        // The print icon also depends on DateAwarded; clicking it calls PrintTitleAsync with the
        // title's Id.
        RenderTitleColumn(builder, 530, "fw-bold text-muted", "title-status-col", "Action", itemTemplate: title => cell =>
        {
            if (title.DateAwarded.HasValue)
            {
                cell.OpenComponent<HxTooltip>(0);
                cell.AddComponentParameter(1, "Text", "Print");
                cell.AddAttribute(2, "ChildContent", new RenderFragment(tooltip =>
                {
                    tooltip.OpenComponent<HxIcon>(3);
                    tooltip.AddComponentParameter(4, "Icon", BootstrapIcon.PrinterFill);
                    tooltip.AddComponentParameter(5, "style", "cursor: pointer; margin-left: 10px;");
                    tooltip.AddComponentParameter(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => PrintTitleAsync(title.Id)));
                    tooltip.CloseComponent();
                }));
                cell.CloseComponent();
            }
        });
    }

    /// <summary>
    /// Two cards in one full-width column: regional qualifiers above national invites, each card
    /// body built by its own grid method.
    /// </summary>
    private void RenderInvitesTab(RenderTreeBuilder builder)
    {
        builder.OpenElement(699, "div");
        builder.AddAttribute(700, "class", "row");
        builder.OpenElement(701, "div");
        builder.AddAttribute(702, "class", "col-md-12");

        builder.OpenComponent<HxCard>(703);
        builder.AddAttribute(704, "HeaderTemplate", new RenderFragment(header => header.AddMarkupContent(705, "<div class=\"d-flex w-100\"><h5 class=\"mb-0\">Regional Qualifers</h5></div>")));
        builder.AddAttribute(706, "BodyTemplate", new RenderFragment(RenderQualifierGrid));
        builder.CloseComponent();
        builder.AddMarkupContent(793, "\n");

        builder.OpenComponent<HxCard>(794);
        builder.AddAttribute(795, "HeaderTemplate", new RenderFragment(header => header.AddMarkupContent(796, "<div class=\"d-flex\"><h5 class=\"mb-0\">National Invites</h5></div>")));
        builder.AddAttribute(797, "BodyTemplate", new RenderFragment(RenderInviteGrid));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Centered icon cell used by the Type column of both the qualifier and the invite grids. The
    /// title attribute carries the splash type's display text, so hovering over the icon shows the
    /// type's name.
    /// </summary>
    private static void RenderSplashTypeIcon(RenderTreeBuilder builder, IconBase icon, SplashType splashType)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-center align-items-center qualified-height qualified-event");
        builder.OpenComponent<HxIcon>(2);
        builder.AddComponentParameter(3, "CssClass", "qualified-badge");
        builder.AddComponentParameter(4, "Icon", icon);
        builder.AddComponentParameter(5, "title", splashType.GetDisplayAttribute());
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the reason text from up to three spans: the reason's display text, then a space and
    /// the division name, then the event name in parentheses after "at". It takes Enum so both grid
    /// models' reason types fit. Null or empty division and event names are skipped, so reason R
    /// with division D and no event gives "R D".
    /// </summary>
    private static void RenderReason(RenderTreeBuilder builder, Enum reason, string divisionName, string eventName)
    {
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "span");
        builder.AddContent(2, reason.GetDisplayAttribute());
        builder.CloseElement();
        if (!string.IsNullOrEmpty(divisionName))
        {
            builder.OpenElement(3, "span");
            builder.AddContent(4, " " + divisionName);
            builder.CloseElement();
        }
        if (!string.IsNullOrEmpty(eventName))
        {
            builder.OpenElement(5, "span");
            builder.AddContent(6, " (at " + eventName + ")");
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Shows progress as count over requirement; a count of 2 with 5 required gives "2/5 splashes".
    /// </summary>
    private static void RenderSplashCount(RenderTreeBuilder builder, int splashCount, int splashesRequired)
    {
        builder.OpenElement(0, "div");
        builder.AddContent(1, $"{splashCount}/{splashesRequired} splashes");
        builder.CloseElement();
    }

    /// <summary>
    /// Once the count reaches the requirement, the cell reads Conditions met and the method
    /// returns; a count above the requirement counts as met too. Otherwise the cell shows the
    /// shortfall: 3 of 5 gives "2 jumps needed".
    /// </summary>
    private static void RenderSplashStatus(RenderTreeBuilder builder, int splashCount, int splashesRequired)
    {
        if (splashCount >= splashesRequired)
        {
            builder.AddMarkupContent(0, "<div>Conditions met</div>");
            return;
        }
        builder.OpenElement(1, "div");
        builder.AddContent(2, splashesRequired - splashCount);
        builder.AddContent(3, " jumps needed");
        builder.CloseElement();
    }

    /// <summary>
    /// Loader plus a Telerik grid of QualifierGridModel rows with sorting, paging, grouping and
    /// filter menus, 25 rows per page. Rows come from ReadQualiferItems through OnRead.
    /// </summary>
    private void RenderQualifierGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLoaderContainer>(707);
        builder.AddComponentParameter(708, "Visible", _isLoading);
        builder.AddComponentParameter(709, "Text", "Please wait...");
        builder.CloseComponent();
        builder.AddMarkupContent(710, "\n");

        builder.OpenComponent<TelerikGrid<QualifierGridModel>>(711);
        builder.AddComponentParameter(712, "Sortable", true);
        builder.AddComponentParameter(713, "Pageable", true);
        builder.AddComponentParameter(714, "Groupable", true);
        builder.AddComponentParameter(715, "PageSize", 25);
        builder.AddComponentParameter(716, "Class", "NoHeight");
        builder.AddComponentParameter(717, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadQualiferItems));
        builder.AddComponentParameter(718, "OnRowRender", new Action<GridRowRenderEventArgs>(SetRowHoverClass));
        builder.AddComponentParameter(719, "SelectionMode", GridSelectionMode.None);
        builder.AddComponentParameter(720, "FilterMode", GridFilterMode.FilterMenu);
        // Page is bound both ways to CurrentPage, which the invite grid also binds, so changing
        // the page in one grid sets the value that both grids receive on the next render.
        builder.AddComponentParameter(721, "Page", CurrentPage);
        builder.AddComponentParameter(722, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
        builder.AddAttribute(723, "GridColumns", new RenderFragment(columns =>
        {
            // Passing false for filterable turns off the filter menu for this column even though
            // the grid's FilterMode enables menus; the splash count and status columns do the
            // same.
            RenderGridColumn(columns, 724, "SplashType", "Type", "70px", false, context => cell =>
            {
                if (context is QualifierGridModel qualifier)
                {
                    // Each listed splash type picks its regional-qualifier icon; any other value
                    // takes the default arm.
                    IconBase icon = qualifier.SplashType switch
                    {
                        SplashType.DistanceJump => CustomPngIcon.QualifiedRegionalsDistanceJump,
                        SplashType.AirRetrieve => CustomPngIcon.QualifiedRegionalsAirRetrieve,
                        SplashType.HydroDash => CustomPngIcon.QualifiedRegionalsHydroDash,
                        _ => CustomPngIcon.NationsInviteDistanceJump
                    };
                    RenderSplashTypeIcon(cell, icon, qualifier.SplashType);
                }
            });
            RenderGridColumn(columns, 737, "Season", "Season", "80px");
            RenderGridColumn(columns, 742, "Class", "Class", "90px");
            // DateEarned is nullable, so a missing date leaves the span empty; ToShortDateString
            // formats with the current culture.
            RenderGridColumn(columns, 747, "DateEarned", "Date Earned", "150px", template: context => cell =>
            {
                if (context is QualifierGridModel qualifier)
                {
                    cell.OpenElement(0, "span");
                    cell.AddContent(1, qualifier.DateEarned?.ToShortDateString());
                    cell.CloseElement();
                }
            });
            RenderGridColumn(columns, 755, "Reason", "Reason", "400px", template: context => cell =>
            {
                if (context is QualifierGridModel qualifier)
                {
                    RenderReason(cell, qualifier.Reason, qualifier.DivisionName, qualifier.EventName);
                }
            });
            RenderGridColumn(columns, 768, "SplashesRequired", "Splashes Required", "130px", false, context => cell =>
            {
                if (context is QualifierGridModel qualifier)
                {
                    RenderSplashCount(cell, qualifier.SplashCount, qualifier.SplashesRequired);
                }
            });
            RenderGridColumn(columns, 777, "Class", "Status", "130px", false, context => cell =>
            {
                if (context is QualifierGridModel qualifier)
                {
                    RenderSplashStatus(cell, qualifier.SplashCount, qualifier.SplashesRequired);
                }
            });
        }));
        builder.AddAttribute(787, "NoDataTemplate", new RenderFragment(noData =>
        {
            noData.OpenElement(788, "div");
            noData.AddAttribute(789, "class", "text-center");
            noData.OpenElement(790, "span");
            noData.AddContent(791, _dogEditModel.CallName + " has not earned any regionals qualifiers");
            noData.CloseElement();
            noData.CloseElement();
        }));
        // The captured reference keeps the grid instance in _qualifierGrid for other methods in
        // the class.
        builder.AddComponentReferenceCapture(792, value => _qualifierGrid = (TelerikGrid<QualifierGridModel>)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Same layout as RenderQualifierGrid but for DogInvitesGridModel rows. It differs in its
    /// OnRead handler, its icon set, its empty-state text and the captured _invitesGrid reference.
    /// Both grids call the same static cell helpers, so a change to a helper affects both.
    /// </summary>
    private void RenderInviteGrid(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLoaderContainer>(798);
        builder.AddComponentParameter(799, "Visible", _isLoading);
        builder.AddComponentParameter(800, "Text", "Please wait...");
        builder.CloseComponent();
        builder.AddMarkupContent(801, "\n");

        builder.OpenComponent<TelerikGrid<DogInvitesGridModel>>(802);
        builder.AddComponentParameter(803, "Sortable", true);
        builder.AddComponentParameter(804, "Pageable", true);
        builder.AddComponentParameter(805, "Groupable", true);
        builder.AddComponentParameter(806, "PageSize", 25);
        builder.AddComponentParameter(807, "Class", "NoHeight");
        builder.AddComponentParameter(808, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadInviteItems));
        builder.AddComponentParameter(809, "OnRowRender", new Action<GridRowRenderEventArgs>(SetRowHoverClass));
        builder.AddComponentParameter(810, "SelectionMode", GridSelectionMode.None);
        builder.AddComponentParameter(811, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(812, "Page", CurrentPage);
        builder.AddComponentParameter(813, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
        builder.AddAttribute(814, "GridColumns", new RenderFragment(columns =>
        {
            RenderGridColumn(columns, 815, "SplashType", "Type", "70px", false, context => cell =>
            {
                if (context is DogInvitesGridModel invite)
                {
                    // Each listed splash type picks its national-invite icon, and any other value
                    // falls back to the distance jump invite icon.
                    IconBase icon = invite.SplashType switch
                    {
                        SplashType.DistanceJump => CustomPngIcon.NationsInviteDistanceJump,
                        SplashType.AirRetrieve => CustomPngIcon.NationsInviteAirRetrieve,
                        SplashType.HydroDash => CustomPngIcon.NationsInviteHydroDash,
                        _ => CustomPngIcon.NationsInviteDistanceJump
                    };
                    RenderSplashTypeIcon(cell, icon, invite.SplashType);
                }
            });
            RenderGridColumn(columns, 828, "Season", "Season", "80px");
            RenderGridColumn(columns, 833, "Class", "Class", "90px");
            RenderGridColumn(columns, 838, "DateEarned", "Date Earned", "150px", template: context => cell =>
            {
                if (context is DogInvitesGridModel invite)
                {
                    cell.OpenElement(0, "span");
                    cell.AddContent(1, invite.DateEarned?.ToShortDateString());
                    cell.CloseElement();
                }
            });
            RenderGridColumn(columns, 846, "Reason", "Reason", "400px", template: context => cell =>
            {
                if (context is DogInvitesGridModel invite)
                {
                    RenderReason(cell, invite.Reason, invite.DivisionName, invite.EventName);
                }
            });
            RenderGridColumn(columns, 859, "SplashesRequired", "Splashes Required", "130px", false, context => cell =>
            {
                if (context is DogInvitesGridModel invite)
                {
                    RenderSplashCount(cell, invite.SplashCount, invite.SplashesRequired);
                }
            });
            RenderGridColumn(columns, 868, "Class", "Status", "130px", false, context => cell =>
            {
                if (context is DogInvitesGridModel invite)
                {
                    RenderSplashStatus(cell, invite.SplashCount, invite.SplashesRequired);
                }
            });
        }));
        builder.AddAttribute(878, "NoDataTemplate", new RenderFragment(noData =>
        {
            noData.OpenElement(879, "div");
            noData.AddAttribute(880, "class", "text-center");
            noData.OpenElement(881, "span");
            noData.AddContent(882, _dogEditModel.CallName + " has not earned any national invitations");
            noData.CloseElement();
            noData.CloseElement();
        }));
        builder.AddComponentReferenceCapture(883, value => _invitesGrid = (TelerikGrid<DogInvitesGridModel>)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// A switch above the grid sets whether past events are included, and a paged Telerik grid
    /// below it lists the dog's event registrations from ReadDogEventRegistrationItems, 25 per
    /// page, with sorting, grouping, selection and filtering off.
    /// </summary>
    private void RenderEventsTab(RenderTreeBuilder builder)
    {
        Expression<Func<bool>> showPastEventsExpression = () => _eventRegistrationGridFilterModel.ShowPastEvents;

        builder.OpenElement(895, "div");
        builder.AddAttribute(896, "class", "row mb-2");
        builder.AddMarkupContent(897, "<div class=\"col-md-10\"></div>\n");
        builder.OpenElement(898, "div");
        builder.AddAttribute(899, "class", "col-md-2");
        builder.OpenElement(900, "div");
        builder.OpenComponent<HxSwitch>(901);
        builder.AddComponentParameter(902, "Value", _eventRegistrationGridFilterModel.ShowPastEvents);
        builder.AddComponentParameter(903, "ValueExpression", showPastEventsExpression);
        // ValueChanged goes to OnShowPastEventsChanged rather than a plain setter, so that handler
        // must store the new value; on the next render the switch shows whatever ShowPastEvents
        // then holds.
        builder.AddComponentParameter(904, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnShowPastEventsChanged));
        builder.AddComponentParameter(905, "Text", "Include Past Events");
        builder.AddComponentParameter(906, "TextCssClass", "small text-muted");
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(907, "\n");

        builder.OpenComponent<TelerikGrid<DogEventRegistrationViewModel>>(908);
        builder.AddComponentParameter(909, "Sortable", false);
        builder.AddComponentParameter(910, "Pageable", true);
        builder.AddComponentParameter(911, "Groupable", false);
        builder.AddComponentParameter(912, "PageSize", 25);
        // The grid's height is tied to the viewport minus a fixed offset, so on tall screens more
        // rows fit before the grid scrolls.
        builder.AddComponentParameter(913, "Height", "calc(100vh - 180px)");
        builder.AddComponentParameter(914, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadDogEventRegistrationItems));
        builder.AddComponentParameter(915, "OnRowRender", new Action<GridRowRenderEventArgs>(SetRowHoverClass));
        builder.AddComponentParameter(916, "SelectionMode", GridSelectionMode.None);
        builder.AddComponentParameter(917, "FilterMode", GridFilterMode.None);
        builder.AddAttribute(918, "GridColumns", new RenderFragment(columns =>
        {
            RenderGridColumn(columns, 919, "EventDate", "Date", "80px");
            // The event name and facility cells are clickable and navigate through NavigateToEvent
            // with the EventId and NavigateToFacility with the FacilityId.
            RenderGridColumn(columns, 924, "EventName", "Event", "200px", template: context => cell =>
            {
                if (context is DogEventRegistrationViewModel model)
                {
                    cell.OpenElement(0, "div");
                    cell.AddAttribute(1, "class", "custom-ellipsis hover-link");
                    cell.AddAttribute(2, "style", "cursor: pointer;");
                    cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToEvent(model.EventId)));
                    cell.AddContent(4, model.EventName);
                    cell.CloseElement();
                }
            });
            RenderGridColumn(columns, 935, "FacilityName", "Facility", "140px", template: context => cell =>
            {
                if (context is DogEventRegistrationViewModel model)
                {
                    cell.OpenElement(0, "div");
                    cell.AddAttribute(1, "class", "custom-ellipsis hover-link");
                    cell.AddAttribute(2, "style", "cursor: pointer;");
                    cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToFacility(model.FacilityId)));
                    cell.AddContent(4, model.FacilityName);
                    cell.CloseElement();
                }
            });
            RenderGridColumn(columns, 946, "FacilityCity", "City", "100px");
            RenderGridColumn(columns, 951, "FacilityState", "State", "50px");

            // Built inline because it needs right-aligned text, which RenderGridColumn does not
            // take.
            columns.OpenComponent<GridColumn>(956);
            columns.AddComponentParameter(957, "Field", "PreRegSplashes");
            columns.AddComponentParameter(958, "Title", "Reg Splashes");
            columns.AddComponentParameter(959, "Width", "70px");
            columns.AddComponentParameter(960, "TextAlign", ColumnTextAlign.Right);
            columns.CloseComponent();
        }));
        builder.AddAttribute(961, "NoDataTemplate", new RenderFragment(noData =>
        {
            noData.OpenElement(962, "p");
            noData.AddAttribute(963, "class", "mt-1 mb-1");
            // The empty-grid message follows the switch: with past events included it says the dog
            // has no registrations at all, otherwise only that none are upcoming.
            noData.AddContent(964, _eventRegistrationGridFilterModel.ShowPastEvents
                ? _dogEditModel.CallName + " hasn't registered for any events."
                : _dogEditModel.CallName + " isn't registered for any upcoming events.");
            noData.CloseElement();
        }));
        // The captured reference keeps the grid instance in _eventRegistrationGrid for other
        // methods in the class.
        builder.AddComponentReferenceCapture(968, value => _eventRegistrationGrid = (TelerikGrid<DogEventRegistrationViewModel>)value);
        builder.CloseComponent();
    }
}
