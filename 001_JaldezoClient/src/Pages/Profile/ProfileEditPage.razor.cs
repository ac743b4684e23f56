/*
 * Shows the current user's profile as read-only fields, with a pencil icon that opens an edit
 * modal. On initialization LoadAsync fetches the model from ProfileService. The markup is built by
 * hand with RenderTreeBuilder: the page sits inside TelerikLayout, and the card is split into a
 * header fragment and a body fragment. The render tree captures a reference to ProfileEditModal,
 * which AddEditAsync needs. When the modal raises OffCanvasClosed, LoadAsync runs again and the
 * page re-renders with fresh data. The page runs interactively in WebAssembly without
 * prerendering.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Components.Global;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Shared.Helpers;
using Jaldezo.Shared.Models.Users;

namespace Jaldezo.Client.Pages.Profile;

[Authorize]
[Layout(typeof(MainLayout))]
[ProfileEditPage.WebAssemblyNoPrerenderAttribute]
public class ProfileEditPage : ComponentBase
{
    #region Services

    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ProfileService ProfileService { get; set; }



    #endregion
    
    /// <summary>
    /// Starts as an empty model so the first render, which happens while LoadAsync is still
    /// awaiting, can read its properties without null checks.
    /// </summary>
    private UserEditModel UserEditModel { get; set; } = new UserEditModel();
    
    #region life cycle

    /// <summary>
    /// Because prerendering is off, this runs once, in the browser. It does not run first on the
    /// server and then again on the client.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadAsync();
    }

    #endregion


    #region Data

    protected async Task LoadAsync()
    {
        var user = await ProfileService.Get();
        // A null result from the service falls back to an empty model, so the page shows blank
        // fields instead of failing.
        UserEditModel = user ?? new UserEditModel();
    }

    #endregion

    /// <summary>
    /// Stays null until the render tree's reference capture runs after the first render.
    /// </summary>
    private ProfileEditModal? ProfileEditModal { get; set; }
    
    private async Task AddEditAsync()
    {
        // Guards against a click arriving before the modal reference has been captured. In that
        // case the click does nothing.
        if (ProfileEditModal is null) return;
        await ProfileEditModal.AddEditAsync();
    }

    #region Rendering

    /// <summary>
    /// Sequence numbers in each builder method are literal constants that Blazor uses to diff
    /// renders. Keep them unique within a method and don't compute them. Each RenderFragment method
    /// starts its own numbering at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "profile-page");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "container");

        builder.OpenComponent<EnvironmentPageTitle>(4);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Profile - JALDEZO")));
        builder.CloseComponent();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-flex align-items-end mb-2");
        builder.OpenComponent<PageHeader>(8);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(header => header.AddContent(0, "Profile")));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "FlexStatic d-flex");
        builder.OpenElement(12, "img");
        // When ProfilePictureUrl is null the value passed is null, and Blazor then leaves the src
        // attribute off the img.
        builder.AddAttribute(13, "src", UserEditModel.ProfilePictureUrl?.ToFileServiceSize(FileServiceImageSizeExtensions.ImageSizes.ExtraSmall));
        builder.AddAttribute(14, "class", "rounded mx-auto d-block mb-4 cover");
        builder.AddAttribute(15, "style", "width:200px;height:200px;");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<HxCard>(16);
        builder.AddAttribute(17, "HeaderTemplate", (RenderFragment)BuildCardHeader);
        builder.AddAttribute(18, "BodyTemplate", (RenderFragment)BuildCardBody);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<ProfileEditModal>(19);
        // Creating the callback with this as receiver makes Blazor re-render this page after
        // LoadAsync completes, so the fields show the saved data once the modal closes.
        builder.AddComponentParameter(20, "OffCanvasClosed", EventCallback.Factory.Create(this, LoadAsync));
        // The captured instance is what AddEditAsync calls into. Without this capture the pencil
        // icon would do nothing.
        builder.AddComponentReferenceCapture(21, modal => ProfileEditModal = (ProfileEditModal)modal);
        builder.CloseComponent();
    }

    private void BuildCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxIcon>(0);
        builder.AddComponentParameter(1, "style", "cursor: pointer;");
        builder.AddComponentParameter(2, "CssClass", "mb-2");
        builder.AddComponentParameter(3, "Icon", (IconBase)BootstrapIcon.PencilFill);
        // The parameterless AddEditAsync is adapted to a MouseEventArgs callback, and the event
        // args are discarded.
        builder.AddComponentParameter(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddEditAsync));
        builder.CloseComponent();
    }

    private void BuildCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row gy-2");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-12 col-sm-6 col-md-6 col-lg-5 col-xl-5");
        builder.AddMarkupContent(4, "<div class=\"fw-bold\">First Name</div>");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "aria-label", "First Name");
        builder.AddContent(7, UserEditModel.FirstName);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "col-12 col-sm-6 col-md-6 col-lg-5 col-xl-5");
        builder.AddMarkupContent(10, "<div class=\"fw-bold\">Last Name</div>");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "aria-label", "Last Name");
        builder.AddContent(13, UserEditModel.LastName);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "col-12 col-sm-4 col-md-4 col-lg-2 col-xl-2");
        builder.AddMarkupContent(16, "<div class=\"fw-bold\">Birthday</div>");
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "aria-label", "Birthday");
        // For a birthday of March 5, 1990 this gives "03/05/1990". The "/" is replaced by the
        // current culture's date separator. A null date renders nothing.
        builder.AddContent(19, UserEditModel.DateBirthdayLocal?.ToString("MM/dd/yyyy"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "col-12 col-sm-6 col-md-6 col-lg-5 col-xl-5");
        builder.AddMarkupContent(22, "<div class=\"fw-bold\">Email</div>");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "aria-label", "Email");
        builder.AddContent(25, UserEditModel.Email);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "col-12 col-sm-6 col-md-6 col-lg-4 col-xl-3");
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "hx-form-group position-relative");
        builder.AddMarkupContent(30, "<div class=\"fw-bold\">Phone Number</div>");
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "aria-label", "Phone Number");
        // The raw PhoneNumber is passed through the shared formatter before display, so the stored
        // value and the shown text can differ.
        builder.AddContent(33, PhoneNumberFormatter.FormatPhoneNumber(UserEditModel.PhoneNumber));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "col-12 col-sm-12 col-md-12 col-lg-6 col-xl-6");
        builder.AddMarkupContent(36, "<div class=\"fw-bold\">Address:</div>");
        // C# concatenation treats null parts as empty, so the result is never null and Trim is
        // safe. Example: Address "  " with every other part null concatenates to "  ", which is
        // whitespace, so "No Address" is shown.
        var address = UserEditModel.Address + UserEditModel.Address2 + UserEditModel.City + UserEditModel.State + UserEditModel.Zip;
        if (string.IsNullOrWhiteSpace(address.Trim()))
        {
            // This branch and the else branch use different sequence numbers (37 versus 38 to 51)
            // so the diff can tell the two structures apart when the address appears or
            // disappears.
            builder.AddMarkupContent(37, "<div aria-label=\"Address\" class=\"col-12 text-muted\">No Address</div>");
        }
        else
        {
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "aria-label", "Address");

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "aria-label", "Address1");
            builder.AddAttribute(42, "class", "col-12");
            builder.AddContent(43, UserEditModel.Address);
            builder.CloseElement();

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "aria-label", "Address2");
            builder.AddAttribute(46, "class", "col-12");
            builder.AddContent(47, UserEditModel.Address2);
            builder.CloseElement();

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "aria-label", "CityStateZip");
            builder.AddAttribute(50, "class", "col-12");
            // City, state and zip share one line. The comma and space are always written, whatever
            // the part values are.
            builder.AddContent(51, $"{UserEditModel.City}, {UserEditModel.State} {UserEditModel.Zip}");
            builder.CloseElement();

            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    #endregion

    /// <summary>
    /// Nested so that only this page uses it. Passing false to InteractiveWebAssemblyRenderMode
    /// turns off server prerendering, and the component renders only once the WebAssembly runtime
    /// has loaded.
    /// </summary>
    private sealed class WebAssemblyNoPrerenderAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
    }
}
