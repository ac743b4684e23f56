/*
 * Renders, entirely in code, a side panel for adding, editing and deleting a title record. A
 * parent calls AddEdit with an id, or with none for a new record; that loads the division options
 * and the model, rebuilds the EditContext and shows the panel. The footer's "Save & continue"
 * submit posts the form, and its valid submit adds or updates through TitleService, then reloads
 * the record by the id the response returns. The Save button validates, runs the same save and
 * closes the panel only on success. Server-side and delete errors go into a list shown above the
 * fields, and closing the panel raises ModalClosed for the parent.
 */
using System.Linq.Expressions;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Titles;
using Jaldezo.Client.Services.Api;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaldezo.Client.Helpers;
using System;
using Jaldezo.Shared.Models.Titles;
using Jaldezo.Client.Services.Api.Divisions;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Client.Pages.Titles;

/// <summary>
/// Requires an authorized user, uses MainLayout, and renders interactively in WebAssembly without
/// prerendering, through the nested attribute at the end of the class.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[TitleEditModal.NoPrerenderWebAssemblyRenderMode]
public class TitleEditModal : ComponentBase
{
    /// <summary>
    /// Every input binds to this instance; LoadData replaces it, so it and EditContext must always
    /// be swapped together or validation would track a stale object.
    /// </summary>
    private TitleEditModel TitleEditModel { get; set; } = new TitleEditModel();
    
    private string DropdownPlaceholder = "Placeholder";

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private TitleService TitleService { get; set; } = default;

    [Inject]
    protected IHxMessageBoxService MessageBox { get; set; }
    
    [Inject]
    public DivisionService DivisionService { get; set; }

    
    /// <summary>
    /// Options for the Division select; both its text and its value come from Name, so
    /// TitleEditModel.Division holds the division's name.
    /// </summary>
    private List<Jaldezo.Shared.Models.Generic.DropdownItem> Divisions { get; set; } = new();
    
    [Parameter]
    public EventCallback ModalClosed { get; set; }
    
    /// <summary>
    /// Seeds the tab panel's initial tab and is updated on every tab change, so a re-render reopens
    /// the tab the user last picked.
    /// </summary>
    private string _persistentTabId = "details";
    /// <summary>
    /// Messages that belong to no single field: leftovers from server validation or the errors of a
    /// failed delete. It is reassigned as well as cleared, so keep reading it through the field.
    /// </summary>
    private List<String> _additionalErrors = new List<string>();

    private string Title
    {
        get
        {
            return IsNew
                ? "Add Title"
                : "Edit Title";
        }
    }
    /// <summary>
    /// A null Id means a new record; this picks Add over Update, the header text and Cancel versus
    /// Close. The footer's Delete test uses IsNullOrWhiteSpace instead, so an empty Id counts as
    /// existing here yet shows no Delete button.
    /// </summary>
    private bool IsNew
    {
        get
        {
            return TitleEditModel?.Id == null;
        }
    }
    
    /// <summary>
    /// True while a save request runs; both save buttons render disabled meanwhile.
    /// </summary>
    private bool _saving = false;

    /// <summary>
    /// Set only after a successful response, and read by SaveAndClose to decide whether to close.
    /// </summary>
    private bool _saveSucceeded = false;
    
    /// <summary>
    /// Filled by the reference capture in BuildRenderTree, so it is null until the first render;
    /// AddEdit, HandleCloseClick and RenderBody return early until then.
    /// </summary>
    private HxOffcanvas? _addEditTitleModal;

    /// <summary>
    /// Set by ShouldISubmit to the opposite of entersubmit, and set true by SaveAndClose before
    /// saving.
    /// </summary>
    public bool shouldsubmit { get; set; }
    
    /// <summary>
    /// Set by PreventSubmit when Enter is pressed, and reset by ShouldISubmit.
    /// </summary>
    public bool entersubmit { get; set; }

    /// <summary>
    /// The null! holds because OnInitializedAsync assigns it before the first render reads it.
    /// </summary>
    private EditContext EditContext { get; set; } = null!;

    /// <summary>
    /// Gives the form an empty model and context to bind to before any AddEdit call loads real
    /// data.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        TitleEditModel = new TitleEditModel();
        
        EditContext = new EditContext(TitleEditModel);
    }

    /// <summary>
    /// Runs after the EditForm's own validation passes. On success it reloads by response.Data, the
    /// saved record's id, so a just-added title comes back with its Id and the panel switches to
    /// edit mode with Delete shown. On failure the helper puts field errors into the EditContext
    /// and returns the rest for the error list.
    /// </summary>
    private async Task OnValidSubmit()
    {
        _saving = true;
        _saveSucceeded = false;
        
        _additionalErrors.Clear();
        
           
        var response =  IsNew
            ? await TitleService.Add(TitleEditModel)
            : await TitleService.Update(TitleEditModel);

        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            _saveSucceeded = true;
            // LoadData builds a new model and EditContext, so the form rebinds to the fresh copy
            // from the server.
            await LoadData(response.Data);
        }
        else
        {
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext!, response);
        }

        _saving = false;
    }

    /// <summary>
    /// Validates on the client first; if that fails, no request is sent and the field messages
    /// show. Because OnValidSubmit is called directly here, the form's submit path is bypassed.
    /// </summary>
    private async Task SaveAndClose()
    {
        if (EditContext == null) return;

        if (EditContext!.Validate())
        {
            shouldsubmit = true;
            await OnValidSubmit();
            // The panel closes only when the save succeeded; a failed save
            // leaves it open with the messages visible.
            if (_saveSucceeded)
            {
                await HandleCloseClick();
            }
        }
    }


    /// <summary>
    /// Divisions are fetched again on every load. A null id, or a GetById result of null, yields an
    /// empty model, i.e. a new record. StateHasChanged asks for a re-render so the form binds to
    /// the new model and context.
    /// </summary>
    protected async Task LoadData(string? id = null)
    {
        Divisions = await DivisionService.GetDropdownForTitleAsync();
        
        TitleEditModel = id == null ? new TitleEditModel() : await TitleService.GetById(id) ?? new TitleEditModel();
        EditContext = new EditContext(TitleEditModel);
                
        StateHasChanged();
    }

    /// <summary>
    /// The public entry point for a parent. It clears old errors and loads the data before
    /// ShowAsync, so the panel opens with its content ready; before the first render it returns
    /// without loading anything.
    /// </summary>
    public async Task AddEdit(string? id = null)
    {
        _saving = false;
        
        if (_addEditTitleModal is null)
        {
            return;
        }

        _additionalErrors.Clear();
        
        await LoadData(id);
        await _addEditTitleModal!.ShowAsync();

    }

    /// <summary>
    /// Flags an Enter key press; ShouldISubmit reads the flag on the next submit click.
    /// </summary>
    public void PreventSubmit(KeyboardEventArgs ev)
    {
        if (ev.Key == "Enter")
        {
            entersubmit = true;
        }
    }

    /// <summary>
    /// Example: Enter pressed and then the submit clicked gives shouldsubmit false, while a plain
    /// click gives true. The flag is reset each time, so only one click is affected.
    /// </summary>
    public void ShouldISubmit()
    {
        if (entersubmit == true) { shouldsubmit = false; }
        else { shouldsubmit = true; }

        entersubmit = false;
    }

    /// <summary>
    /// Reachable only through the Delete button, which shows for a non-blank Id. It asks for
    /// confirmation first; a failure takes the response's own AdditionalErrors rather than mapping
    /// them into the EditContext.
    /// </summary>
    private async Task Delete()
    {
        _additionalErrors.Clear();
        if (await MessageBox.ConfirmAsync("Delete Title", $"Are you sure you want to delete title {TitleEditModel.TitleName}?"))
        {
            var response = await TitleService.Delete(TitleEditModel.Id);

            if (response.HttpResponseMessage.IsSuccessStatusCode)
            {
                await HandleCloseClick();
            }
            else
            {
                _additionalErrors = response.AdditionalErrors;
            }
        }
    }

    /// <summary>
    /// Hides the panel, then tells the parent through ModalClosed; before the first render it does
    /// neither.
    /// </summary>
    private async Task HandleCloseClick()
    {
        if (_addEditTitleModal is null)
        {
            return;
        }

        await _addEditTitleModal!.HideAsync();
        await ModalClosed.InvokeAsync();
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can match frames between renders;
    /// changing them by loop or computation would break diffing. The static backdrop and missing
    /// close button leave the footer buttons as the way to close.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxOffcanvas>(0);
        builder.AddComponentParameter(1, "Size", OffcanvasSize.Large);
        builder.AddComponentParameter(2, "OnClosed", EventCallback.Factory.Create(this, ModalClosed));
        builder.AddComponentParameter(3, "ShowCloseButton", false);
        builder.AddComponentParameter(4, "Backdrop", OffcanvasBackdrop.Static);
        builder.AddComponentParameter(5, "HeaderTemplate", (RenderFragment)RenderHeader);
        builder.AddComponentParameter(6, "BodyTemplate", (RenderFragment)RenderBody);
        builder.AddComponentParameter(7, "FooterTemplate", (RenderFragment)RenderFooter);
        // Captures the panel instance for ShowAsync and HideAsync.
        builder.AddComponentReferenceCapture(8, value => _addEditTitleModal = (HxOffcanvas)value);
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h5");
        builder.AddAttribute(1, "class", "mb-0");
        builder.AddContent(2, Title);
        builder.CloseElement();
    }

    /// <summary>
    /// Until the panel reference exists the body stays empty, so the form first appears on the
    /// render after the first one.
    /// </summary>
    private void RenderBody(RenderTreeBuilder builder)
    {
        if (_addEditTitleModal is null)
        {
            return;
        }

        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Id", "TitleForm");
        // Wraps the parameterless OnValidSubmit as an EditContext callback; the context argument
        // is ignored.
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(OnValidSubmit)));
        builder.AddComponentParameter(3, "EditContext", EditContext);
        // The child content ignores the passed context and reads the component's fields directly.
        builder.AddComponentParameter(4, "ChildContent", new RenderFragment<EditContext>(context => new RenderFragment(RenderTabs)));
        builder.CloseComponent();
    }

    /// <summary>
    /// A single "details" tab, rendered only while active, wraps the fields in a card.
    /// </summary>
    private void RenderTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxTabPanel>(0);
        builder.AddComponentParameter(1, "NavVariant", NavVariant.Underline);
        builder.AddComponentParameter(2, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
        builder.AddComponentParameter(3, "InitialActiveTabId", _persistentTabId);
        builder.AddComponentParameter(4, "ActiveTabIdChanged", EventCallback.Factory.Create<string>(this, tabId => _persistentTabId = tabId));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(tabBuilder =>
        {
            tabBuilder.OpenComponent<HxTab>(6);
            tabBuilder.AddComponentParameter(7, "Title", "Details");
            tabBuilder.AddComponentParameter(8, "Id", "details");
            tabBuilder.AddComponentParameter(9, "Content", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<HxCard>(10);
                cardBuilder.AddComponentParameter(11, "BodyTemplate", (RenderFragment)RenderDetails);
                cardBuilder.CloseComponent();
            }));
            tabBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// DataAnnotationsValidator hooks attribute validation into the EditContext, which
    /// SaveAndClose's Validate call and the submit path rely on. The empty is-invalid element is a
    /// sibling placed before the invalid-feedback block, which is what makes Bootstrap display that
    /// block.
    /// </summary>
    private void RenderDetails(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();

        if (_additionalErrors != null && _additionalErrors.Count > 0)
        {
            builder.OpenElement(1, "div");
            builder.AddMarkupContent(2, "<div class=\"is-invalid\"></div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "invalid-feedback");
            foreach (var error in _additionalErrors)
            {
                builder.OpenElement(5, "div");
                builder.AddContent(6, error);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "row gy-2");

        // Each RenderTextInput call takes one outer sequence number and opens a region for its own
        // frames.
        RenderTextInput(builder, 9, "col-12", "Title Name", TitleEditModel.TitleName,
            value => TitleEditModel.TitleName = value, () => TitleEditModel.TitleName);

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-6");
        // The value type is string, matching the Name used as the ValueSelector.
        builder.OpenComponent<HxSelect<string, DropdownItem>>(12);
        builder.AddComponentParameter(13, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(14, "Label", "Division");
        builder.AddComponentParameter(15, "Data", Divisions);
        builder.AddComponentParameter(16, "TextSelector", new Func<DropdownItem, string>(p => p.Name));
        builder.AddComponentParameter(17, "ValueSelector", new Func<DropdownItem, string>(p => p.Name));
        builder.AddComponentParameter(18, "AutoSort", false);
        builder.AddComponentParameter(19, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(20, "Value", TitleEditModel.Division);
        builder.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<string>(this, value => TitleEditModel.Division = value));
        builder.AddComponentParameter(22, "ValueExpression", (Expression<Func<string>>)(() => TitleEditModel.Division));
        builder.CloseComponent();
        builder.CloseElement();

        RenderTextInput(builder, 23, "col-4", "Title Ab", TitleEditModel.TitleAb,
            value => TitleEditModel.TitleAb = value, () => TitleEditModel.TitleAb);

        builder.AddMarkupContent(24, "<div class=\"col-2\"></div>");

        RenderTextInput(builder, 25, "col-4", "Title Suffix", TitleEditModel.TitleSuffix,
            value => TitleEditModel.TitleSuffix = value, () => TitleEditModel.TitleSuffix);

        RenderTextInput(builder, 26, "col-4", "Title Award Type", TitleEditModel.TitleAwardType,
            value => TitleEditModel.TitleAwardType = value, () => TitleEditModel.TitleAwardType);

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "col-4");
        // Nullable float with zero decimals, so Legs accepts whole numbers and may be left empty.
        builder.OpenComponent<HxInputNumber<float?>>(29);
        builder.AddComponentParameter(30, "Label", "Legs");
        builder.AddComponentParameter(31, "Decimals", (int?)0);
        builder.AddComponentParameter(32, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(33, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(34, "Value", TitleEditModel.TitleLegs);
        builder.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<float?>(this, value => TitleEditModel.TitleLegs = value));
        builder.AddComponentParameter(36, "ValueExpression", (Expression<Func<float?>>)(() => TitleEditModel.TitleLegs));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "col-6");
        // The options come from a shared static list, and the enum value is stored as nullable so
        // the select can start with nothing chosen.
        builder.OpenComponent<HxSelect<SplashType?, DropdownItem<SplashType>>>(39);
        builder.AddComponentParameter(40, "Label", "Splash Type");
        builder.AddComponentParameter(41, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(42, "Data", SplashTypes.SplashTypesList);
        builder.AddComponentParameter(43, "TextSelector", new Func<DropdownItem<SplashType>, string>(p => p.Name));
        builder.AddComponentParameter(44, "ValueSelector", new Func<DropdownItem<SplashType>, SplashType?>(p => p.Value));
        builder.AddComponentParameter(45, "AutoSort", false);
        builder.AddComponentParameter(46, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(47, "Value", TitleEditModel.SplashType);
        builder.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<SplashType?>(this, value => TitleEditModel.SplashType = value));
        builder.AddComponentParameter(49, "ValueExpression", (Expression<Func<SplashType?>>)(() => TitleEditModel.SplashType));
        builder.CloseComponent();
        builder.CloseElement();

        // Empty column that pushes the switch below onto the next row of the grid.
        builder.AddMarkupContent(50, "<div class=\"col-6\"></div>");

        builder.OpenElement(51, "div");
        builder.AddAttribute(52, "class", "col-3");
        builder.OpenComponent<HxSwitch>(53);
        builder.AddComponentParameter(54, "Label", "Active");
        builder.AddComponentParameter(55, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(56, "Value", TitleEditModel.IsActive);
        builder.AddComponentParameter(57, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => TitleEditModel.IsActive = value));
        builder.AddComponentParameter(58, "ValueExpression", (Expression<Func<bool>>)(() => TitleEditModel.IsActive));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// The region restarts sequence numbers at 0, so several calls can reuse 0 to 8 without
    /// clashing. The ValueExpression lets the input find its model field for validation messages.
    /// </summary>
    private void RenderTextInput(RenderTreeBuilder builder, int sequence, string cssClass, string label, string value,
        Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.OpenComponent<HxInputText>(2);
        builder.AddComponentParameter(3, "Label", label);
        builder.AddComponentParameter(4, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(5, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(6, "Value", value);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddComponentParameter(8, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Delete floats left and appears only for a record with a non-blank Id; the other buttons
    /// float right.
    /// </summary>
    private void RenderFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "w-100");

        if (!string.IsNullOrWhiteSpace(TitleEditModel.Id))
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "style", "float: left;");
            builder.OpenComponent<HxButton>(4);
            builder.AddComponentParameter(5, "Text", "Delete");
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ => await Delete()));
            builder.AddComponentParameter(7, "Color", ThemeColor.Danger);
            builder.AddComponentParameter(8, "Outline", true);
            builder.AddComponentParameter(9, "Size", ButtonSize.Small);
            builder.AddComponentParameter(10, "Icon", BootstrapIcon.Trash);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "style", "float: right;");

        builder.OpenComponent<HxButton>(13);
        builder.AddComponentParameter(14, "CssClass", "me-1");
        builder.AddComponentParameter(15, "Color", ThemeColor.Secondary);
        builder.AddComponentParameter(16, "Text", IsNew ? "Cancel" : "Close");
        builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(HandleCloseClick)));
        builder.AddComponentParameter(18, "Size", ButtonSize.Small);
        builder.CloseComponent();

        builder.AddMarkupContent(19, " ");

        // The footer is outside the EditForm, so this submit targets it by the form id
        // "TitleForm"; its click also runs ShouldISubmit. The panel stays open after saving.
        builder.OpenComponent<HxSubmit>(20);
        builder.AddComponentParameter(21, "FormId", "TitleForm");
        builder.AddComponentParameter(22, "Color", ThemeColor.Primary);
        builder.AddComponentParameter(23, "Outline", true);
        builder.AddComponentParameter(24, "Enabled", !_saving);
        builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(ShouldISubmit)));
        builder.AddComponentParameter(26, "Size", ButtonSize.Small);
        builder.AddComponentParameter(27, "Icon", BootstrapIcon.Floppy);
        builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(contentBuilder =>
            contentBuilder.AddMarkupContent(29, "Save & continue")));
        builder.CloseComponent();

        builder.AddMarkupContent(30, " ");

        builder.OpenComponent<HxButton>(31);
        builder.AddComponentParameter(32, "Color", ThemeColor.Primary);
        builder.AddComponentParameter(33, "Text", "Save");
        builder.AddComponentParameter(34, "Enabled", !_saving);
        // Calls SaveAndClose directly rather than submitting the form.
        builder.AddComponentParameter(35, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(SaveAndClose)));
        builder.AddComponentParameter(36, "Size", ButtonSize.Small);
        builder.AddComponentParameter(37, "Icon", BootstrapIcon.Floppy);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Passing false to InteractiveWebAssemblyRenderMode turns off prerendering.
    /// </summary>
    private sealed class NoPrerenderWebAssemblyRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
    }
}
