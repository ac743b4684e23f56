/*
 * Drives an offcanvas form that adds, edits or deletes one invite record for one dog. On
 * initialization it loads the dog, swaps the dog's breed id for the breed name, and fills the
 * invite dropdown. A parent then calls AddEdit, which uses LoadData to build the model and a fresh
 * EditContext before showing the panel. Saving goes through OnValidSubmit, either from the form
 * submit or from SaveAndClose, and then through HandleCloseClick, which hides the panel and raises
 * ModalClosed. The UI is built by hand in BuildRenderTree and its helper builders, all reading the
 * same model, EditContext and error list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Services.Api.Breeds;
using Jaldezo.Client.Services.Api.DogInvites;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Shared.Models.Generic;
using InviteReason = Jaldezo.Shared.Constants.Enums.NationalInviteReason;
using InviteReasonItem = Jaldezo.Shared.Models.Generic.DropdownItem<Jaldezo.Shared.Constants.Enums.NationalInviteReason>;

namespace Jaldezo.Client.Pages.Dogs;

/// <summary>
/// The render mode comes from the nested attribute at the bottom of the class: interactive
/// WebAssembly with prerendering turned off, so initialization runs once, in the browser.
/// </summary>
[Microsoft.AspNetCore.Components.Layout(typeof(Jaldezo.Client.Layouts.MainLayout))]
[Microsoft.AspNetCore.Authorization.Authorize]
[DogInviteEditModal.WebAssemblyWithoutPrerender]
public class DogInviteEditModal : Microsoft.AspNetCore.Components.ComponentBase
{
    /// <summary>
    /// The invite being edited. LoadData replaces the whole object rather than mutating it, so
    /// every binding and the EditContext must be rebuilt against the new instance.
    /// </summary>
    private Jaldezo.Shared.Models.DogInvites.DogInviteEditModel DogInviteEditModel { get; set; } = new Jaldezo.Shared.Models.DogInvites.DogInviteEditModel();
    
    /// <summary>
    /// Set while an add or update call is in flight; the footer disables both save buttons while it
    /// is true.
    /// </summary>
    bool _saving;

    /// <summary>
    /// Filled by the reference capture in BuildRenderTree, so it is null until the offcanvas has
    /// rendered once. AddEdit, HandleCloseClick and BuildBody all do nothing while it is null.
    /// </summary>
    HxOffcanvas _addEditDogRegistrationModal;
    
    string DropdownPlaceholder = "Placeholder";

    System.Collections.Generic.List<Jaldezo.Shared.Models.Generic.DropdownItem<Jaldezo.Shared.Constants.Enums.RegistrationType>> Types { get; set; } = Jaldezo.Shared.Constants.Enums.RegistrationTypes.RegistrationTypesList;
    
    System.Collections.Generic.List<Jaldezo.Shared.Models.Generic.DropdownItem> Invites { get; set; } = new System.Collections.Generic.List<Jaldezo.Shared.Models.Generic.DropdownItem>();

    System.Collections.Generic.List<Jaldezo.Shared.Models.Generic.DropdownItem<Jaldezo.Shared.Constants.Enums.NationalInviteReason>> Reasons { get; set; } = Jaldezo.Shared.Constants.Enums.NationalInviteReasons.NationalInviteReasonsList;
    
    System.Collections.Generic.List<Jaldezo.Shared.Models.Generic.DropdownItem> Divisions { get; set; } = new System.Collections.Generic.List<Jaldezo.Shared.Models.Generic.DropdownItem>()
        {
            new Jaldezo.Shared.Models.Generic.DropdownItem { Name = "Elite", Value = "Elite" },
            new Jaldezo.Shared.Models.Generic.DropdownItem { Name = "Master", Value = "Master" },
            new Jaldezo.Shared.Models.Generic.DropdownItem { Name = "Senior", Value = "Senior" },
            new Jaldezo.Shared.Models.Generic.DropdownItem { Name = "Junior", Value = "Junior" },
            new Jaldezo.Shared.Models.Generic.DropdownItem { Name = "Novice", Value = "Novice" }
        };

    /// <summary>
    /// The dog the invite belongs to, loaded once from DogId and shown only in disabled inputs.
    /// </summary>
    Jaldezo.Shared.Models.Dogs.DogEditModel Dog = new Jaldezo.Shared.Models.Dogs.DogEditModel();

    /// <summary>
    /// Remembers the active tab id across re-renders, because the tab panel reads it as its initial
    /// tab.
    /// </summary>
    string _persistentTabId = "details";

    #region Services

    [Microsoft.AspNetCore.Components.Inject]
    DogInviteService DogInviteService { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    SeasonService SeasonService { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    DogService DogService { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    BreedService BreedService { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    protected Havit.Blazor.Components.Web.Bootstrap.IHxMessageBoxService MessageBox { get; set; }

    #endregion

    #region Parameters

    [Microsoft.AspNetCore.Components.Parameter]
    public string DogId { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback<bool> ModalClosed { get; set; }

    #endregion

    #region Getters

    private string Title => IsNew ? "Add Dog Invite" : "Edit Dog Invite";

    private bool IsNew => DogInviteEditModel?.Id == null;

    #endregion

    /// <summary>
    /// Server messages that are not tied to a field, shown above the form. Cleared at the start of
    /// each save, open and delete.
    /// </summary>
    List<string> _additionalErrors = new List<string>();

    public bool shouldsubmit { get; set; }
    public bool entersubmit { get; set; }

    private Microsoft.AspNetCore.Components.Forms.EditContext EditContext { get; set; }

    /// <summary>
    /// The model and EditContext are created before any await so the first render already has a
    /// non-null EditContext to hand to the EditForm.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        DogInviteEditModel = new Jaldezo.Shared.Models.DogInvites.DogInviteEditModel();

        EditContext = new Microsoft.AspNetCore.Components.Forms.EditContext(DogInviteEditModel);
        
        Dog = await DogService.GetById(DogId);
        
        var breeds = await BreedService.GetDropdownAsync();

        // Replaces the dog's breed id with the matching breed name so the disabled Breed box shows
        // a name. For example, a breed with Value "b1" and Name "Labrador" turns BreedId "b1" into
        // "Labrador". If nothing matches, BreedId becomes null.
        Dog.BreedId = breeds.Where(m => m.Value == Dog.BreedId).Select(m => m.Name).FirstOrDefault();

        var invites = await DogInviteService.GetInviteDropdownAsync();

        Invites = invites;

    }

    /// <summary>
    /// Add when the model has no Id, otherwise Update. On success the saved record is reloaded by
    /// the string the response returns; on failure server validation is turned into the error list.
    /// </summary>
    private async Task OnValidSubmit()
    {
        _saving = true;

        _additionalErrors!.Clear();

        var response = IsNew ? await DogInviteService.Add(DogInviteEditModel) : await DogInviteService.Update(DogInviteEditModel);

        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            // LoadData builds a new EditContext, so a successful save also clears any old field
            // messages before the close check below.
            await LoadData(response.Data);
        }
        else
        {
            _additionalErrors = Jaldezo.Client.Helpers.ApiResponseHelper.ProcessServerValidation(EditContext, response);
        }

        _saving = false;

        // The panel closes only when there are no general errors and no field messages. A server
        // rejection that adds either one keeps it open so the user can correct the input.
        if ((_additionalErrors == null || _additionalErrors.Count == 0) && !EditContext.GetValidationMessages().Any())
        {
            await HandleCloseClick(false);
        }
    }

    /// <summary>
    /// Handles the plain Save button, which is not a submit button. It runs validation itself and
    /// calls OnValidSubmit directly instead of going through the EditForm.
    /// </summary>
    private async Task SaveAndClose()
    {
        if (EditContext == null)
        {
            return;
        }

        // Validate runs the DataAnnotationsValidator that BuildDetails places in the form, because
        // that validator is subscribed to this EditContext.
        if (EditContext.Validate())
        {
            shouldsubmit = true;
            await OnValidSubmit();
        }
    }

    /// <summary>
    /// With an id, the invite is fetched; if the fetch returns null, a blank model carrying only
    /// DogId is used. Without an id, a new model gets DogId, the current UTC time as DateEarned,
    /// and OpenShow as the reason.
    /// </summary>
    protected async Task LoadData(string? id = null)
    {
        DogInviteEditModel = id != null
             ? await DogInviteService.GetById(id) ?? new Jaldezo.Shared.Models.DogInvites.DogInviteEditModel { DogId = DogId }
             : new Jaldezo.Shared.Models.DogInvites.DogInviteEditModel()
             {
                 DogId = DogId,
                 DateEarned = DateTime.UtcNow,
                 Reason = Jaldezo.Shared.Constants.Enums.NationalInviteReason.OpenShow,
             };

        // The EditForm receives this object as its EditContext parameter, so a new instance is
        // needed for each new model. Otherwise validation state from the previous record would
        // still be attached.
        EditContext = new Microsoft.AspNetCore.Components.Forms.EditContext(DogInviteEditModel);

        StateHasChanged();
    }

    /// <summary>
    /// The entry point for a parent: pass an id to edit, or nothing to add. The error list is
    /// cleared and the model is loaded before the panel is shown, so the panel never opens with
    /// stale data.
    /// </summary>
    public async Task AddEdit(string? id = null)
    {
        _saving = false;

        // Returns silently if the offcanvas has not rendered yet, since there is nothing to show.
        if (_addEditDogRegistrationModal == null)
        {
            return;
        }

        _additionalErrors!.Clear();

        await LoadData(id);

        await _addEditDogRegistrationModal.ShowAsync();
    }

    /// <summary>
    /// Only records that Enter was pressed; ShouldISubmit reads and resets the flag.
    /// </summary>
    public void PreventSubmit(Microsoft.AspNetCore.Components.Web.KeyboardEventArgs ev)
    {
        if (ev.Key == "Enter")
        {
            entersubmit = true;
        }
    }
    /// <summary>
    /// Each call sets shouldsubmit to false right after PreventSubmit has seen Enter, and to true
    /// otherwise. It then clears the Enter flag, so the next call without Enter yields true.
    /// </summary>
    public void ShouldISubmit()
    {
        if (entersubmit)
        {
            shouldsubmit = false;
        }
        else
        {
            shouldsubmit = true;
        }

        entersubmit = false;

    }

    /// <summary>
    /// The confirmation text shows the invite's date and reason. The delete call runs only if the
    /// user confirms.
    /// </summary>
    private async Task Delete()
    {
        _additionalErrors!.Clear();

        if (await Havit.Blazor.Components.Web.Bootstrap.MessageBoxServiceExtensions.ConfirmAsync(MessageBox, "Delete Dog Invite", $"Are you sure you want to delete dog Invite {DogInviteEditModel!.DateEarned} {DogInviteEditModel!.Reason}?"))
        {
            // Only reachable from the Delete button, which the footer renders only when the Id is
            // non-blank.
            var data = await DogInviteService.Delete(DogInviteEditModel.Id!);
            if (data.HttpResponseMessage.IsSuccessStatusCode)
            {
                await HandleCloseClick(false);
            }
            else
            {
                // On failure the panel stays open and the service's messages replace the error
                // list, which BuildDetails then shows.
                _additionalErrors = data.AdditionalErrors;
            }
        }
    }

    /// <summary>
    /// Both call sites pass false, so the parent is never asked to reload the dog from here.
    /// </summary>
    private async Task HandleCloseClick(bool reloadDog)
    {
        if (_addEditDogRegistrationModal == null)
        {
            return;
        }

        // The panel is hidden first and only then is the parent told through ModalClosed, so the
        // parent reacts after the panel is gone.
        await _addEditDogRegistrationModal.HideAsync();
        await ModalClosed.InvokeAsync(reloadDog);
    }

    #region Rendering

    /// <summary>
    /// Sequence numbers are fixed per call site so the diff can match frames between renders; they
    /// must stay literal constants and unique within each builder. The static backdrop and missing
    /// close button mean the panel can only be closed through the footer buttons, which raise
    /// ModalClosed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxOffcanvas>(0);
        builder.AddComponentParameter(1, "Size", OffcanvasSize.Large);
        builder.AddComponentParameter(2, "ShowCloseButton", false);
        builder.AddComponentParameter(3, "Backdrop", OffcanvasBackdrop.Static);
        builder.AddAttribute(4, "HeaderTemplate", (RenderFragment)BuildHeader);
        builder.AddAttribute(8, "BodyTemplate", (RenderFragment)BuildBody);
        builder.AddAttribute(121, "FooterTemplate", (RenderFragment)BuildFooter);
        // Runs after the offcanvas is rendered, which is what makes the panel reference non-null
        // for AddEdit and the other null checks.
        builder.AddComponentReferenceCapture(160, value => _addEditDogRegistrationModal = (HxOffcanvas)value);
        builder.CloseComponent();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(5, "h5");
        builder.AddAttribute(6, "class", "mb-0");
        builder.AddContent(7, Title);
        builder.CloseElement();
    }

    /// <summary>
    /// The form is skipped until the panel reference exists, so the first pass renders an empty
    /// body. LoadData's StateHasChanged, reached from AddEdit, renders the form before the panel is
    /// shown.
    /// </summary>
    private void BuildBody(RenderTreeBuilder builder)
    {
        if (_addEditDogRegistrationModal == null)
        {
            return;
        }

        builder.OpenComponent<EditForm>(9);
        // This id must match the FormId on the HxSubmit in the footer. That button sits outside
        // the form element and submits it through this id.
        builder.AddComponentParameter(10, "Id", "DogRegistrationForm");
        builder.AddComponentParameter(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
        builder.AddComponentParameter(12, "EditContext", EditContext);
        // The cascaded context argument is ignored; BuildTabs is returned as the fragment, and its
        // inputs bind to the component's own model.
        builder.AddAttribute(13, "ChildContent", (RenderFragment<EditContext>)(context => BuildTabs));
        builder.CloseComponent();
    }

    private void BuildTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxTabPanel>(14);
        builder.AddComponentParameter(15, "NavVariant", NavVariant.Underline);
        // Only the active tab's content is rendered, so the details card exists only while its tab
        // is selected.
        builder.AddComponentParameter(16, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
        builder.AddComponentParameter(17, "InitialActiveTabId", _persistentTabId);
        // Writes the new tab id back into the field that InitialActiveTabId reads, so a re-render
        // keeps the tab the user chose.
        builder.AddComponentParameter(18, "ActiveTabIdChanged", EventCallback.Factory.Create<string>(this, tabId => _persistentTabId = tabId));
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(tabs =>
        {
            tabs.OpenComponent<HxTab>(20);
            tabs.AddComponentParameter(21, "Title", "Details");
            tabs.AddComponentParameter(22, "Id", "details");
            tabs.AddAttribute(23, "Content", (RenderFragment)(content =>
            {
                content.OpenComponent<HxCard>(24);
                content.AddAttribute(25, "BodyTemplate", (RenderFragment)BuildDetails);
                content.CloseComponent();
            }));
            tabs.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildDetails(RenderTreeBuilder builder)
    {
        // Attaches data-annotation validation to the EditForm's cascaded context, which is what
        // SaveAndClose's Validate call and the form's submit rely on.
        builder.OpenComponent<DataAnnotationsValidator>(26);
        builder.CloseComponent();

        if (_additionalErrors != null && _additionalErrors.Count > 0)
        {
            builder.OpenElement(27, "div");
            // Bootstrap shows invalid-feedback only after an is-invalid sibling, so this empty
            // element makes the error list below visible.
            builder.AddMarkupContent(28, "<div class=\"is-invalid\"></div>\r\n");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "invalid-feedback");
            foreach (var error in _additionalErrors)
            {
                builder.OpenElement(31, "div");
                builder.AddContent(32, error);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "row gy-2");

        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "col-6");
        builder.OpenComponent<HxInputNumber<int>>(37);
        // The dog fields are disabled and only display the dog. ValueChanged and ValueExpression
        // are still supplied because the input components bind through them.
        builder.AddComponentParameter(38, "Enabled", false);
        builder.AddComponentParameter(39, "Label", "JALDEZO#");
        builder.AddComponentParameter(40, "Value", Dog.JaldezoId);
        builder.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Dog.JaldezoId = value));
        builder.AddComponentParameter(42, "ValueExpression", (Expression<Func<int>>)(() => Dog.JaldezoId));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(43, "\r\n");

        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "col-6");
        builder.OpenComponent<HxInputText>(46);
        builder.AddComponentParameter(47, "Enabled", false);
        builder.AddComponentParameter(48, "Label", "Name");
        builder.AddComponentParameter(49, "Value", Dog.CallName);
        builder.AddComponentParameter(50, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Dog.CallName = value));
        builder.AddComponentParameter(51, "ValueExpression", (Expression<Func<string>>)(() => Dog.CallName));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(52, "\r\n");

        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class", "col-12");
        builder.OpenComponent<HxInputText>(55);
        builder.AddComponentParameter(56, "Enabled", false);
        builder.AddComponentParameter(57, "Label", "Breed");
        // Shows the breed name, because OnInitializedAsync put the name into BreedId.
        builder.AddComponentParameter(58, "Value", Dog.BreedId);
        builder.AddComponentParameter(59, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Dog.BreedId = value));
        builder.AddComponentParameter(60, "ValueExpression", (Expression<Func<string>>)(() => Dog.BreedId));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(61, "\r\n");

        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "col-12");
        builder.OpenComponent<HxSelect<string, DropdownItem>>(64);
        builder.AddComponentParameter(65, "Label", "Invite");
        builder.AddComponentParameter(66, "Data", Invites);
        builder.AddComponentParameter(67, "TextSelector", (Func<DropdownItem, string>)(p => p.Name));
        builder.AddComponentParameter(68, "ValueSelector", (Func<DropdownItem, string>)(p => p.Value));
        // The invite must always have a value: no empty option is offered, and AutoSort off keeps
        // the order the service returned.
        builder.AddComponentParameter(69, "Nullable", false);
        builder.AddComponentParameter(70, "AutoSort", false);
        builder.AddComponentParameter(71, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(72, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(73, "Value", DogInviteEditModel.InviteId);
        builder.AddComponentParameter(74, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DogInviteEditModel.InviteId = value));
        builder.AddComponentParameter(75, "ValueExpression", (Expression<Func<string>>)(() => DogInviteEditModel.InviteId));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(76, "\r\n");

        builder.OpenElement(77, "div");
        builder.AddAttribute(78, "class", "col-6");
        builder.OpenComponent<HxInputDate<DateTime>>(79);
        builder.AddComponentParameter(80, "Label", "Date Earned");
        builder.AddComponentParameter(81, "Value", DogInviteEditModel.DateEarned);
        builder.AddComponentParameter(82, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => DogInviteEditModel.DateEarned = value));
        builder.AddComponentParameter(83, "ValueExpression", (Expression<Func<DateTime>>)(() => DogInviteEditModel.DateEarned));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(84, "\r\n");

        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "col-6");
        builder.OpenComponent<HxSelect<string, DropdownItem>>(87);
        builder.AddComponentParameter(88, "Label", "Division");
        // The value stored in DivisionId is the division name itself, since each item's Name and
        // Value are the same string.
        builder.AddComponentParameter(89, "Data", Divisions);
        builder.AddComponentParameter(90, "TextSelector", (Func<DropdownItem, string>)(p => p.Name));
        builder.AddComponentParameter(91, "ValueSelector", (Func<DropdownItem, string>)(p => p.Value));
        builder.AddComponentParameter(92, "AutoSort", false);
        builder.AddComponentParameter(93, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(94, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(95, "Value", DogInviteEditModel.DivisionId);
        builder.AddComponentParameter(96, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DogInviteEditModel.DivisionId = value));
        builder.AddComponentParameter(97, "ValueExpression", (Expression<Func<string>>)(() => DogInviteEditModel.DivisionId));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(98, "\r\n");

        builder.OpenElement(99, "div");
        builder.AddAttribute(100, "class", "col-6");
        // Bound to the enum directly, so the selected item's Value is stored in Reason without any
        // conversion.
        builder.OpenComponent<HxSelect<InviteReason, InviteReasonItem>>(101);
        builder.AddComponentParameter(102, "Label", "Reason");
        builder.AddComponentParameter(103, "Data", Reasons);
        builder.AddComponentParameter(104, "TextSelector", (Func<InviteReasonItem, string>)(p => p.Name));
        builder.AddComponentParameter(105, "ValueSelector", (Func<InviteReasonItem, InviteReason>)(p => p.Value));
        builder.AddComponentParameter(106, "AutoSort", false);
        builder.AddComponentParameter(107, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(108, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(109, "Value", DogInviteEditModel.Reason);
        builder.AddComponentParameter(110, "ValueChanged", EventCallback.Factory.Create<InviteReason>(this, value => DogInviteEditModel.Reason = value));
        builder.AddComponentParameter(111, "ValueExpression", (Expression<Func<InviteReason>>)(() => DogInviteEditModel.Reason));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(112, "\r\n\r\n");

        builder.OpenElement(113, "div");
        builder.AddAttribute(114, "class", "col-6");
        builder.OpenComponent<HxSwitch>(115);
        builder.AddComponentParameter(116, "Label", "Send Email Invitation");
        builder.AddComponentParameter(117, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(118, "Value", DogInviteEditModel.SendInvite);
        builder.AddComponentParameter(119, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => DogInviteEditModel.SendInvite = value));
        builder.AddComponentParameter(120, "ValueExpression", (Expression<Func<bool>>)(() => DogInviteEditModel.SendInvite));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    private void BuildFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(122, "div");
        builder.AddAttribute(123, "class", "w-100");

        // Delete appears only for a record with a non-blank Id, which matches Delete's need for an
        // Id to send.
        if (!string.IsNullOrWhiteSpace(DogInviteEditModel.Id))
        {
            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "style", "float: left;");
            builder.OpenComponent<HxButton>(126);
            builder.AddComponentParameter(127, "Text", "Delete");
            builder.AddComponentParameter(128, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
            builder.AddComponentParameter(129, "Color", ThemeColor.Danger);
            builder.AddComponentParameter(130, "Outline", true);
            builder.AddComponentParameter(131, "Size", ButtonSize.Small);
            builder.AddComponentParameter(132, "Icon", BootstrapIcon.Trash);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(133, "div");
        builder.AddAttribute(134, "style", "float: right;");

        builder.OpenComponent<HxButton>(135);
        builder.AddComponentParameter(136, "CssClass", "me-1");
        builder.AddComponentParameter(137, "Color", ThemeColor.Secondary);
        // Labelled Cancel for a new record and Close for an existing one; both close the panel
        // without saving.
        builder.AddComponentParameter(138, "Text", IsNew ? "Cancel" : "Close");
        builder.AddComponentParameter(139, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleCloseClick(false)));
        builder.AddComponentParameter(140, "Size", ButtonSize.Small);
        builder.CloseComponent();
        builder.AddMarkupContent(141, "\r\n");

        builder.OpenComponent<HxSubmit>(142);
        builder.AddComponentParameter(143, "FormId", "DogRegistrationForm");
        builder.AddComponentParameter(144, "Color", ThemeColor.Primary);
        builder.AddComponentParameter(145, "Outline", true);
        // Disabled while a save runs so a second click cannot start another add or update.
        builder.AddComponentParameter(146, "Enabled", !_saving);
        // The click runs ShouldISubmit, and the button also submits the form through FormId, which
        // reaches OnValidSubmit when validation passes.
        builder.AddComponentParameter(147, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShouldISubmit));
        builder.AddComponentParameter(148, "Size", ButtonSize.Small);
        builder.AddComponentParameter(149, "Icon", BootstrapIcon.Floppy);
        builder.AddAttribute(150, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(151, "Save & continue")));
        builder.CloseComponent();
        builder.AddMarkupContent(152, "\r\n");

        builder.OpenComponent<HxButton>(153);
        builder.AddComponentParameter(154, "Color", ThemeColor.Primary);
        builder.AddComponentParameter(155, "Text", "Save");
        builder.AddComponentParameter(156, "Enabled", !_saving);
        // Not a submit button: SaveAndClose validates and saves on its own.
        builder.AddComponentParameter(157, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAndClose));
        builder.AddComponentParameter(158, "Size", ButtonSize.Small);
        builder.AddComponentParameter(159, "Icon", BootstrapIcon.Floppy);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion

    private sealed class WebAssemblyWithoutPrerenderAttribute : Microsoft.AspNetCore.Components.RenderModeAttribute
    {
        /// <summary>
        /// Passing false turns prerendering off, so the component first renders only in the browser
        /// runtime.
        /// </summary>
        public override Microsoft.AspNetCore.Components.IComponentRenderMode Mode => new Microsoft.AspNetCore.Components.Web.InteractiveWebAssemblyRenderMode(false);
    }
}
