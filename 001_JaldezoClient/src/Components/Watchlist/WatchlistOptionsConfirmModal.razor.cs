/*
 * Lets the user choose how and when to be notified about a facility or an event, either adding a
 * new watch or editing an existing one. A parent calls Confirm with the item kind, the item id
 * and, when editing, a watchlist id. LoadDataAsync then fills the shared _model from the watchlist
 * service, and the modal opens. The render tree is built by hand: an HxModal whose body is an
 * EditForm of switches that write straight into _model, and whose footer holds Cancel and a submit
 * button. The dialog closes after a successful save or on Cancel, and ModalClosed reports true or
 * false.
 */
using Havit.Blazor.Components.Web.Bootstrap;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Client.Services.Api.Watchlists;
using Jaldezo.Shared.Helpers;
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Shared.Models.Users;
using Jaldezo.Shared.Models.Watchlists;

using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Jaldezo.Client.Components.Watchlist;
public class WatchlistOptionsConfirmModal(
    ) : ComponentBase
{
    /// <summary>
    /// The submit button is rendered in the modal footer, outside the EditForm, so this id is what
    /// links it to the form it submits.
    /// </summary>
    private const string FormId = "watchlistOptionsForm";
    private const string MutedCssClass = "small text-muted";

    /// <summary>
    /// Captured by the reference capture in BuildRenderTree and null until the first render; until
    /// then Confirm and HandleCloseClick return early and RenderBody renders nothing.
    /// </summary>
    private HxModal _watchlistOptionsModal;
    /// <summary>
    /// Replaced whole by LoadDataAsync on every Confirm; each switch writes its value back here,
    /// and OnValidSubmit sends this object as is.
    /// </summary>
    private WatchlistOptionsModel _model { get; set; } = new WatchlistOptionsModel();
    /// <summary>
    /// True only while a save request is in flight; it swaps the submit button to a disabled
    /// spinner and is reset on both the failure and success paths.
    /// </summary>
    private bool _saving = false;
    /// <summary>
    /// Set by LoadDataAsync from whether a watchlist id was passed; drives both Title and the
    /// submit button text.
    /// </summary>
    private bool _isUpdateOfExistingWatchlist = false;
    /// <summary>
    /// Stays null until the first Confirm call, which sets it before any data is loaded or shown.
    /// </summary>
    private WatchlistOptionsConfirmModalType? _type;

    /// <summary>
    /// Holds the messages from the last refused save; cleared at the start of each Confirm and each
    /// submit.
    /// </summary>
    private List<string> _additionalErrors = new List<string>();

    [Inject]
    WatchlistService WatchlistService { get; set; }
    [Inject]
    protected IHxMessageBoxService MessageBox { get; set; } = default!;
    [Inject]
    NavigationManager NavigationManager { get; set; }
    [Inject]
    ProfileService ProfileService { get; set; }

    /// <summary>
    /// Invoked with true after a successful save and with false when the user cancels.
    /// </summary>
    [Parameter]
    public EventCallback<bool> ModalClosed { get; set; }

    /// <summary>
    /// Read by RenderDeliveryMethods to decide whether SMS can be offered; it is loaded once and
    /// not refreshed while the component lives.
    /// </summary>
    UserEditModel _userEditModel;
    string Title
    {
        get
        {
            if (_isUpdateOfExistingWatchlist)
            {
                return "Update Notification Preferences";
            }
            else
            {
                return "Add to Watchlist";
            }
        }
    }

    protected override async Task OnInitializedAsync()
    {
        _userEditModel = await ProfileService.Get();
    }

    /// <summary>
    /// Runs only after the DataAnnotations validator passes. A Facility type calls WatchFacility,
    /// and any other value calls WatchEvent.
    /// </summary>
    private async Task OnValidSubmit(EditContext editContext)
    {
        _saving = true;
        _additionalErrors.Clear();
        ApiResponse<bool> response;
        if (_type == WatchlistOptionsConfirmModalType.Facility)
        {
            response = await WatchlistService.WatchFacility(_model);
        }
        else
        {
            response = await WatchlistService.WatchEvent(_model);
        }

        // A refused save keeps the dialog open with the server's messages. The form has no field
        // for the watched item, so field messages are listed with the others.
        if (!response.HttpResponseMessage.IsSuccessStatusCode)
        {
            // For example, one general error plus a field with two messages yields three lines,
            // general ones first.
            _additionalErrors = response.AdditionalErrors.Concat(response.ModelStateErrors.SelectMany(e => e.Value)).ToList();
            _saving = false;
            return;
        }

        // The dialog is hidden before the parent is told of the save, and _saving is cleared last.
        await _watchlistOptionsModal.HideAsync();

        await ModalClosed.InvokeAsync(true);

        _saving = false;
    }

    /// <summary>
    /// With a watchlist id the stored watch is loaded and itemId is ignored. Without one, the last
    /// settings used for that kind become the defaults and itemId is attached. This relies on _type
    /// already being set, which Confirm does first.
    /// </summary>
    protected async Task LoadDataAsync(string itemId, string? watchlistId = null)
    {
        if (watchlistId != null)
        {
            _isUpdateOfExistingWatchlist = true;
            _model = await WatchlistService.GetById(watchlistId);
        }
        else
        {
            _isUpdateOfExistingWatchlist = false;
            if (_type == WatchlistOptionsConfirmModalType.Facility)
            {
                _model = await WatchlistService.PreviousWatchedFacilitySettings();
                _model.FacilityId = itemId;
            }
            else
            {
                _model = await WatchlistService.PreviousWatchedEventSettings();
                _model.EventId = itemId;
            }
        }

        // Needed so the form re-renders against the newly assigned model object.
        StateHasChanged();
    }

    /// <summary>
    /// Entry point for the parent. The order matters: type and errors are reset and the data loaded
    /// before ShowAsync, so the dialog never opens showing the previous item's settings.
    /// </summary>
    public async Task Confirm(WatchlistOptionsConfirmModalType type, string itemId, string watchlistId = null)
    {
        if (_watchlistOptionsModal == null)
        {
            return;
        }
        _type = type;
        _additionalErrors.Clear();
        await LoadDataAsync(itemId, watchlistId);
        await _watchlistOptionsModal.ShowAsync();
    }

    /// <summary>
    /// Cancel leaves _model untouched; the next Confirm reloads it anyway.
    /// </summary>
    private async Task HandleCloseClick()
    {
        if (_watchlistOptionsModal == null)
        {
            return;
        }
        await _watchlistOptionsModal.HideAsync();
        await ModalClosed.InvokeAsync(false);
    }

    /// <summary>
    /// A static backdrop keeps clicks outside the dialog from closing it, and the dialog goes full
    /// screen on small screens.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxModal>(0);
        builder.AddComponentParameter(1, "Title", Title);
        builder.AddComponentParameter(2, "Size", (ModalSize?)ModalSize.Regular);
        builder.AddComponentParameter(3, "Backdrop", (ModalBackdrop?)ModalBackdrop.Static);
        builder.AddComponentParameter(4, "Centered", (bool?)true);
        builder.AddComponentParameter(5, "Fullscreen", (ModalFullscreen?)ModalFullscreen.SmallDown);
        builder.AddAttribute(6, "BodyTemplate", (RenderFragment)RenderBody);
        builder.AddAttribute(7, "FooterTemplate", (RenderFragment)RenderFooter);
        builder.AddComponentReferenceCapture(8, reference => _watchlistOptionsModal = (HxModal)reference);
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders no form until the modal reference exists, which also keeps the form out of the very
    /// first render pass.
    /// </summary>
    private void RenderBody(RenderTreeBuilder builder)
    {
        if (_watchlistOptionsModal == null)
        {
            return;
        }

        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Id", FormId);
        builder.AddComponentParameter(2, "Model", _model);
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<EditContext, Task>(OnValidSubmit)));
        // The EditContext argument is ignored; the same content fragment is returned for every
        // context.
        builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
        builder.CloseComponent();
    }

    private void RenderFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();

        // Bootstrap shows an invalid-feedback element only when an earlier sibling carries
        // is-invalid, so an empty marker div is placed just before it.
        if (_additionalErrors != null && _additionalErrors.Count > 0)
        {
            builder.OpenElement(1, "div");
            builder.AddMarkupContent(2, "<div class=\"is-invalid\"></div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "invalid-feedback");
            // Reusing sequence numbers 5 and 6 on every pass of the loop is allowed in Blazor,
            // which diffs repeated items by their position.
            foreach (var error in _additionalErrors)
            {
                builder.OpenElement(5, "div");
                builder.AddContent(6, error);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenComponent<HxCard>(7);
        builder.AddAttribute(8, "HeaderTemplate", (RenderFragment)(header => header.AddContent(0, "Notification Delivery Method")));
        builder.AddAttribute(9, "BodyTemplate", (RenderFragment)RenderDeliveryMethods);
        builder.CloseComponent();

        builder.OpenComponent<HxCard>(10);
        builder.AddAttribute(11, "HeaderTemplate", (RenderFragment)(header => header.AddContent(0, "Notification Options")));
        builder.AddAttribute(12, "BodyTemplate", (RenderFragment)RenderNotificationOptions);
        builder.CloseComponent();
    }

    private void RenderDeliveryMethods(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row gy-2");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-6");
        // SMS is offered only when the profile has a phone number, shown formatted in the label.
        if (!string.IsNullOrEmpty(_userEditModel.PhoneNumber))
        {
            RenderSwitch(builder, 4, "Text to " + PhoneNumberFormatter.FormatPhoneNumber(_userEditModel.PhoneNumber),
                () => _model.Sms, _model.Sms, value => _model.Sms = value);
            builder.AddMarkupContent(5, "<div class=\"small text-muted\">Make sure phone number on profile can receive SMS</div>");
        }
        else
        {
            // Assigned during render, so a watch saved earlier with SMS on is turned off and will
            // be saved that way if submitted.
            _model.Sms = false;
            RenderSwitch(builder, 6, "Text Message",
                () => _model.Sms, _model.Sms, value => _model.Sms = value, enabled: false);
            builder.AddMarkupContent(7, "<div class=\"small text-muted\">Add a phone number to receive SMS messages</div>");
            builder.AddMarkupContent(8, "<a href=\"/profile\">View Profile</a>");
        }
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "col-6");
        RenderSwitch(builder, 11, "Email", () => _model.Email, _model.Email, value => _model.Email = value);
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderNotificationOptions(RenderTreeBuilder builder)
    {
        // At most one of the two blocks renders, chosen by _type; their sequence numbers do not
        // overlap, which keeps the diff stable when the type changes.
        if (_type == WatchlistOptionsConfirmModalType.Event)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row gy-2");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-12");
            RenderSwitch(builder, 4, "Get notified when this event is updated",
                () => _model.NotifyOnUpdate, _model.NotifyOnUpdate, value => _model.NotifyOnUpdate = value);
            builder.AddMarkupContent(5, "<div class=\"small text-muted\">- Event details change</div>");
            builder.AddMarkupContent(6, "<div class=\"small text-muted\">- Splash is added or changed</div>");
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "col-12");
            RenderSwitch(builder, 9, "Get notified when this event is about to open for registration",
                () => _model.NotifyWhenRegistrationOpens, _model.NotifyWhenRegistrationOpens, value => _model.NotifyWhenRegistrationOpens = value);
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-12");
            RenderSwitch(builder, 12, "Get notified the day before pre-registration changes close",
                () => _model.NotifyPriorToEventStart, _model.NotifyPriorToEventStart, value => _model.NotifyPriorToEventStart = value);
            builder.CloseElement();

            builder.CloseElement();
        }

        if (_type == WatchlistOptionsConfirmModalType.Facility)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "row gy-2");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "col-12");
            RenderSwitch(builder, 17, "Get notified when an event at this facility is scheduled",
                () => _model.NotifyWhenEventIsApprovedUnderFacility, _model.NotifyWhenEventIsApprovedUnderFacility, value => _model.NotifyWhenEventIsApprovedUnderFacility = value);
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Editing always shows "Update Preferences"; for a new watch, Event gives "Watch Event" and
    /// any other value gives "Watch Facility".
    /// </summary>
    private void RenderFooter(RenderTreeBuilder builder)
    {
        string submitText;
        if (_isUpdateOfExistingWatchlist)
        {
            submitText = "Update Preferences";
        }
        else
        {
            submitText = _type == WatchlistOptionsConfirmModalType.Event ? "Watch Event" : "Watch Facility";
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "w-100");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "style", "float: right;");

        builder.OpenComponent<HxButton>(4);
        builder.AddComponentParameter(5, "Text", "Cancel");
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(HandleCloseClick)));
        builder.AddComponentParameter(7, "Color", (ThemeColor?)ThemeColor.Secondary);
        builder.CloseComponent();

        builder.OpenComponent<HxSubmit>(8);
        builder.AddComponentParameter(9, "Text", submitText);
        builder.AddComponentParameter(10, "CssClass", "ms-auto");
        builder.AddComponentParameter(11, "Spinner", (bool?)_saving);
        // Disabling the button while saving stops a second click from sending a duplicate request.
        builder.AddComponentParameter(12, "Enabled", (bool?)!_saving);
        builder.AddComponentParameter(13, "FormId", FormId);
        builder.AddComponentParameter(14, "Color", (ThemeColor?)ThemeColor.Primary);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Each call sits in its own region, so the inner sequence numbers 0 to 8 can repeat across
    /// calls; the caller's sequence only has to be unique in the parent. Value, ValueChanged and
    /// ValueExpression form the binding that the validation machinery needs to identify the field.
    /// </summary>
    private void RenderSwitch(RenderTreeBuilder builder, int sequence, string text, Expression<Func<bool>> valueExpression, bool value, Action<bool> setValue, bool enabled = true)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxSwitch>(0);
        // Enabled is passed only when false, so enabled switches keep the component's own default.
        if (!enabled)
        {
            builder.AddComponentParameter(1, "Enabled", (bool?)false);
        }
        builder.AddComponentParameter(2, "Text", text);
        builder.AddComponentParameter(3, "LabelCssClass", MutedCssClass);
        builder.AddComponentParameter(4, "TextCssClass", MutedCssClass);
        builder.AddComponentParameter(5, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        builder.AddComponentParameter(6, "Value", value);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.AddComponentParameter(8, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
