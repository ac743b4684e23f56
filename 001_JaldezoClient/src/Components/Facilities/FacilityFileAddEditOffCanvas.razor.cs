/*
 * Runs an off-canvas panel for adding or editing a file that belongs to a facility. A caller opens
 * it with AddEdit, which loads a fresh or fetched FacilityFileEditModel, builds a new EditContext
 * around it and shows the panel. SaveAndClose validates the model, then OnValidSubmit calls Add or
 * Update depending on whether the model has an Id. A successful save resets the form, while a
 * failed one keeps the panel open with server errors. A Telerik upload control writes the uploaded
 * file's id, Url and, when blank, Name into the same model. PreventSubmit and ShouldISubmit
 * together record whether a submit came from the Enter key.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Shared.Models.Generic;
using System.Text.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Editor;
using BootstrapIcon = Havit.Blazor.Components.Web.Bootstrap.BootstrapIcon;

namespace Jaldezo.Client.Components.Facilities;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class FacilityFileAddEditOffCanvas : ComponentBase
{
    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private FacilityFilesService FacilityFileService { get; set; } = default!;
    
    [Inject]
    protected IHxMessageBoxService MessageBox { get; set; } = default!;
    
    [Inject] public IJSRuntime JS { get; set; } = default!;

    [Parameter]
    public EventCallback ModalClosed { get; set; }

    [CascadingParameter]
    private Task<AuthenticationState> AuthState { get; set; } = default!;

    private HxOffcanvas? _addEditFacilityFileModal = default!;

    private string Title => IsNew ? "Add Facility File" : "Edit Facility File";

    /// <summary>
    /// A null Id selects Add, both for the Title and for OnValidSubmit. After a successful save the
    /// model is replaced by a blank one, so the panel stays in Add mode.
    /// </summary>
    private bool IsNew => FacilityFileEditModel?.Id == null;
    
    private bool _saving = false;
    
    /// <summary>
    /// Set by AddEdit and reused by OnValidSubmit so the reset model keeps the same FacilityId.
    /// </summary>
    private string _facilityId;
    
    private AuthenticationState _authState = default!;
    
    

    public bool shouldsubmit { get; set; }
    public bool entersubmit { get; set; }
    
    private EditContext EditContext { get; set; } = default!;

    private FacilityFileEditModel FacilityFileEditModel { get; set; } = new();
    private string DropdownPlaceholder = "Placeholder";

    private List<DropdownItem> PlaceholderDropdownItems { get; set; } =
    [
        new DropdownItem { Name = "Placeholder", Value = "Placeholder" }
    ];

    private string _persistentTabId = "details";

    /// <summary>
    /// Errors that are not tied to a form field. AddEdit, OnValidSubmit and Delete clear this list,
    /// and SaveAndClose treats any entry left in it as a failed save.
    /// </summary>
    private List<string> _additionalErrors = new();
    
    private List<IEditorTool> _editorTools = default!;

    /// <summary>
    /// Gives the form a placeholder model and EditContext so it can render before AddEdit is ever
    /// called.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _authState = await AuthState;
        BuildEditorMenu();
        FacilityFileEditModel = new();
        EditContext = new(FacilityFileEditModel);
    }

    private void BuildEditorMenu()
    {
        // Generate the list of IEditorTools to hand to the editor - the easiest way (rather than exending stuff)
        _editorTools = new();
        var btnGroup = new EditorButtonGroup(new Bold(),new Italic(),new Underline()
        );
        _editorTools.Insert(0, btnGroup);

    }

    private async Task OnValidSubmit()
    {
        _saving = true;
        _additionalErrors.Clear();
        ApiResponse<string> response =
            IsNew
                ? await FacilityFileService.Add(FacilityFileEditModel)
                : await FacilityFileService.Update(FacilityFileEditModel);

        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            // Replaces the saved model with a blank one and a fresh EditContext, so the validation
            // check in SaveAndClose then finds no messages and lets the panel close.
            await LoadData(_facilityId, null);
        }
        else
        {
            // The returned list holds errors for the panel, and field errors stay on the current
            // EditContext, which failure leaves in place.
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext, response);
        }
        // Reset after either branch, so the saving state always ends with the request.
        _saving = false;
    }

    private async Task SaveAndClose()
    {
        if (EditContext is null)
        {
            return;
        }
        
        // Client-side validation runs first, and when it fails nothing is sent and the panel stays
        // open.
        if (EditContext.Validate())
        {
            shouldsubmit = true;
            await OnValidSubmit();
            // Close only when the save produced no leftover errors. Field-level server errors
            // placed on EditContext also keep the panel open.
            if ((_additionalErrors is null || _additionalErrors.Count == 0) && !EditContext.GetValidationMessages().Any())
            {
                await HandleCloseClick();
            }
            
        }
        
    }

    /// <summary>
    /// With an id, the model is fetched, and a null result falls back to a blank model for
    /// facilityId. The EditContext is rebuilt because it is bound to one model instance.
    /// </summary>
    protected async Task LoadData(string facilityId, string? id = null)
    {
        FacilityFileEditModel = id is null
            ? new FacilityFileEditModel() { FacilityId = facilityId }
            : (await FacilityFileService.GetById(id) ?? new FacilityFileEditModel() { FacilityId = facilityId });
        EditContext = new(FacilityFileEditModel);
        StateHasChanged();
    }
    
    /// <summary>
    /// Returns before loading anything if the panel reference is not yet set. For example,
    /// AddEdit("f1") opens a blank form for facility f1, while AddEdit("f1", "x") loads file x.
    /// </summary>
    public async Task AddEdit(string facilityId, string? id = null)
    {
        _facilityId = facilityId;
        _saving = false;
        if (_addEditFacilityFileModal is null)
        {
            return;
        }
        _additionalErrors.Clear();
        await LoadData(facilityId, id);
        
        await _addEditFacilityFileModal.ShowAsync();
    }

    public void PreventSubmit(KeyboardEventArgs ev)
    {
        if (ev.Key == "Enter")
        {
            entersubmit = true;
        }
    }

    /// <summary>
    /// Consumes the flag set by PreventSubmit: after Enter, shouldsubmit becomes false, otherwise
    /// true. Clearing entersubmit means each keypress affects only the next submit.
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
    /// Deletes the file with the loaded model's Id, but only after the user confirms. On failure
    /// the response's errors are shown instead of closing the panel.
    /// </summary>
    private async Task Delete()
    {
        _additionalErrors.Clear();
        if (await MessageBox.ConfirmAsync("Delete File", "Are you sure you want to delete this file?"))
        {
            var response = await FacilityFileService.Delete(FacilityFileEditModel.Id);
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
    
    private async Task HandleCloseClick()
    {
        if (_addEditFacilityFileModal is null)
        {
            return;
        }
        await _addEditFacilityFileModal.HideAsync();
    }
    
    private async Task DownloadFile(string? fileId)
    {
        // Passes the loaded model's original file name and Url to a JavaScript function named
        // DownloadFile.
        await JS.InvokeAsync<object>("DownloadFile",
            FacilityFileEditModel.OriginalFileName,
            FacilityFileEditModel.Url);

    }
    

    #region FileUploads

    private TelerikUpload UploadRef { get; set; } = default!;

    public async Task OpenFileUpload()
    {
        UploadRef.OpenSelectFilesDialog();
    }

    int _fileUploadProgressValue = 0;

    bool _isUploading = false;

    public async void UploadOnSuccess(UploadSuccessEventArgs e)
    {
        // Only Upload operations update the model, while other operation types just reset the
        // progress state below.
        if (e.Operation == UploadOperationType.Upload)
        {
            // Case-insensitive parsing matches response property names whatever their casing.
            var response = JsonSerializer.Deserialize<UploadedFile>(e.Request.ResponseText, new JsonSerializerOptions()
                { PropertyNameCaseInsensitive = true });
            if (response is not null)
            {
                FacilityFileEditModel.UploadedFileId = response.Id;
                FacilityFileEditModel.Url = response.Url;
                // Keeps a name the user already typed and fills the field only when it is blank.
                if (string.IsNullOrWhiteSpace(FacilityFileEditModel.Name))
                {
                    FacilityFileEditModel.Name = response.OriginalFileName ?? "";
                }
            }
        }

        _fileUploadProgressValue = 0;
        _isUploading = false;
    }

    async Task UploadOnSelect(UploadSelectEventArgs e)
    {
    }

    public async Task UploadOnUpload(UploadEventArgs e)
    {
        _isUploading = true;
    }

    public async Task UploadOnProgress(UploadProgressEventArgs e)
    {
        // Holds the upload control's reported progress, and both success and error set it back to
        // 0.
        _fileUploadProgressValue = e.Progress;
    }

    public async Task UploadOnError(UploadErrorEventArgs e)
    {
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }

    #endregion
}
