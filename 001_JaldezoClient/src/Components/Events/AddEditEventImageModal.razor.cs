/*
 * A Blazor modal component that adds, edits or deletes an event image through EventImagesService.
 * AddEditAsync clears errors, hides the cropper, loads or creates the edit model and then shows
 * the modal. A Telerik upload fills the model's image fields and points the cropper at a download
 * URL for the uploaded file. CropImageAsync uploads the cropped canvas through UploadService and
 * swaps the model's Url and ImageId for that copy. OnValidSubmit saves and, on success, releases
 * the cropper and hides the modal; any failure is reported through _additionalErrors.
 */
using System.Net.Http.Headers;
using System.Text.Json;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.EventImages;
using Jaldezo.Client.Services.Api.Upload;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Models.EventImages;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Cropper.Blazor.Components;
using Cropper.Blazor.Extensions;
using Cropper.Blazor.Models;

namespace Jaldezo.Client.Components.Events;

public partial class AddEditEventImageModal : ComponentBase
{
    private HxModal? _addEditEventImageModal;
    private int urlCounter = 0;

    [Inject] private EventImagesService EventImagesService { get; set; } = default!;
    [Inject] protected IHxMessageBoxService MessageBox { get; set; } = default!;
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;

    [Parameter]
    public EventCallback ModalClosed { get; set; }

    private EventImageEditModel EventImageEditModel { get; set; } = new EventImageEditModel();

    /// <summary>
    /// A lookup by id that finds nothing falls back to a fresh model, so it also counts as new
    /// here.
    /// </summary>
    private bool IsNew => this.EventImageEditModel?.Id == null;

    private string Title => IsNew ? "Add Image" : "Edit Image";

    private List<string> MediaUrls = new List<string>();
    private List<string> _additionalErrors = new List<string>();
    private bool _saving = false;
    private int _fileUploadProgressValue = 0;
    private bool _isUploading = false;
    public CropperComponent CropperComponent = null!;
    /// <summary>
    /// Fixes the crop box to about 1.78 times as wide as it is tall, so a box 1780 pixels wide is
    /// 1000 pixels tall.
    /// </summary>
    private Options Options = new Options()
    {
        AspectRatio = 1.78M
    };
    private bool _cropperVisible = false;
    private bool _croppingImage = false;

    private async Task OnValidSubmit(EditContext editContext)
    {
        // Set before the service call and reset after either outcome.
        _saving = true;
        _additionalErrors.Clear();

        ApiResponse<string> response;
        if (IsNew)
        {
            response = await EventImagesService.AddAsync(EventImageEditModel);
        }
        else
        {
            response = await EventImagesService.UpdateAsync(EventImageEditModel);
        }

        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            // Releases the cropper and the object URL held in downloadUrl before the modal closes.
            CropperComponent?.Destroy();
            CropperComponent?.RevokeObjectUrlAsync(downloadUrl);
            await _addEditEventImageModal.HideAsync();
        }
        else
        {
            // Server validation errors are mapped onto the edit context, and the remaining
            // messages come back as a list for display.
            _additionalErrors = ApiResponseHelper.ProcessServerValidation<string>(editContext, response);
        }
        _saving = false;
        return;
    }

    protected async Task LoadDataAsync(int order, string? EventImageId = null, string? eventId = null)
    {
        if (EventImageId != null)
        {
            EventImageEditModel = await EventImagesService.GetByIdAsync(EventImageId) ?? new EventImageEditModel();
        }
        else 
        {
            EventImageEditModel = new EventImageEditModel();
        }

        if (IsNew)
        {
            EventImageEditModel.EventId  = eventId;
            EventImageEditModel.Order    = order;
            // The image at order 1 becomes the event's primary image by default.
            if (order == 1)
            {
                EventImageEditModel.PrimaryImage = true;
            }
        }
        else
        {
            // Takes the text after the last '/', so a Url ending in "/images/abc.jpg" yields
            // "abc.jpg" for the download endpoint; an existing image is expected to have a Url.
            var fileName = EventImageEditModel.Url!.Substring(EventImageEditModel!.Url!.LastIndexOf('/') + 1);
            SetCropperUrl(fileName);
        }


        StateHasChanged(); // Update UI
    }

    public async Task AddEditAsync(int order, string? EventImageId = null, string? eventId = null)
    {
        // Until the modal reference has been captured by a render, the call does nothing.
        if (_addEditEventImageModal == null)
        {
            return;
        }

        _additionalErrors.Clear();
        // Each open starts with the cropper hidden; an upload or EditCroppedImage makes it visible
        // again.
        _cropperVisible = false;

        await LoadDataAsync(order, EventImageId, eventId);
        await _addEditEventImageModal.ShowAsync();
    }

    private async Task DeleteAsync()
    {
        _additionalErrors.Clear();
        var response = await EventImagesService.DeleteAsync(EventImageEditModel.Id);
        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            await _addEditEventImageModal.HideAsync();
        }
        else
        {
            _additionalErrors = response.AdditionalErrors;
        }
    }

    #region FileUpload

    TelerikUpload UploadRef { get; set; }

    public async Task OpenFileUpload()
    {
        UploadRef.OpenSelectFilesDialog();
        return;
    }

    public async void UploadOnSuccess(UploadSuccessEventArgs e)
    {
        if (e.Operation == UploadOperationType.Upload)
        {
            // The upload response body is read as JSON, matching property names
            // case-insensitively.
            var uploadedFile = JsonSerializer.Deserialize<UploadedFile>(e.Request.ResponseText, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });

            if (uploadedFile != null)
            {
                EventImageEditModel.ImageId = uploadedFile.Id;
                EventImageEditModel.Url = uploadedFile.Url;
                // Keeps only the text before the first dot, so "my.photo.jpg" gives "my".
                EventImageEditModel.OriginalFileName = uploadedFile.OriginalFileName.Split('.')[0];
                SetCropperUrl(uploadedFile.FileName);

                await Task.Delay(200);
                _cropperVisible = true;

                StateHasChanged();
            }
        }

        // Progress and the uploading flag are reset whatever the operation type or parse result.
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }

    public async Task UploadOnUpload(UploadEventArgs e)
    {
        _isUploading = true;
        return;
    }

    public async Task UploadOnProgress(UploadProgressEventArgs e)
    {
        _fileUploadProgressValue = e.Progress;
        return;
    }

    public async Task UploadOnError(UploadErrorEventArgs e)
    {
        _fileUploadProgressValue = 0;
        _isUploading = false;
        return;
    }

    [Inject]
    private UploadService UploadService { get; set; } = default!;

    #endregion

    #region CropImage

    private string downloadUrl = null!;

    private void SetCropperUrl(string fileName)
    {
        // The old cropper and its object URL are released before downloadUrl is replaced, so the
        // previous URL is the one revoked.
        CropperComponent?.Destroy();
        CropperComponent?.RevokeObjectUrlAsync(downloadUrl);

        // With file name "abc.jpg" this is BaseUri followed by
        // "api/download/DownloadPhoto?fileName=abc.jpg".
        downloadUrl = NavigationManager.BaseUri + "api/download/DownloadPhoto?fileName=" + fileName;
        StateHasChanged(); // Update UI
    }

    private async Task CropImageAsync()
    {
        // Neither side of the cropped canvas may exceed 4096 pixels.
        const int outputSize = 4096;
        _croppingImage = true;
        StateHasChanged(); // Update UI

        // Yields for 100 ms after requesting a render of the busy state, before the canvas is
        // read.
        await Task.Delay(100);

        var options = new GetCroppedCanvasOptions
        {
            MaxHeight = outputSize,
            MaxWidth = outputSize,
            ImageSmoothingQuality = ImageSmoothingQuality.High.ToEnumString()
        };

        var croppedUrl = await CropperComponent.GetCroppedCanvasDataURLAsync(options);

        // The helper parses the data URL into upload content and carries the original file name
        // with it.
        var parsedUrl = new DataUrlHelper()
        {
            OriginalFileName = EventImageEditModel.OriginalFileName,
        };
        parsedUrl.Parse(croppedUrl);

        var croppedResponse = await UploadService.UploadPublicFileAsync(parsedUrl);

        // A null response, missing data or non-success status all count as failure; a generic
        // message is added when the server returns no errors.
        if (croppedResponse?.Data == null || croppedResponse.HttpResponseMessage?.IsSuccessStatusCode != true)
        {
            _additionalErrors = new List<string>(croppedResponse?.AdditionalErrors ?? new List<string>());
            if (_additionalErrors.Count == 0)
            {
                _additionalErrors.Add("The cropped image could not be uploaded.");
            }
            _croppingImage = false;
            StateHasChanged(); // Update UI
            return;
        }

        // The model now points at the cropped upload, replacing the ImageId and Url set by the
        // original upload.
        EventImageEditModel.Url = croppedResponse.Data.Url;
        EventImageEditModel.ImageId = croppedResponse.Data.Id;

        _croppingImage = false;
        _cropperVisible = false;
        StateHasChanged(); // Update UI
    }

    private void EditCroppedImage()
    {
        // Reopens the cropper on the current downloadUrl, which still refers to the uncropped
        // source.
        _cropperVisible = true;
        StateHasChanged(); // Update UI
    }

    #endregion
}
