/*
 * Drives a modal that moves through three views: an event's no-show grid, a grid of one member's
 * no-show registrations, and an excuse-note form with image upload and cropping.
 * OpenNoShowModalAsync has to run first, because it stores the event and secretary ids that later
 * calls read. Choosing a member fills _selectedUserEventRegistrations, and a member with a single
 * registration goes straight to the form. An uploaded image is shown in the cropper, and the
 * cropped copy is uploaded again before OnValidSubmit saves the note. The pair _showGrid and
 * _showRegistrationGrid, together with title, decides which view is current.
 */
using System.Text.Json;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Upload;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Client.Services.Api.VetNotes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.VetNotes;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Cropper.Blazor.Components;
using Cropper.Blazor.Extensions;
using Cropper.Blazor.Models;
using Microsoft.AspNetCore.Components.Authorization;

namespace Jaldezo.Client.Components.Events;

public partial class NoShowsModal : ComponentBase
{
    [Parameter]
    public EventCallback ModalClosed { get; set; }
    
    [Inject]
    public EventRegistrationService EventRegistrationService { get; set; }

    [Inject]
    public VetNoteService VetNoteService { get; set; }
    
    [Inject]
    public UserService UserService { get; set; }
    
    private List<DropdownItem> EventRegistrations { get; set; } = new List<DropdownItem>();
    private List<DropdownItem> Secretaries { get; set; } = new List<DropdownItem>();
    
    private string EventId { get; set; }
    private string SecretaryId { get; set; }

    /// <summary>
    /// Note being edited; UploadVetNote replaces it with a new instance for each registration, so
    /// an earlier image or text never carries over.
    /// </summary>
    private VetNoteEditModel _selectedEventRegistrationVetNoteEditModel = new();
    /// <summary>
    /// Null until EditUserNoShows loads a member; while it is null,
    /// GetNoShowEventRegistrationGridData returns an empty page.
    /// </summary>
    private List<NoShowEventRegGridModel>? _selectedUserEventRegistrations;
    
    private bool _showGrid = true;
    private HxModal? _noShowsModal;
    
    /// <summary>
    /// UpdateNoteType switches these between vet and doctor wording; NoteType.Other leaves them as
    /// they were.
    /// </summary>
    private string _nameLabel = "Vet Name";
    private string _phoneLabel = "Vet Phone";
    private string _emailLabel = "Vet Email";
    private bool _saving;
    private bool _showRegistrationGrid;
    private bool _gridIsEmpty;

    /// <summary>
    /// Messages not tied to one field; on a failed save the server validation result replaces the
    /// whole list.
    /// </summary>
    private List<string> _additionalErrors = new();
    private string title = "No Shows";
    private bool _isForClose;
    
    [Inject] private IHxMessengerService MessengerService { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Runs after form validation and adds two rules: an image is required unless the type is
    /// Other, and Other requires a description.
    /// </summary>
    private async Task OnValidSubmit(EditContext editContext)
    {
        if (string.IsNullOrEmpty(_selectedEventRegistrationVetNoteEditModel.ImageId) && _selectedEventRegistrationVetNoteEditModel.Type != NoteType.Other)
        {
            _additionalErrors.Add("Please upload a picture of the Vet/Doctor note to submit.");
            return;
        }
        else if (string.IsNullOrEmpty(_selectedEventRegistrationVetNoteEditModel.Description) && _selectedEventRegistrationVetNoteEditModel.Type == NoteType.Other)
        {
            _additionalErrors.Add("A description is required for an excuse note with the type of other.");
            return;
        }
        
        _saving = true;
        // Errors are cleared only once both rules pass.
        _additionalErrors.Clear();

        var apiResponse = await VetNoteService.Add(_selectedEventRegistrationVetNoteEditModel);
        
        if (apiResponse.HttpResponseMessage.IsSuccessStatusCode)
        {
            // Runs only after the note has been stored, passing false and true as the
            // registration's flags.
            await EventRegistrationService.SetNoShowAndVetNoteForEventReg(_selectedEventRegistrationVetNoteEditModel.EventRegistrationId, false, true);
            
            // A member with several registrations returns to their list so the others can be
            // handled; for example, a count of 3 gives the registration grid titled with the first
            // row's UserName, otherwise the event grid.
            if (_selectedUserEventRegistrations.Count() > 1)
            {
                title = $"Event Registrations for {_selectedUserEventRegistrations[0].UserName}";
                _showRegistrationGrid = true;
                _showGrid = false;
            }
            else
            {
                title = "No Shows";
                _showRegistrationGrid = false;
                _showGrid = true;
            }
            
        }
        else
        {
            // Server messages are mapped onto the edit context, and the returned list becomes the
            // error list.
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(editContext, apiResponse);
        }
        _saving = false;
    }

    /// <summary>
    /// Loads every row for EventId in one call, so TotalCount is simply the loaded count;
    /// _gridIsEmpty lives outside the grid, hence the StateHasChanged call.
    /// </summary>
    public async Task<GridDataProviderResult<NoShowGridModel>> GetNoShowGridData()
    {
        var reservations = await EventRegistrationService.GetNoShowGridForEvent(EventId);

        if (reservations.Count <= 0)
        {
            _gridIsEmpty = true;
        }
        else
        {
            _gridIsEmpty = false;
        }
        StateHasChanged();

        return new GridDataProviderResult<NoShowGridModel>
        {
            Data = reservations.ToList(),
            TotalCount = reservations.Count
        };
    }
    /// <summary>
    /// Serves the member's cached registrations without a server call.
    /// </summary>
    public async Task<GridDataProviderResult<NoShowEventRegGridModel>> GetNoShowEventRegistrationGridData()
    {
        if (_selectedUserEventRegistrations == null)
        {
            return new GridDataProviderResult<NoShowEventRegGridModel>()
            {
                Data = new List<NoShowEventRegGridModel>(),
                TotalCount = 0
            };
        }
        return new GridDataProviderResult<NoShowEventRegGridModel>
        {
            Data = _selectedUserEventRegistrations.ToList(),
            TotalCount = _selectedUserEventRegistrations.Count
        };
    }

    public async Task UpdateNoteType(NoteType noteType)
    {
        // Stored on the model first, so the submit rules see the new type.
        _selectedEventRegistrationVetNoteEditModel.Type = noteType;
        if (noteType == NoteType.DoctorNote)
        {
            _phoneLabel = "Doctor Phone";
            _emailLabel = "Doctor Email";
            _nameLabel = "Doctor Name";
        }
        else if (noteType == NoteType.VetNote)
        {
            _nameLabel = "Vet Name";
            _phoneLabel = "Vet Phone";
            _emailLabel = "Vet Email";
        }
        StateHasChanged();
    }

    public async Task OpenNoShowModalAsync(string eventId, string secretaryId, bool isForClose)
    {
        // Does nothing until the modal reference has been bound.
        if (_noShowsModal is null)
        {
            return;
        }
        
        _additionalErrors.Clear();
        EventId = eventId;
        SecretaryId = secretaryId;
        _isForClose = isForClose;
        
        var eventRegDropdowns = await EventRegistrationService.GetEventRegDropdownForEvent(eventId);
        // A null dropdown result becomes an empty list, so later bindings never see null.
        EventRegistrations = eventRegDropdowns ?? new List<DropdownItem>();
        
        var secDropDown = await UserService.GetSecretariesDropdown(null);
        Secretaries = secDropDown ?? new List<DropdownItem>();

        await _noShowsModal.ShowAsync();
    }
    
    public async Task EditUserNoShows(string userId)
    {
        // Reads the EventId stored by OpenNoShowModalAsync; more than one row shows the list,
        // otherwise the form opens for the first row.
        _selectedUserEventRegistrations = await EventRegistrationService.GetMemberEventRegistrationNoShows(userId, EventId);
        
        if (_selectedUserEventRegistrations.Count > 1)
        {
            _showRegistrationGrid = true;
            _showGrid = false;
            title = $"Event Registrations for {_selectedUserEventRegistrations[0].UserName}";
        }
        else
        {
           await UploadVetNote(_selectedUserEventRegistrations[0].EventRegistrationId);
        }
        
    }
    
    public async Task UploadVetNote(string eventRegistrationId)
    {
        _showGrid = false;
        _showRegistrationGrid = false;
        // If the id is absent, FirstOrDefault yields null and the title ends without a name.
        title = $"Excuse Note Upload for {_selectedUserEventRegistrations.Where(m => m.EventRegistrationId == eventRegistrationId)?.FirstOrDefault()?.CallName}";
        // New note with PendingReview status and the secretary captured when the modal opened.
        _selectedEventRegistrationVetNoteEditModel = new VetNoteEditModel
        {
            EventRegistrationId = eventRegistrationId,
            SecretaryId = SecretaryId,
            Status = VetNoteStatus.PendingReview
        };
    }

    private async Task HandleCloseClick()
    {
        if (_noShowsModal is null)
        {
            return;
        }
        // Close the modal
        await _noShowsModal.HideAsync();
        // The parent is notified only after the modal is hidden.
        await ModalClosed.InvokeAsync();
    }

    private void GoBackToRegistrationGrid()
    {
        // Same view choice as after a successful save.
        if (_selectedUserEventRegistrations.Count() > 1)
        {
            title = $"Event Registrations for {_selectedUserEventRegistrations[0].UserName}";
            _showRegistrationGrid = true;
            _showGrid = false;
        }
        else
        {
            title = "No Shows";
            _showRegistrationGrid = false;
            _showGrid = true;
        }
    }
    
    private void GoBackToNoShowGrid()
    {
        title = "No Shows";
        _showRegistrationGrid = false;
        _showGrid = true;
    }

    /// <summary>
    /// Hides the modal without raising ModalClosed, unlike HandleCloseClick.
    /// </summary>
    private async void GoToEventReports()
    {
        if (_noShowsModal is null)
        {
            return;
        }

        await _noShowsModal.HideAsync();
    }
    
    private TelerikUpload UploadRef { get; set; }
    public async void UploadOnSuccess(UploadSuccessEventArgs e)
    {
        if (e.Operation == UploadOperationType.Upload)
        {
            // Reads the server's response body as an UploadedFile, ignoring property-name case.
            var uploadedFile = JsonSerializer.Deserialize<Shared.Entities.UploadedFile>(e.Request.ResponseText,new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            
            if (uploadedFile is not null)
            {
                _selectedEventRegistrationVetNoteEditModel.ImageId = uploadedFile.Id;
                _selectedEventRegistrationVetNoteEditModel.ImageUrl = uploadedFile.Url;
                // Keeps the name up to the first dot, so "note.scan.jpg" becomes "note"; CropImage
                // reuses it for the cropped upload.
                _selectedEventRegistrationVetNoteEditModel.OriginalFileName = uploadedFile.OriginalFileName.Split('.')[0];
                SetCropperUrl(uploadedFile.FileName);
                _cropperVisible = true;
                StateHasChanged();
            }
        }
        // Runs for every success callback, including non-upload operations.
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }
    
    private int _fileUploadProgressValue = 0;
    private bool _isUploading;
    /// <summary>
    /// Marks an upload as running until the success or error handler clears it.
    /// </summary>
    public async Task UploadOnUpload(UploadEventArgs e)
    {
        _isUploading = true;
    }

    public async Task UploadOnProgress(UploadProgressEventArgs e)
    {
        // Progress as reported by the upload component.
        _fileUploadProgressValue = e.Progress;
    }

    public async Task UploadOnError(UploadErrorEventArgs e)
    {
        // Resets the same state as the success path, so a failed upload leaves no progress shown.
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }
    
    [Inject]
    private UploadService? UploadService { get; set; }
    
    public CropperComponent CropperComponent;

    #region Cropper
    private bool _cropperVisible;
    /// <summary>
    /// An aspect ratio of 0.75 makes the crop box three wide for every four high, for example 600
    /// by 800.
    /// </summary>
    Cropper.Blazor.Models.Options Options = new Cropper.Blazor.Models.Options
    {
        AspectRatio = 0.75m
    };
    private string downloadUrl;
    private void SetCropperUrl(string fileName)
    {
        // The old cropper is destroyed and its object URL revoked before the new URL is set.
        CropperComponent?.Destroy();
        CropperComponent?.RevokeObjectUrlAsync(downloadUrl);
 
        // Built from the app's base URI, so the download resolves against the host serving the
        // client.
        downloadUrl = $"{NavigationManager.BaseUri}api/download/DownloadPhoto?fileName={fileName}";
        StateHasChanged();
    }

    private async Task CropImage()
    {
        // Caps the canvas at 4096 pixels per side; larger crops are scaled down to fit.
        const int maxSize = 4096;
        
        var options = new GetCroppedCanvasOptions
        {
            MaxHeight = maxSize,
            MaxWidth = maxSize,
            ImageSmoothingQuality = ImageSmoothingQuality.High.ToEnumString()
        };

        var base64 = await CropperComponent.GetCroppedCanvasDataURLAsync(options);

        var dataUrlHelper = new DataUrlHelper { OriginalFileName = _selectedEventRegistrationVetNoteEditModel.OriginalFileName};
        // Parses the data URL into a helper named after the original file, ready for upload.
        dataUrlHelper.Parse(base64);
        
        var uploadApiResponse = await UploadService!.UploadPublicFileAsync(dataUrlHelper);
        // On failure the cropper stays open and the raw upload's image stays on the note.
        if (uploadApiResponse?.Data is null)
        {
            _additionalErrors.Add("The cropped image could not be uploaded.");
            StateHasChanged();
            return;
        }
        // Replaces the raw upload's id and URL with the cropped copy's, so the saved note refers
        // to the cropped image.
        _selectedEventRegistrationVetNoteEditModel.ImageUrl = uploadApiResponse.Data.Url;
        _selectedEventRegistrationVetNoteEditModel.ImageId = uploadApiResponse.Data.Id;
        _cropperVisible = false;
        StateHasChanged();
    }

    private async Task EditCroppedImage()
    {
        // Reopens the cropper over the current downloadUrl so the crop can be redone.
        _cropperVisible = true;
        StateHasChanged();
    }

    #endregion
    
}
