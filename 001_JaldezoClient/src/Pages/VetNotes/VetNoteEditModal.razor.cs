/*
 * A Blazor offcanvas form for adding, editing and deleting a vet note, with an image that can be
 * uploaded and cropped. A parent calls AddEdit, which runs LoadData to fetch the note, fill the
 * event-registration and secretary dropdowns, rebuild the EditContext and recompute the editing
 * flag before the panel is shown. Saving goes through OnValidSubmit, which adds or updates by
 * IsNew and reloads on success. SaveAndClose also closes the panel when no errors remain, and
 * HandleCloseClick then raises ModalClosed. A finished upload fills the image fields and opens the
 * cropper, and CropImage uploads the cropped canvas in place of the image.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.VetNotes;
using Jaldezo.Client.Services.Api.Upload;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.VetNotes;
using Jaldezo.Shared.Extensions;
using Jaldezo.Client.Helpers;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using System.Text.Json;
using Jaldezo.Shared.Entities;
using Cropper.Blazor.Components;
using Cropper.Blazor.Extensions;
using Cropper.Blazor.Models;
using System.Security.Claims;
using Jaldezo.Client.Services.Api.Users;

namespace Jaldezo.Client.Pages.VetNotes;

public partial class VetNoteEditModal
{
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private VetNoteService VetNoteService { get; set; } = default!;
    [Inject] private EventRegistrationService EventRegistrationService { get; set; } = default!;
    [Inject] private UserService UserService { get; set; } = default!;
    [Inject] protected IHxMessageBoxService MessageBox { get; set; } = default!;
    [Inject] private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; } = default!;
    [Parameter] public EventCallback ModalClosed { get; set; }
    private VetNoteEditModel VetNoteEditModel { get; set; } = new VetNoteEditModel();
    private List<DropdownItem> Secretaries { get; set; } = new List<DropdownItem>();
    private List<DropdownItem> EventRegistrations { get; set; } = new List<DropdownItem>();
    private bool _saving;
    private bool _isAdmin;
    private string _persistentTabId = "details";
    private HxOffcanvas _addEditVetNoteModal = default!;
    private List<string> _additionalErrors = new List<string>();
    private string Title => IsNew ? "Add Vet Note" : "Edit Vet Note";
    /// <summary>
    /// Add versus Update depends on this. After a successful add, LoadData reloads by the returned
    /// id, so the next save of the same note takes the Update path.
    /// </summary>
    private bool IsNew => VetNoteEditModel?.Id == null;
    private int _fileUploadProgressValue = 0;
    private bool _isUploading = false;
    public CropperComponent CropperComponent = default!;
    /// <summary>
    /// A ratio of 0.75 is width over height, so a crop 600 pixels wide is 800 pixels tall.
    /// </summary>
    private Options Options = new()
    {
        AspectRatio = 0.75m
    };
    private bool _cropperVisible = false;
    /// <summary>
    /// PreventSubmit and ShouldISubmit set and reset these two flags. An Enter key press makes the
    /// next ShouldISubmit call set shouldsubmit to false.
    /// </summary>
    public bool shouldsubmit { get; set; } = false;
    public bool entersubmit { get; set; } = false;
    private string downloadUrl = default!;

    private EditContext EditContext { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        VetNoteEditModel = new VetNoteEditModel();
        EditContext = new EditContext(VetNoteEditModel);
        var authState = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();
        // This first value comes only from the account-type claims. LoadData widens it for the
        // note's secretary.
        _isAdmin = authState.User.Claims.HasClaimAnyValue("AccountType", "Admin", "System Admin");
    }
    private async Task OnValidSubmit()
    {
        // A Denied status with an empty reason stops here, before _saving is set and before any
        // call to the server.
        if (string.IsNullOrEmpty(VetNoteEditModel.DenialReason) && VetNoteEditModel.Status == VetNoteStatus.Denied)
        {
            _additionalErrors.Clear();
            _additionalErrors.Add("Denial Reason is required when status is set to Denied");
            return;
        }
        _saving = true;
        _additionalErrors.Clear();
        var vetNoteServiceResponse = IsNew
                ? await VetNoteService.Add(VetNoteEditModel)
                : await VetNoteService.Update(VetNoteEditModel);
        if (vetNoteServiceResponse.HttpResponseMessage.IsSuccessStatusCode)
        {
            // Data is passed on as the note id. LoadData replaces the model and the EditContext,
            // so field messages from earlier attempts are dropped.
            await LoadData(vetNoteServiceResponse.Data);
        }
        else
        {
            // The list returned by the helper replaces the old errors. Field-level messages are
            // written onto the current EditContext.
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext, vetNoteServiceResponse);
        }
        _saving = false;
    }

    private async Task SaveAndClose()
    {
        if (EditContext == null)
            return;
        if (EditContext.Validate())
        {
            shouldsubmit = true;
            await OnValidSubmit();
            // OnValidSubmit reports failure through _additionalErrors and through field messages
            // on the EditContext, so a save counts as successful only when both are empty.
            if ((_additionalErrors == null || _additionalErrors.Count == 0) && !EditContext.GetValidationMessages().Any())
            {
                await HandleCloseClick();
            }
        }
    }

    protected async Task LoadData(string? id = null)
    {
        // A null id gives a blank model. An id that GetById cannot resolve also falls back to a
        // blank model through the ?? operator.
        VetNoteEditModel = id != null ? await VetNoteService.GetById(id) ?? new VetNoteEditModel() : new VetNoteEditModel();
        // The registration dropdown is scoped to the loaded note's EventId, so a new note uses the
        // model's default EventId.
        var eventRegistrationsDropdown = await EventRegistrationService.GetEventRegDropdownForEvent(VetNoteEditModel.EventId);
        EventRegistrations = eventRegistrationsDropdown ?? new List<DropdownItem>();
        var secretariesDropdown = await UserService.GetSecretariesDropdown(null);
        Secretaries = secretariesDropdown ?? new List<DropdownItem>();
        // The context must wrap the new model instance; otherwise validation would still check the
        // previous object.
        EditContext = new EditContext(VetNoteEditModel);
        var authState = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();
        string curUser = authState.User.GetId();
        // The assigned secretary gets the same editing rights as an admin. The flag is
        // recomputed here each time a note is loaded into this component.
        _isAdmin = authState.User.Claims.HasClaimAnyValue("AccountType", "Admin", "System Admin")
            || curUser == VetNoteEditModel.SecretaryId;
        // The assigned secretary gets the same editing rights as an admin. The flag is recomputed
        // each time a note is loaded into this component.
        StateHasChanged();
    }

    public async Task AddEdit(string? id = null)
    {
        _saving = false;
        // Before the offcanvas reference is set by rendering, nothing is loaded and the panel is
        // not shown.
        if (_addEditVetNoteModal == null)
            return;
        _additionalErrors.Clear();
        await LoadData(id);
        await _addEditVetNoteModal.ShowAsync();
    }

    public void PreventSubmit(KeyboardEventArgs ev)
    {
        if (ev.Key == "Enter")
        {
            entersubmit = true;
        }
    }

    /// <summary>
    /// Enter sets entersubmit, so this call turns shouldsubmit off. Any other path turns it on.
    /// Either way entersubmit is cleared, so each key press affects only one call.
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

    private async Task Delete()
    {
        _additionalErrors.Clear();
        var confirm = await MessageBox.ConfirmAsync("Delete Vet Note", "Are you sure you want to delete this vet note?");
        if (confirm)
        {
            // The id of the note currently loaded is deleted. On failure, the response's
            // AdditionalErrors replace the error list.
            var vetNoteServiceResponse = await VetNoteService.Delete(VetNoteEditModel.Id);
            if (vetNoteServiceResponse.HttpResponseMessage.IsSuccessStatusCode)
            {
                await HandleCloseClick();
            }
            else
            {
                _additionalErrors = vetNoteServiceResponse.AdditionalErrors;
            }
        }
    }

    private async Task HandleCloseClick()
    {
        if (_addEditVetNoteModal == null)
            return;
        // The panel is hidden before the parent is told, so the parent reacts after the close.
        await _addEditVetNoteModal.HideAsync();
        await ModalClosed.InvokeAsync();
    }

    #region Image

    [Inject] private UploadService UploadService { get; set; } = default!;

    TelerikUpload UploadRef { get; set; } = null!;

    public async void UploadOnSuccess(UploadSuccessEventArgs e)
    {
        //process response only for upload
        if (e.Operation == UploadOperationType.Upload)
        {
            var fileResult = JsonSerializer.Deserialize<UploadedFile>(e.Request.ResponseText, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });
            if (fileResult != null)
            {
                VetNoteEditModel.ImageId = fileResult.Id;
                VetNoteEditModel.ImageUrl = fileResult.Url;
                // Only the text before the first dot is kept, so a file called "dog.photo.jpg" is
                // stored as "dog".
                VetNoteEditModel.OriginalFileName = fileResult.OriginalFileName.Split('.')[0];
                // The cropper is pointed at the uploaded file's server name, not at the ImageUrl
                // set above.
                SetCropperUrl(fileResult.FileName);
                _cropperVisible = true;
                StateHasChanged();
            }
        }
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }

    public async Task UploadOnUpload(UploadEventArgs e)
    {
        _isUploading = true;
    }

    public async Task UploadOnProgress(UploadProgressEventArgs e)
    {
        // The progress value reported by the upload component is kept for display until success or
        // error resets it to zero.
        _fileUploadProgressValue = e.Progress;
    }

    public async Task UploadOnError(UploadErrorEventArgs e)
    {
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }
    private void SetCropperUrl(string fileName)
    {
        // The existing cropper is torn down and the previous object URL is revoked before
        // downloadUrl is changed to the new file.
        CropperComponent?.Destroy();
        CropperComponent?.RevokeObjectUrlAsync(downloadUrl);
        downloadUrl = NavigationManager.BaseUri + "api/download/DownloadPhoto?fileName=" + fileName;
        StateHasChanged();
    }
    private async Task CropImage()
    {
        // The cropped canvas is capped at 4096 pixels on each side, so a large source is scaled
        // down to that limit.
        int MaxSideUploadSize = 4096;
        var options = new GetCroppedCanvasOptions
        {
            MaxHeight = MaxSideUploadSize,
            MaxWidth = MaxSideUploadSize,
            ImageSmoothingQuality = ImageSmoothingQuality.High.ToEnumString()
        };
        var dataUrl = await CropperComponent!.GetCroppedCanvasDataURLAsync(options);
        var dataUrlHelper = new DataUrlHelper();
        // The stored base file name is set on the helper before the data URL is parsed, then the
        // helper is handed to the upload.
        dataUrlHelper.OriginalFileName = VetNoteEditModel.OriginalFileName;
        dataUrlHelper.Parse(dataUrl);
        var response = await UploadService.UploadPublicFileAsync(dataUrlHelper);
        // A null Data is treated as failure. The cropper stays visible, so the crop can be
        // retried.
        if (response.Data == null)
        {
            _additionalErrors.Add("The cropped image could not be uploaded.");
            StateHasChanged();
            return;
        }
        // The cropped upload's url and id replace those of the first upload.
        VetNoteEditModel.ImageUrl = response.Data.Url;
        VetNoteEditModel.ImageId = response.Data.Id;
        _cropperVisible = false;
        StateHasChanged();
    }

    private async Task EditCroppedImage()
    {
        // downloadUrl is only changed by SetCropperUrl, so re-editing reopens the cropper on the
        // last uploaded file rather than the cropped result.
        _cropperVisible = true;
        StateHasChanged();
    }
    #endregion
}
