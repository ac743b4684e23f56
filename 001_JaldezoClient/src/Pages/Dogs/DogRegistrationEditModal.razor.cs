/*
 * Shows a side panel with a form for adding, editing or deleting one dog registration through the
 * API service. A parent calls AddEdit with an id to edit or with null to add. That loads or
 * creates the model, rebuilds the EditContext and opens the panel. "Save & continue" submits the
 * form and keeps the panel open; "Save" validates by hand and closes when no errors come back.
 * After a successful save the record is reloaded by its returned id. Server errors fill the error
 * list shown above the fields, and closing raises ModalClosed with a flag saying whether the dog
 * must be reloaded.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.DogRegistrations;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.DogRegistrations;

namespace Jaldezo.Client.Pages.Dogs;

/// <summary>
/// The nested attribute at the end of the class sets interactive WebAssembly rendering without
/// prerendering, so the component only runs in the browser.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[DogRegistrationEditModal.RenderModeInteractiveWebAssembly]
public class DogRegistrationEditModal : ComponentBase
{
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private DogRegistrationService DogRegistrationService { get; set; } = null!;
    /// <summary>
    /// Replaced on every LoadData, so the EditContext built from it must be replaced together with
    /// it.
    /// </summary>
    private DogRegistrationEditModel DogRegistrationEditModel { get; set; } = new();
    private string DropdownPlaceholder = "Placeholder";
    /// <summary>
    /// Offered in list order, because the select below sets AutoSort to false.
    /// </summary>
    private List<DropdownItem<RegistrationType>> Types { get; set; } = RegistrationTypes.RegistrationTypesList;
    /// <summary>
    /// Fed back as InitialActiveTabId and updated by ActiveTabIdChanged, so the selected tab
    /// survives re-renders.
    /// </summary>
    private string _persistentTabId = "details";
    /// <summary>
    /// General errors shown in BuildDetails. Cleared at the start of every save, delete and
    /// AddEdit. It can be reassigned from the helper or from the response, which is why readers
    /// check it for null.
    /// </summary>
    private List<string> _additionalErrors = [];

    [Inject] protected IHxMessageBoxService MessageBox { get; set; } = null!;
    /// <summary>
    /// Only used to seed new models, so a new registration is tied to the parent dog.
    /// </summary>
    [Parameter] public string DogId { get; set; } = null!;
    /// <summary>
    /// Raised after the panel hides. The flag is true only when a save reports that the breed
    /// changed.
    /// </summary>
    [Parameter] public EventCallback<bool> ModalClosed { get; set; }

    string Title => IsNew ? "Add Dog Registration" : "Edit Dog Registration";
    /// <summary>
    /// A null Id means an unsaved record. After a successful add, LoadData reloads by the returned
    /// id, so the title, the Cancel/Close text and the Delete button all switch to edit mode.
    /// </summary>
    bool IsNew => DogRegistrationEditModel?.Id == null;
    private bool _saving;
    /// <summary>
    /// Set only by SaveAndClose. OnValidSubmit copies and clears it first, so a later "Save &amp;
    /// continue" submit does not close the panel.
    /// </summary>
    private bool _closeAfterSave;
    public bool shouldsubmit { get; set; }
    public bool entersubmit { get; set; }
    private EditContext? EditContext { get; set; }
    /// <summary>
    /// Gives the form an EditContext before the first render; real data only arrives through
    /// AddEdit.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        DogRegistrationEditModel = new DogRegistrationEditModel();
        EditContext = new EditContext(DogRegistrationEditModel);
    }

    private async Task OnValidSubmit()
    {
        // The flag is copied and reset before any await, so it applies to this save only.
        bool closeAfterSave = _closeAfterSave;
        _closeAfterSave = false;
        // While true, both save buttons render disabled, which blocks a second request during this
        // one.
        _saving = true;
        _additionalErrors.Clear();
        ApiResponse<DogRegistrationResponseModel> response;
        if (IsNew) {
            response = await DogRegistrationService.Add(DogRegistrationEditModel);
        } else {
            response = await DogRegistrationService.Update(DogRegistrationEditModel);
        }

        // Reloads from the server by the returned id, so the form shows stored values. The
        // EditContext is rebuilt, which drops the old validation messages.
        if (response.HttpResponseMessage.IsSuccessStatusCode) {
            await LoadData(response.Data.Id);
        }
        else {
            // The helper receives the EditContext and the failed response; the list it returns
            // becomes the error block in BuildDetails.
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext, response);
        }

        _saving = false;
        
        // After Save, the panel closes only when no errors were collected. The breed flag from the response
        // tells the caller whether the dog itself has to be reloaded.
        if (closeAfterSave && (_additionalErrors == null || _additionalErrors.Count == 0)) {
            await HandleCloseClick(response.Data.BreedHasChanged);
        }
    }

    /// <summary>
    /// "Save" is a plain button, not a form submit, so validation runs here. An invalid model
    /// leaves its messages on screen and sends nothing.
    /// </summary>
    private async Task SaveAndClose() {
        if (EditContext == null) {
            return;
        }

        if (EditContext.Validate()) {
            shouldsubmit = true;
            _closeAfterSave = true;
            await OnValidSubmit();
        }
    }

    protected async Task LoadData(string? id = null)
    {
        // Without an id, or when the fetch yields null, a fresh active model bound to DogId is
        // used. For example, AddEdit() gives Id null and IsActive true, so IsNew is true.
        DogRegistrationEditModel = id != null ? await DogRegistrationService.GetById(id) ?? new DogRegistrationEditModel { DogId = DogId, IsActive = true } : new DogRegistrationEditModel { DogId = DogId, IsActive = true };
        // An EditContext is tied to one model instance; keeping the old one would validate the
        // discarded object.
        EditContext = new EditContext(DogRegistrationEditModel);
        StateHasChanged();
    }

    /// <summary>
    /// Does nothing until the offcanvas reference has been captured, which happens on the first
    /// render.
    /// </summary>
    public async Task AddEdit(string? id = null)
    {
        _saving = false;
        if (_addEditDogRegistrationModal == null) {
            return;
        }

        _additionalErrors.Clear();
        await LoadData(id);
        await _addEditDogRegistrationModal.ShowAsync();
    }

    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree. It stays null until the panel has
    /// rendered once.
    /// </summary>
    HxOffcanvas? _addEditDogRegistrationModal = null;

    /// <summary>
    /// Records that Enter was pressed; ShouldISubmit reads and clears this on the next
    /// submit-button click.
    /// </summary>
    public void PreventSubmit(KeyboardEventArgs ev)
    {
        if (ev.Key == "Enter")
        {
            entersubmit = true;
        }
    }

    /// <summary>
    /// Click handler of "Save &amp; continue": shouldsubmit becomes false if Enter was seen since
    /// the last click, otherwise true. entersubmit is cleared each time.
    /// </summary>
    public void ShouldISubmit()
    {
        if (entersubmit == true) {
            shouldsubmit = false;
        } else {
            shouldsubmit = true;
        }
        
        entersubmit = false;
    }

    private async Task Delete()
    {
        _additionalErrors.Clear();
        // The request is sent only when the user confirms.
        if (await MessageBox.ConfirmAsync("Delete DogRegistration", $"Are you sure you want to delete dog registration {DogRegistrationEditModel.RegistrationNumber}?")) {
            ApiResponse<string> response = await DogRegistrationService.Delete(DogRegistrationEditModel.Id);
            if (response.HttpResponseMessage.IsSuccessStatusCode) {
                // Passing false means the parent is not asked to reload the dog after a delete.
                await HandleCloseClick(false);
            }
            else {
                // The panel stays open and shows the errors returned by the API.
                _additionalErrors = response.AdditionalErrors;
            }
        }
    }

    /// <summary>
    /// Hides the panel first, then notifies the parent. If the panel reference is missing, the
    /// parent is not notified either.
    /// </summary>
    private async Task HandleCloseClick(bool reloadDog)
    {
        if (_addEditDogRegistrationModal == null) {
            return;
        }
        
        await _addEditDogRegistrationModal.HideAsync();
        await ModalClosed.InvokeAsync(reloadDog);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // No close button and a static backdrop mean a click outside does not close the panel;
        // only the footer buttons or the save/delete flows do.
        builder.OpenComponent<HxOffcanvas>(0);
        builder.AddComponentParameter(1, "Size", OffcanvasSize.Large);
        builder.AddComponentParameter(2, "ShowCloseButton", false);
        builder.AddComponentParameter(3, "Backdrop", OffcanvasBackdrop.Static);
        builder.AddAttribute(4, "HeaderTemplate", (RenderFragment)(header => {
            header.OpenElement(5, "h5");
            header.AddAttribute(6, "class", "mb-0");
            header.AddContent(7, Title);
            header.CloseElement();
        }));
        builder.AddAttribute(8, "BodyTemplate", (RenderFragment)(body => {
            // Nothing is rendered in the body until the panel reference exists, so the first
            // render has an empty body.
            if (_addEditDogRegistrationModal == null) {
                return;
            }

            body.OpenComponent<EditForm>(9);
            // This id is the FormId of the HxSubmit in the footer, which lets a button outside the
            // form submit it.
            body.AddComponentParameter(10, "Id", "DogRegistrationForm");
            // EditForm calls this only after the model passes validation.
            body.AddComponentParameter(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(OnValidSubmit)));
            body.AddComponentParameter(12, "EditContext", EditContext);
            body.AddAttribute(13, "ChildContent", (RenderFragment<EditContext>)(context => form => {
                form.OpenComponent<HxTabPanel>(14);
                form.AddComponentParameter(15, "NavVariant", NavVariant.Underline);
                form.AddComponentParameter(16, "RenderMode", TabPanelRenderMode.AllTabs);
                form.AddComponentParameter(17, "InitialActiveTabId", _persistentTabId);
                form.AddComponentParameter(18, "ActiveTabIdChanged", EventCallback.Factory.Create<string>(this, tabId => _persistentTabId = tabId));
                form.AddAttribute(19, "ChildContent", (RenderFragment)(tabs => {
                    tabs.OpenComponent<HxTab>(20);
                    tabs.AddComponentParameter(21, "Title", "Details");
                    tabs.AddComponentParameter(22, "Id", "details");
                    tabs.AddAttribute(23, "Content", (RenderFragment)(tab => {
                        tab.OpenComponent<HxCard>(24);
                        tab.AddAttribute(25, "BodyTemplate", (RenderFragment)(card => BuildDetails(card)));
                        tab.CloseComponent();
                    }));
                    tabs.CloseComponent();
                }));
                form.CloseComponent();
            }));
            body.CloseComponent();
        }));
        // Sequence numbers continue after the 26–77 range used by BuildDetails, so every number in
        // this tree stays distinct.
        builder.AddAttribute(78, "FooterTemplate", (RenderFragment)(footer => {
            footer.OpenElement(79, "div");
            footer.AddAttribute(80, "class", "w-100");
            // Delete is offered only for a stored record, meaning one with a non-blank Id.
            if (!string.IsNullOrWhiteSpace(DogRegistrationEditModel.Id)) {
                footer.OpenElement(81, "div");
                footer.AddAttribute(82, "style", "float: left;");
                footer.OpenComponent<HxButton>(83);
                footer.AddComponentParameter(84, "Text", "Delete");
                footer.AddComponentParameter(85, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ => await Delete()));
                footer.AddComponentParameter(86, "Color", ThemeColor.Danger);
                footer.AddComponentParameter(87, "Outline", true);
                footer.AddComponentParameter(88, "Size", ButtonSize.Small);
                footer.AddComponentParameter(89, "Icon", BootstrapIcon.Trash);
                footer.CloseComponent();
                footer.CloseElement();
            }

            footer.OpenElement(90, "div");
            footer.AddAttribute(91, "style", "float: right;");
            footer.OpenComponent<HxButton>(92);
            footer.AddComponentParameter(93, "CssClass", "me-1");
            footer.AddComponentParameter(94, "Color", ThemeColor.Secondary);
            footer.AddComponentParameter(95, "Text", IsNew ? "Cancel" : "Close");
            footer.AddComponentParameter(96, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleCloseClick(false)));
            footer.AddComponentParameter(97, "Size", ButtonSize.Small);
            footer.CloseComponent();
            footer.AddMarkupContent(98, "\r\n");
            // Submits "DogRegistrationForm"; EditForm then validates and calls OnValidSubmit with
            // _closeAfterSave false, so the panel stays open.
            footer.OpenComponent<HxSubmit>(99);
            footer.AddComponentParameter(100, "FormId", "DogRegistrationForm");
            footer.AddComponentParameter(101, "Color", ThemeColor.Primary);
            footer.AddComponentParameter(102, "Outline", true);
            footer.AddComponentParameter(103, "Enabled", !_saving);
            footer.AddComponentParameter(104, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(ShouldISubmit)));
            footer.AddComponentParameter(105, "Size", ButtonSize.Small);
            footer.AddComponentParameter(106, "Icon", BootstrapIcon.Floppy);
            footer.AddAttribute(107, "ChildContent", (RenderFragment)(submit => submit.AddMarkupContent(108, "Save & continue")));
            footer.CloseComponent();
            footer.AddMarkupContent(109, "\r\n");
            // Not a submit button; SaveAndClose does its own validation and then asks to close
            // after saving.
            footer.OpenComponent<HxButton>(110);
            footer.AddComponentParameter(111, "Color", ThemeColor.Primary);
            footer.AddComponentParameter(112, "Text", "Save");
            footer.AddComponentParameter(113, "Enabled", !_saving);
            footer.AddComponentParameter(114, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(SaveAndClose)));
            footer.AddComponentParameter(115, "Size", ButtonSize.Small);
            footer.AddComponentParameter(116, "Icon", BootstrapIcon.Floppy);
            footer.CloseComponent();
            footer.CloseElement();
            footer.CloseElement();
        }));
        // Fills _addEditDogRegistrationModal, which AddEdit, HandleCloseClick and the body
        // template depend on.
        builder.AddComponentReferenceCapture(117, value => _addEditDogRegistrationModal = (HxOffcanvas)value);
        builder.CloseComponent();
    }

    private void BuildDetails(RenderTreeBuilder card)
    {
        // Adds the data-annotation rules of the model to the current EditContext, so the fields
        // below show their messages.
        card.OpenComponent<DataAnnotationsValidator>(26);
        card.CloseComponent();
        if (_additionalErrors != null && _additionalErrors.Count > 0) {
            card.OpenElement(27, "div");
            // Bootstrap only displays .invalid-feedback after a sibling marked .is-invalid. This
            // empty div makes the general errors visible without an input.
            card.AddMarkupContent(28, "<div class=\"is-invalid\"></div>\r\n");
            card.OpenElement(29, "div");
            card.AddAttribute(30, "class", "invalid-feedback");
            // One div per error. Reusing the same sequence number inside a loop is allowed.
            foreach (string error in _additionalErrors) {
                card.OpenElement(31, "div");
                card.AddContent(32, error);
                card.CloseElement();
            }
            card.CloseElement();
            card.CloseElement();
        }

        card.OpenElement(33, "div");
        card.AddAttribute(34, "class", "row gy-2");

        card.OpenElement(35, "div");
        card.AddAttribute(36, "class", "col-4");
        card.OpenComponent<HxSelect<RegistrationType, DropdownItem<RegistrationType>>>(37);
        card.AddComponentParameter(38, "Label", "Type");
        card.AddComponentParameter(39, "Data", (IEnumerable<DropdownItem<RegistrationType>>)Types);
        card.AddComponentParameter(40, "TextSelector", new Func<DropdownItem<RegistrationType>, string>(p => p.Name));
        card.AddComponentParameter(41, "ValueSelector", new Func<DropdownItem<RegistrationType>, RegistrationType>(p => p.Value));
        card.AddComponentParameter(42, "AutoSort", false);
        card.AddComponentParameter(43, "LabelCssClass", "small text-muted");
        card.AddComponentParameter(44, "ValidationMessageMode", ValidationMessageMode.Regular);
        // Value, ValueChanged and ValueExpression together form the binding. The expression names
        // the model field, so validation messages attach to this input.
        card.AddComponentParameter(45, "Value", DogRegistrationEditModel.RegistrationType);
        card.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<RegistrationType>(this, value => DogRegistrationEditModel.RegistrationType = value));
        card.AddComponentParameter(47, "ValueExpression", (Expression<Func<RegistrationType>>)(() => DogRegistrationEditModel.RegistrationType));
        card.CloseComponent();
        card.CloseElement();

        // The empty col-8 fills out the 12-column row (4 + 8), so the registration number starts
        // on a new line.
        card.AddMarkupContent(48, "\r\n<div class=\"col-8\"></div>\r\n");

        card.OpenElement(49, "div");
        card.AddAttribute(50, "class", "col-4");
        card.OpenComponent<HxInputText>(51);
        card.AddComponentParameter(52, "Label", "Registration Number");
        card.AddComponentParameter(53, "LabelCssClass", "small text-muted");
        card.AddComponentParameter(54, "ValidationMessageMode", ValidationMessageMode.Regular);
        card.AddComponentParameter(55, "Value", DogRegistrationEditModel.RegistrationNumber);
        card.AddComponentParameter(56, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DogRegistrationEditModel.RegistrationNumber = value));
        card.AddComponentParameter(57, "ValueExpression", (Expression<Func<string>>)(() => DogRegistrationEditModel.RegistrationNumber));
        card.CloseComponent();
        card.CloseElement();

        card.AddMarkupContent(58, "\r\n");

        card.OpenElement(59, "div");
        card.AddAttribute(60, "class", "col-12");
        card.OpenComponent<HxInputTextArea>(61);
        card.AddComponentParameter(62, "Label", "Registration Description");
        card.AddComponentParameter(63, "rows", "4");
        card.AddComponentParameter(64, "LabelCssClass", "small text-muted");
        card.AddComponentParameter(65, "ValidationMessageMode", ValidationMessageMode.Regular);
        card.AddComponentParameter(66, "Value", DogRegistrationEditModel.RegistrationDescription);
        card.AddComponentParameter(67, "ValueChanged", EventCallback.Factory.Create<string>(this, value => DogRegistrationEditModel.RegistrationDescription = value));
        card.AddComponentParameter(68, "ValueExpression", (Expression<Func<string>>)(() => DogRegistrationEditModel.RegistrationDescription));
        card.CloseComponent();
        card.CloseElement();

        card.AddMarkupContent(69, "\r\n");

        card.OpenElement(70, "div");
        card.AddAttribute(71, "class", "col-3");
        // Bound to IsActive, which new models start with as true.
        card.OpenComponent<HxSwitch>(72);
        card.AddComponentParameter(73, "Label", "Active");
        card.AddComponentParameter(74, "LabelCssClass", "small text-muted");
        card.AddComponentParameter(75, "Value", DogRegistrationEditModel.IsActive);
        card.AddComponentParameter(76, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => DogRegistrationEditModel.IsActive = value));
        card.AddComponentParameter(77, "ValueExpression", (Expression<Func<bool>>)(() => DogRegistrationEditModel.IsActive));
        card.CloseComponent();
        card.CloseElement();

        card.CloseElement();
    }

    private sealed class RenderModeInteractiveWebAssemblyAttribute : RenderModeAttribute
    {
        /// <summary>
        /// With prerender false, the server renders nothing, and OnInitializedAsync runs once in
        /// the browser.
        /// </summary>
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
