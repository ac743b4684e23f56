/*
 * Provides an authorized off-canvas drawer for adding or editing a feature's name and enabled
 * flag, with all markup built by hand in BuildRenderTree. A parent calls AddEditAsync, which
 * clears old errors, loads the model through FeatureService by id (or starts a blank one) and then
 * shows the drawer. Submitting the form goes to OnValidSubmit, which chooses Add or Update
 * depending on whether the model has an Id. On a success status it hides the drawer; otherwise it
 * shows the errors that ApiResponseHelper produces from the response. The drawer reference is
 * captured during rendering, so AddEditAsync does nothing until the first render has completed.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.Features;
using Jaldezo.Shared.Models.Features;

namespace Jaldezo.Client.Pages.Administration.Features;

[Authorize]
public class FeatureEditModal : ComponentBase
{
    #region Injected Services

    [Inject] private FeatureService FeatureService { get; set; } = null!;

    #endregion

    #region Parameters

    /// <summary>
    /// Parent callback that is both passed to the drawer as its OnClosed handler and invoked
    /// directly by HandleCloseClick after hiding.
    /// </summary>
    [Parameter] public EventCallback OffCanvasClosed { get; set; }

    #endregion

    #region Properties

    /// <summary>
    /// Messages from a failed save, rendered above the fields; cleared when the drawer opens and on
    /// each submit, and replaced by the helper's list on failure.
    /// </summary>
    private List<string> _additionalErrors = new List<string>();
    /// <summary>
    /// Drives the Save button's spinner; it is true only while the Add or Update call is awaited.
    /// </summary>
    private bool _saving;

    // Off canvas for Add/Edit use
    private HxOffcanvas? _addEditFeatureOffCanvas;
    private FeatureEditModel FeatureEditModel { get; set; } = new FeatureEditModel();
    /// <summary>
    /// Remembered because HxTabPanel reads it only as the initial tab; ActiveTabIdChanged keeps it
    /// current across re-renders, and AddEditAsync resets it on every open.
    /// </summary>
    private string _persistentTabId = "details";

    private string Title => IsNew
        ? "Add Feature"
        : "Edit Feature";

    /// <summary>
    /// A null Id means the feature has not been saved yet. For example, if GetById returns null for
    /// an unknown id, the fallback blank model makes this true, so the title reads "Add Feature"
    /// and saving calls Add.
    /// </summary>
    private bool IsNew
    {
        get { return FeatureEditModel?.Id == null; }
    }

    #endregion

    #region Data Access

    protected async Task LoadDataAsync(string? FeatureId = null)
    {
        if (FeatureId != null)
        {
            FeatureEditModel = await FeatureService.GetById(FeatureId) ?? new FeatureEditModel();
        }
        else
        {
            FeatureEditModel = new FeatureEditModel();
        }

        // Re-renders so the form and header pick up the new model before the drawer is shown.
        StateHasChanged();
    }

    #endregion

    #region Events

    private async Task OnValidSubmit(EditContext editContext)
    {
        _saving = true;
        _additionalErrors.Clear(); // Clear previous errors

        // The same model instance bound to the form is sent, so any values the user edited go
        // straight to the service.
        var result = IsNew
            ? await FeatureService.Add(FeatureEditModel)
            : await FeatureService.Update(FeatureEditModel);

        // On success the drawer is hidden, and the parent hears about it through the drawer's
        // OnClosed callback rather than from a direct call here.
        if (result.HttpResponseMessage.IsSuccessStatusCode)
        {
            await _addEditFeatureOffCanvas!.HideAsync();
        }
        else
        {
            // The edit context is handed over along with the result; the returned list is shown in
            // the invalid-feedback block of the details tab.
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(editContext, result);
        }

        _saving = false;
    }

    #endregion

    #region Off Canvas

    /// <summary>
    /// Public entry point for the parent: pass a feature id to edit it, or nothing to add a new
    /// one.
    /// </summary>
    public async Task AddEditAsync(string? FeatureId = null)
    {
        var drawer = _addEditFeatureOffCanvas;
        if (drawer == null)
        {
            return; // guard against null if markup not yet connected
        }

        _additionalErrors.Clear(); // Clear previous errors
        await LoadDataAsync(FeatureId);
        // Data is loaded before showing, so the drawer never opens with the previous feature's
        // values.
        await drawer.ShowAsync();
        _persistentTabId = "details";
    }

    private async Task HandleCloseClick()
    {
        if (_addEditFeatureOffCanvas == null)
            return;

        await _addEditFeatureOffCanvas.HideAsync();

        await OffCanvasClosed.InvokeAsync();
    }

    #endregion

    #region Rendering

    /// <summary>
    /// Sequence numbers are fixed constants per call site so Blazor's diffing can match frames
    /// between renders; when adding elements, keep them unique and increasing within each method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EnvironmentPageTitle>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(RenderPageTitle));
        builder.CloseComponent();
        builder.AddMarkupContent(2, "\n\n");

        builder.OpenComponent<HxOffcanvas>(3);
        builder.AddComponentParameter(4, "Size", OffcanvasSize.Large);
        builder.AddComponentParameter(5, "Backdrop", OffcanvasBackdrop.Static);
        // Hands the parent's callback to the drawer, so closing it by any means notifies the
        // parent.
        builder.AddComponentParameter(6, "OnClosed", EventCallback.Factory.Create(this, OffCanvasClosed));
        builder.AddComponentParameter(7, "ShowCloseButton", false);
        builder.AddAttribute(8, "HeaderTemplate", new RenderFragment(RenderHeader));
        builder.AddAttribute(9, "BodyTemplate", new RenderFragment(RenderBody));
        builder.AddAttribute(10, "FooterTemplate", new RenderFragment(RenderFooter));
        // The reference becomes available only after this component first renders; until then
        // AddEditAsync and HandleCloseClick return early.
        builder.AddComponentReferenceCapture(11, reference => _addEditFeatureOffCanvas = (HxOffcanvas)reference);
        builder.CloseComponent();
    }

    private void RenderPageTitle(RenderTreeBuilder builder)
    {
        builder.AddContent(0, "Manage Features - ");
        builder.AddContent(1, "JALDEZO");
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h5");
        builder.AddAttribute(1, "class", "mb-0");
        builder.AddContent(2, Title);
        builder.CloseElement();
    }

    private void RenderBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Id", "FeatureForm");
        builder.AddComponentParameter(2, "Model", FeatureEditModel);
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
        builder.AddAttribute(4, "ChildContent", new RenderFragment<EditContext>(RenderForm));
        builder.CloseComponent();
    }

    /// <summary>
    /// The EditContext argument is ignored; the form content is always the tab panel.
    /// </summary>
    private RenderFragment RenderForm(EditContext context) => RenderTabs;

    private void RenderTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxTabPanel>(0);
        builder.AddComponentParameter(1, "NavVariant", NavVariant.Tabs);
        // Only the active tab's content is rendered, so switching tabs rebuilds its fields from
        // the model.
        builder.AddComponentParameter(2, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
        builder.AddComponentParameter(3, "InitialActiveTabId", _persistentTabId);
        builder.AddComponentParameter(4, "ActiveTabIdChanged", EventCallback.Factory.Create<string>(this, tabId => { _persistentTabId = tabId; }));
        builder.AddAttribute(5, "ChildContent", new RenderFragment(RenderDetailsTab));
        builder.CloseComponent();
    }

    private void RenderDetailsTab(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxTab>(0);
        builder.AddComponentParameter(1, "Title", "Details");
        builder.AddComponentParameter(2, "Id", "details");
        builder.AddComponentParameter(3, "ContentCssClass", "sc-tab");
        builder.AddAttribute(4, "Content", new RenderFragment(RenderDetailsCard));
        builder.CloseComponent();
    }

    private void RenderDetailsCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxCard>(0);
        builder.AddAttribute(1, "BodyTemplate", new RenderFragment(RenderDetailsFields));
        builder.CloseComponent();
    }

    private void RenderDetailsFields(RenderTreeBuilder builder)
    {
        // The expressions let the inputs and DataAnnotationsValidator identify which model
        // property each field binds to, so validation messages attach to the right input.
        Expression<Func<string>> nameExpression = () => FeatureEditModel.Name;
        Expression<Func<bool>> isEnabledExpression = () => FeatureEditModel.IsEnabled;

        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();
        builder.AddMarkupContent(1, "\n");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "top-row gy-4");
        // Bootstrap shows an invalid-feedback block only when it follows an is-invalid sibling, so
        // this empty marker makes the server error list visible.
        builder.AddMarkupContent(4, "<div class=\"is-invalid\"></div>\n");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "invalid-feedback");
        // Reusing sequence numbers inside the loop is valid, because each iteration produces the
        // same frame shape.
        foreach (var error in _additionalErrors)
        {
            builder.OpenElement(7, "div");
            builder.AddContent(8, error);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(9, "\n");

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row gy-2");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-12");
        builder.OpenComponent<HxInputText>(14);
        // The name is shown read-only, so only the enabled switch can be changed in the form,
        // although Name stays bound to the model.
        builder.AddComponentParameter(15, "Enabled", false);
        builder.AddComponentParameter(16, "Label", "Feature Name");
        builder.AddComponentParameter(17, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(18, "Placeholder", "Feature Name");
        builder.AddComponentParameter(19, "CssClass", "mt-0");
        builder.AddComponentParameter(20, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(21, "Value", FeatureEditModel.Name);
        builder.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { FeatureEditModel.Name = value; }));
        builder.AddComponentParameter(23, "ValueExpression", nameExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(24, "\n");

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "col-12");
        builder.OpenComponent<HxSwitch>(27);
        builder.AddComponentParameter(28, "Text", "Enabled");
        builder.AddComponentParameter(29, "Label", "");
        builder.AddComponentParameter(30, "TextCssClass", "small text-muted");
        builder.AddComponentParameter(31, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(32, "Value", FeatureEditModel.IsEnabled);
        builder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { FeatureEditModel.IsEnabled = value; }));
        builder.AddComponentParameter(34, "ValueExpression", isEnabledExpression);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "w-100");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "style", "float: right;");

        builder.OpenComponent<HxButton>(4);
        builder.AddComponentParameter(5, "Text", "Close");
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
        builder.AddComponentParameter(7, "Color", ThemeColor.Secondary);
        builder.AddComponentParameter(8, "Size", ButtonSize.Small);
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\n");

        // The submit button sits in the footer, outside the form element, and reaches the form
        // through FormId, which must match the Id given to the EditForm in RenderBody.
        builder.OpenComponent<HxSubmit>(10);
        builder.AddComponentParameter(11, "Text", "Save");
        builder.AddComponentParameter(12, "CssClass", "ms-auto");
        builder.AddComponentParameter(13, "Size", ButtonSize.Small);
        builder.AddComponentParameter(14, "Icon", BootstrapIcon.Floppy);
        // Shows a spinner while _saving is true, giving feedback during the service call.
        builder.AddComponentParameter(15, "Spinner", _saving);
        builder.AddComponentParameter(16, "FormId", "FeatureForm");
        builder.AddComponentParameter(17, "Color", ThemeColor.Primary);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion
}
