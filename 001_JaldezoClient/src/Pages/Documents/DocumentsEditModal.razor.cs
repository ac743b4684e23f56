/*
 * Shows a Bootstrap offcanvas panel where the user adds, edits or deletes one document record and
 * uploads its file, running only in the browser and only for authorized users. A parent calls
 * AddEditAsync with an id, or null for a new record. That call opens the panel, loads the model
 * through DocumentService and re-renders the hand-built tree: header, a Details tab with name,
 * upload and Active inputs, and a footer with Delete, Close and Save. Upload callbacks write the
 * returned file id and url into the model and set the progress and uploading fields. Those fields,
 * together with _saving, decide whether Save is enabled. Save and Delete call the service, then
 * either hide the panel or show server errors from _additionalErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.Documents;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Models.Documents;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;


namespace Jaldezo.Client.Pages.Documents;

[Authorize]
[DocumentsEditModal.InteractiveWebAssemblyWithoutPrerenderAttribute]
public class DocumentsEditModal : ComponentBase
{
    /// <summary>
    /// Filled by the reference capture in BuildRenderTree and null until the first render, which is
    /// why AddEditAsync and HandleCloseClick return early when it is missing.
    /// </summary>
    private HxOffcanvas _addEditDocumentOffCanvas;
    
    /// <summary>
    /// Bound as the EditForm model; LoadDataAsync replaces the whole instance rather than mutating
    /// it, so the form gets a fresh model each time the panel opens.
    /// </summary>
    private DocumentEditModel
        DocumentEditModel { get; set; } = new DocumentEditModel();
    
    [Inject]
    private DocumentService DocumentService { get; set; }
    
    [Inject]
    protected IHxMessageBoxService MessageBox { get; set; }

    // Called after the offcanvas has been closed
    [Parameter]
    public EventCallback OffCanvasClosed { get; set; }
    
    /// <summary>
    /// Holds server messages that are not tied to a single field; BuildDetails lists them, and they
    /// are cleared before each open, save and delete.
    /// </summary>
    List<string> _additionalErrors = new List<string>();
    
    private string Title => IsNew ? "Add Document" : "Edit Document";
    /// <summary>
    /// A null Id means a new record: LoadDataAsync(null) yields a blank model, so Title reads "Add
    /// Document" and Save calls Add rather than Update.
    /// </summary>
    private bool IsNew => DocumentEditModel?.Id == null;
    /// <summary>
    /// True only while the Add or Update call is pending; the footer uses it to show the spinner
    /// and disable Save.
    /// </summary>
    private bool _saving = false;
    
    protected override async Task OnInitializedAsync()
    {
        
    }
    
    // Helps us remember what tab is active when transitioning from one type to another during add/edit
    private string _persistentTabId = "details";
    
    /// <summary>
    /// Runs only after the DataAnnotationsValidator in BuildDetails has passed.
    /// </summary>
    private async Task OnValidSubmit(EditContext editContext)
    {
        _saving = true;
        _additionalErrors.Clear();
        var response = IsNew ? await DocumentService.Add(DocumentEditModel) :
            await DocumentService.Update(DocumentEditModel);

        // Hiding the panel fires its OnClosed callback, which is wired to OffCanvasClosed, so the
        // parent hears about a successful save. On failure, ApiResponseHelper attaches field
        // errors to the edit context and returns the remaining messages.
        if (response.HttpResponseMessage.IsSuccessStatusCode)
            await _addEditDocumentOffCanvas.HideAsync();
        else
            _additionalErrors = 
                ApiResponseHelper.ProcessServerValidation(editContext, response);

        // Reset in both branches so the Save button becomes usable again after an error response.
        _saving = false;

    }
    
    protected async Task LoadDataAsync(string id)
    {
        // A null id, and an id for which GetById returns null, both produce a blank model, so the
        // form then behaves as Add.
        DocumentEditModel = id != null ? await DocumentService.GetById(id) ?? 
                                       new DocumentEditModel() : 
            new DocumentEditModel();
        // Needed because this method is reached through the public AddEditAsync rather than
        // through one of this component's own event handlers.
        StateHasChanged();
    }
    
    
    // Shows off canvas and load specified record in off canvas
    public async Task AddEditAsync(string id)
    {
        // Called before the first render, the offcanvas reference does not exist yet, so the call
        // does nothing.
        if (_addEditDocumentOffCanvas == null)
            return;

        // The panel is shown before the record loads, so the new data appears once LoadDataAsync
        // re-renders.
        await _addEditDocumentOffCanvas.ShowAsync();
        _additionalErrors.Clear();
        await LoadDataAsync(id);
        // Resets the remembered tab so the tab panel's InitialActiveTabId starts on Details for
        // the next record.
        _persistentTabId = "details";
    }
    
    private async Task DeleteAsync()
    {
        _additionalErrors.Clear();
        // If the user declines the confirmation, nothing is sent and the panel stays open.
        var result = await MessageBox.ConfirmAsync("Delete Document",
            "Are you sure you want to delete this document?");

        if (result)
        {
            // Only reachable from the footer button, which renders only when Id is not blank.
            var response = await DocumentService.Delete(DocumentEditModel.Id);
            // Unlike a failed save, delete errors are shown as they are returned and are not
            // mapped onto form fields.
            if (response.HttpResponseMessage.IsSuccessStatusCode)
                await _addEditDocumentOffCanvas.HideAsync();
            else
                _additionalErrors = response.AdditionalErrors;
        }
    }
    
    /// <summary>
    /// This is the user's way out of the panel, because the offcanvas header close button is turned
    /// off and the backdrop is static.
    /// </summary>
    private async Task HandleCloseClick()
    {
        if (_addEditDocumentOffCanvas == null)
            return;
        
        await _addEditDocumentOffCanvas.HideAsync();

        // Invokes the OffCanvasClosed handler
        await OffCanvasClosed.InvokeAsync();
    }
    

        
    /// <summary>
    /// Captured at sequence 33 in BuildDetails, so it stays null until the Details body has
    /// rendered with a model.
    /// </summary>
    private TelerikUpload UploadRef { get; set; }

    /// <summary>
    /// Percentage reported by OnProgress events; it returns to 0 on success or error.
    /// </summary>
    private int _fileUploadProgressValue = 0;

    /// <summary>
    /// Set when an upload starts and cleared on success or error; while true, Save is disabled and
    /// shows its spinner.
    /// </summary>
    private bool _isUploading = false;
        
    /// <summary>
    /// Programmatically open file select dialog
    /// </summary>
    public async Task OpenFileUpload()
    {
        // Works only after the upload component has rendered and set UploadRef.
        UploadRef.OpenSelectFilesDialog();
    }

    
    /// <summary>
    /// On successful upload of document
    /// </summary>
    public async void UploadOnSuccess(UploadSuccessEventArgs e)
    {
        // Only an Upload operation carries a new file; a Remove success must leave the stored file id
        // and url untouched.
        if (e.Operation == UploadOperationType.Upload)
        {
            // Parses the upload endpoint's response body case-insensitively, so camelCase JSON
            // still fills UploadedFile. A null result leaves the model unchanged.
            var uploadedFile = JsonSerializer.Deserialize<UploadedFile>(e.Request.ResponseText,
                new JsonSerializerOptions() { PropertyNameCaseInsensitive = true });
            if (uploadedFile != null)
            {
                // Setting FileServiceId is what lets the footer enable Save for a new document.
                DocumentEditModel.FileServiceId = uploadedFile.Id;
                DocumentEditModel.Url = uploadedFile.Url;
            }
        }

        // Cleared for both upload and remove successes so the Save button is released.
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }

        
    private async Task UploadOnSelect(UploadSelectEventArgs e)
    {
    }
        
    public async Task UploadOnUpload(UploadEventArgs e)
    {
        _isUploading = true;
    }
        
    public async Task UploadOnProgress(UploadProgressEventArgs e)
    {
        _fileUploadProgressValue = e.Progress;
    }

    public async Task UploadOnError(UploadErrorEventArgs e)
    {
        _fileUploadProgressValue = 0; 
        _isUploading = false;
    }

    /// <summary>
    /// The sequence numbers are fixed literals so Blazor's diff can match frames between renders;
    /// they must stay constant and not be computed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxOffcanvas>(0);
        builder.AddComponentParameter(1, "Size", OffcanvasSize.Large);
        builder.AddComponentParameter(2, "Backdrop", OffcanvasBackdrop.Static);
        // Routes any close of the offcanvas, including HideAsync after save or delete, to the
        // parent's OffCanvasClosed callback.
        builder.AddComponentParameter(3, "OnClosed", EventCallback.Factory.Create(this, OffCanvasClosed));
        builder.AddComponentParameter(4, "ShowCloseButton", false);
        builder.AddComponentParameter(5, "HeaderTemplate", (RenderFragment)BuildHeader);
        builder.AddComponentParameter(6, "BodyTemplate", (RenderFragment)BuildBody);
        builder.AddComponentParameter(7, "FooterTemplate", (RenderFragment)BuildFooter);
        // Stores the rendered HxOffcanvas so the methods above can show and hide it.
        builder.AddComponentReferenceCapture(8, value => _addEditDocumentOffCanvas = (HxOffcanvas)value);
        builder.CloseComponent();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h5");
        builder.AddAttribute(1, "class", "mb-0");
        builder.AddContent(2, Title);
        builder.CloseElement();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        if (DocumentEditModel == null)
            return;

        builder.OpenComponent<EditForm>(0);
        // The footer's HxSubmit points at this form Id because the Save button sits outside the
        // form element.
        builder.AddAttribute(1, "Id", "PropertyDocumentForm");
        builder.AddComponentParameter(2, "Model", DocumentEditModel);
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
        // The EditContext argument is ignored; the form's content is only the tab panel.
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment<EditContext>)(context => BuildTabs));
        builder.CloseComponent();
    }

    private void BuildTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxTabPanel>(0);
        builder.AddComponentParameter(1, "NavVariant", NavVariant.Underline);
        builder.AddComponentParameter(2, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
        // With ActiveTabOnly, only the chosen tab renders; writing the selected id back to
        // _persistentTabId keeps that tab as the initial one on later renders.
        builder.AddComponentParameter(3, "InitialActiveTabId", _persistentTabId);
        builder.AddComponentParameter(4, "ActiveTabIdChanged",
            EventCallback.Factory.Create<string>(this, tabId => _persistentTabId = tabId));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(tabsBuilder =>
        {
            tabsBuilder.OpenComponent<HxTab>(0);
            tabsBuilder.AddComponentParameter(1, "Title", "Details");
            tabsBuilder.AddComponentParameter(2, "Id", "details");
            tabsBuilder.AddComponentParameter(3, "ContentCssClass", "sc-tab");
            tabsBuilder.AddComponentParameter(4, "Content", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<HxCard>(0);
                contentBuilder.AddComponentParameter(1, "BodyTemplate", (RenderFragment)BuildDetails);
                contentBuilder.CloseComponent();
            }));
            tabsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildDetails(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();

        builder.OpenElement(1, "div");
        // Bootstrap shows .invalid-feedback only after a sibling carrying is-invalid, so this
        // empty div makes the server error list visible.
        builder.AddMarkupContent(2, "<div class=\"is-invalid\"></div>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "invalid-feedback");
        foreach (var error in _additionalErrors)
        {
            // Each loop item reuses sequences 5 and 6, which is the normal pattern for repeated
            // content inside a loop.
            builder.OpenElement(5, "div");
            builder.AddContent(6, error);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "row gy-2");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "col-12");
        builder.OpenComponent<HxInputText>(11);
        builder.AddComponentParameter(12, "Label", "Document Name");
        builder.AddComponentParameter(13, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(14, "ValidationMessageMode", ValidationMessageMode.Regular);
        // Value, ValueChanged and ValueExpression together act as a two-way bind; the expression
        // lets validation messages find the Name field.
        builder.AddComponentParameter(15, "Value", DocumentEditModel.Name);
        builder.AddComponentParameter(16, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => DocumentEditModel.Name = value));
        builder.AddComponentParameter(17, "ValueExpression",
            (Expression<Func<string>>)(() => DocumentEditModel.Name));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "col-12");
        builder.OpenElement(20, "div");
        builder.OpenComponent<TelerikUpload>(21);
        // Posts the chosen file in the form field "file", while remove requests send the file name
        // in "fileToRemove".
        builder.AddComponentParameter(22, "SaveUrl", "/api/file/UploadSecureFile");
        builder.AddComponentParameter(23, "SaveField", "file");
        builder.AddComponentParameter(24, "RemoveField", "fileToRemove");
        // The limit is in bytes: 20,480,000 is about 19.5 MiB. Multiple set to false allows only
        // one file per document.
        builder.AddComponentParameter(25, "MaxFileSize", (long?)20480000L);
        builder.AddComponentParameter(26, "Multiple", false);
        builder.AddComponentParameter(27, "OnSuccess", EventCallback.Factory.Create<UploadSuccessEventArgs>(this, UploadOnSuccess));
        builder.AddComponentParameter(28, "OnSelect", EventCallback.Factory.Create<UploadSelectEventArgs>(this, UploadOnSelect));
        builder.AddComponentParameter(29, "OnProgress", EventCallback.Factory.Create<UploadProgressEventArgs>(this, UploadOnProgress));
        builder.AddComponentParameter(30, "OnUpload", EventCallback.Factory.Create<UploadEventArgs>(this, UploadOnUpload));
        builder.AddComponentParameter(31, "OnError", EventCallback.Factory.Create<UploadErrorEventArgs>(this, UploadOnError));
        builder.AddComponentParameter(32, "SelectFilesButtonTemplate", (RenderFragment)(buttonBuilder =>
        {
            buttonBuilder.OpenComponent<TelerikFontIcon>(0);
            buttonBuilder.AddComponentParameter(1, "Icon", (FontIcon?)FontIcon.Clip);
            buttonBuilder.CloseComponent();
            buttonBuilder.AddContent(2, "Select document");
        }));
        builder.AddComponentReferenceCapture(33, value => UploadRef = (TelerikUpload)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "col-md-3");
        builder.OpenComponent<HxSwitch>(36);
        builder.AddComponentParameter(37, "Text", "Active");
        builder.AddComponentParameter(38, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(39, "TextCssClass", "small text-muted");
        builder.AddComponentParameter(40, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(41, "Value", DocumentEditModel.IsActive);
        builder.AddComponentParameter(42, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, value => DocumentEditModel.IsActive = value));
        builder.AddComponentParameter(43, "ValueExpression",
            (Expression<Func<bool>>)(() => DocumentEditModel.IsActive));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    private void BuildFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "w-100");

        // Delete is rendered only for records that already have an Id.
        if (!string.IsNullOrWhiteSpace(DocumentEditModel.Id))
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "style", "float: left;");
            builder.OpenComponent<HxButton>(4);
            builder.AddComponentParameter(5, "Text", "Delete");
            builder.AddComponentParameter(6, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, async _ => await DeleteAsync()));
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
        builder.AddComponentParameter(14, "Text", "Close");
        builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
        builder.AddComponentParameter(16, "Color", ThemeColor.Secondary);
        builder.AddComponentParameter(17, "Size", ButtonSize.Small);
        builder.CloseComponent();

        builder.OpenComponent<HxSubmit>(18);
        builder.AddComponentParameter(19, "Text", "Save");
        builder.AddComponentParameter(20, "CssClass", "ms-auto");
        builder.AddComponentParameter(21, "Size", ButtonSize.Small);
        builder.AddComponentParameter(22, "Icon", BootstrapIcon.Floppy);
        builder.AddComponentParameter(23, "Spinner", _saving || _isUploading);
        // For a new record, FileServiceId stays null until an upload succeeds, so Save stays
        // disabled until then. A loaded record that already carries a file id can be saved at
        // once, unless a save or upload is in progress.
        builder.AddComponentParameter(24, "Enabled",
            !_saving && !_isUploading && DocumentEditModel.FileServiceId != null);
        builder.AddComponentParameter(25, "FormId", "PropertyDocumentForm");
        builder.AddComponentParameter(26, "Color", ThemeColor.Primary);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Supplies the render mode used by the class attribute, creating a WebAssembly mode with
    /// prerender set to false.
    /// </summary>
    private sealed class InteractiveWebAssemblyWithoutPrerenderAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
