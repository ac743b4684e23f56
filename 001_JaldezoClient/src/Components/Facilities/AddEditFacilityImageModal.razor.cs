/*
 * Drives a modal for adding or editing one facility image: a file upload, an in-browser crop step,
 * and save or delete calls to the facility image API. AddEditAsync loads the model and then shows
 * the modal. An upload success stores the returned image on the model and opens the cropper on a
 * download URL built for that file. Cropping uploads the cropped PNG and replaces the model's Url
 * and ImageId, after which the preview is shown and Save becomes enabled. The flags _saving,
 * _isUploading, _cropperVisible and _croppingImage are shared by the handlers and the render tree
 * to decide which controls, spinners and enabled states appear.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Services.Api.FacilityImages;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api;
using Jaldezo.Shared.Models.FacilityImages;
using Microsoft.AspNetCore.Authorization;
using Cropper.Blazor.Models;
using Cropper.Blazor.Extensions;
using Jaldezo.Client.Services.Api.Upload;
using Jaldezo.Shared.Entities;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using System.Text.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cropper.Blazor.Components;

namespace Jaldezo.Client.Components.Facilities;

public class AddEditFacilityImageModal : ComponentBase
{
    /// <summary>
    /// Bound as the EditForm model. LoadDataAsync replaces it, and the upload and crop handlers
    /// change its Url, ImageId and OriginalFileName in place.
    /// </summary>
    private FacilityImageEditModel FacilityImageEditModel { get; set; } = new FacilityImageEditModel();
    private List<string> MediaUrls = new List<string>();
    /// <summary>
    /// Set by the reference capture at the end of BuildRenderTree. It stays null until the first
    /// render, and both AddEditAsync and the body template check for that.
    /// </summary>
    private HxModal _addEditFacilityImageModal = default!;
    /// <summary>
    /// Server-side errors that do not map to a single field. They are rendered in the
    /// invalid-feedback block at the top of the form.
    /// </summary>
    private List<string> _additionalErrors = new ();
    private int urlCounter;
    [Inject] private FacilityImagesService FacilityImagesService { get; set; } = default!;
    [Inject] protected IHxMessageBoxService MessageBox { get; set; } = default!;
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Parameter] public EventCallback ModalClosed { get; set; }
    private bool _saving;
    private int _fileUploadProgressValue = 0;
    private bool _isUploading = false;
    /// <summary>
    /// Captured from the render tree only while _cropperVisible is true. Every use of it elsewhere
    /// goes through null-conditional calls, except CropImageAsync, which is only reachable from the
    /// button rendered next to the cropper.
    /// </summary>
    public CropperComponent CropperComponent;
    private bool _cropperVisible = false;
    private bool _croppingImage = false;
    /// <summary>
    /// Image source for the cropper. It is rebuilt by SetCropperUrl and passed to
    /// RevokeObjectUrlAsync before being replaced and after a successful save.
    /// </summary>
    string downloadUrl;

    /// <summary>
    /// Fixes the crop box ratio at 1.78 width to height, so a 1780 pixel wide crop is 1000 pixels
    /// tall.
    /// </summary>
    private Options Options = new Options
        {
            AspectRatio = 178.0M / 100.0M
        };
    /// <summary>
    /// A model without an Id is treated as new. This covers both an absent facilityImageId and a
    /// GetByIdAsync call that returned null.
    /// </summary>
    private bool IsNew => FacilityImageEditModel?.Id == null;

    private string Title => IsNew ? "Add Image" : "Edit Image";
    
    /// <summary>
    /// Runs only after data annotation validation passes. It adds or updates the image depending on
    /// IsNew.
    /// </summary>
    private async Task OnValidSubmit(EditContext editContext)
    {
        _saving = true;
        _additionalErrors.Clear();
        var response = IsNew ? await FacilityImagesService.AddAsync(FacilityImageEditModel) : await FacilityImagesService.UpdateAsync(FacilityImageEditModel);
        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            // The cropper is torn down before hiding so that its instance and the object URL do
            // not outlive the modal.
            CropperComponent?.Destroy();
            CropperComponent?.RevokeObjectUrlAsync(downloadUrl);
            await _addEditFacilityImageModal.HideAsync();
        }
        else
        {
            // On failure, field errors are pushed into the EditContext, and the leftover messages
            // go to _additionalErrors for display.
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(editContext, response);
        }
        _saving = false;
        
        
    }
    
    /// <summary>
    /// For an existing image, the model is fetched and the cropper source is pointed at the stored
    /// file. For a new image, the owning facility and position are set instead.
    /// </summary>
    protected async Task LoadDataAsync(int order, string? facilityImageId = null, string? facilityId = null)
    {
        FacilityImageEditModel = facilityImageId != null ? await FacilityImagesService.GetByIdAsync(facilityImageId) ?? new FacilityImageEditModel() : new FacilityImageEditModel();
        if (IsNew)
        {
            FacilityImageEditModel.FacilityId = facilityId!;
            FacilityImageEditModel.Order = order;
            // The image at position 1 becomes the primary image by default. Any other order leaves
            // PrimaryImage at its model default.
            if (order == 1)
            {
                FacilityImageEditModel.PrimaryImage = true;
            }
        }
        else
        {
            // Takes the text after the last slash of the stored Url as the file name. For example,
            // a Url ending in "/img/abc.png" yields "abc.png".
            var fileName = FacilityImageEditModel.Url.Substring(FacilityImageEditModel.Url.LastIndexOf('/') + 1); 
            SetCropperUrl(fileName);
        }
        StateHasChanged();
        
    }

    /// <summary>
    /// Entry point used to open the modal. It resets errors and hides the cropper so a previous
    /// session's state does not carry over, then loads data before showing.
    /// </summary>
    public async Task AddEditAsync(int order, string? facilityImageId = null, string? facilityId = null)
    {
        // Before the first render there is no modal instance to show, so the call does nothing.
        if (_addEditFacilityImageModal == null) return;
        _additionalErrors.Clear();
        _cropperVisible = false;
        await LoadDataAsync(order, facilityImageId, facilityId);
        await _addEditFacilityImageModal.ShowAsync();
    }

    

    /// <summary>
    /// The Delete button that calls this is only rendered when the model has a non-blank Id.
    /// </summary>
    private async Task DeleteAsync()
    {
        _additionalErrors.Clear();
        var response = await FacilityImagesService.DeleteAsync(FacilityImageEditModel.Id!);
        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            await _addEditFacilityImageModal.HideAsync();
        }
        else
        {
            _additionalErrors = response.AdditionalErrors;
        }
    }

    #region Document Uploading

    private TelerikUpload UploadRef { get; set; } = default!;

    /// <summary>
    /// Relies on UploadRef having been captured, which happens only once the form body has
    /// rendered.
    /// </summary>
    public async Task OpenFileUpload()
    {
        UploadRef.OpenSelectFilesDialog();
    }

    /// <summary>
    /// Called by TelerikUpload when an operation finishes. Only the Upload operation is handled.
    /// The progress and uploading flags are reset for every operation.
    /// </summary>
    public async void UploadOnSuccess(UploadSuccessEventArgs e)
    {
        if (e.Operation == Telerik.Blazor.UploadOperationType.Upload)
        {
          // The server's response text is read as an UploadedFile JSON object, matching property
          // names regardless of case.
          var uploadedFile = JsonSerializer.Deserialize<UploadedFile>(e.Request.ResponseText,new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
             if (uploadedFile is not null)
             {
                 FacilityImageEditModel.ImageId = uploadedFile.Id;
                 FacilityImageEditModel.Url = uploadedFile.Url;
                 // Keeps only the part before the first dot. For example, "beach.view.jpg" becomes
                 // "beach". This name is later given to DataUrlHelper for the cropped upload.
                 FacilityImageEditModel.OriginalFileName = uploadedFile.OriginalFileName.Split('.')[0];
                 SetCropperUrl(uploadedFile.FileName);
                 // Waits 200 ms between the re-render requested by SetCropperUrl and showing the
                 // cropper with the new source.
                 await Task.Delay(200);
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
        _fileUploadProgressValue = e.Progress;
    }

    public async Task UploadOnError(UploadErrorEventArgs e)
    {
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }

    [Inject]
    private UploadService UploadService { get; set; } = default!;
#endregion

    /// <summary>
    /// Destroys any current cropper and revokes the previous URL, then builds the new source from
    /// the app's base URI, the download endpoint path and the file name as a query value.
    /// </summary>
    private void SetCropperUrl(string fileName)
    {
        if (CropperComponent != null)
        {
            CropperComponent?.Destroy();
        }
        CropperComponent?.RevokeObjectUrlAsync(downloadUrl);
        downloadUrl = NavigationManager.BaseUri + "api/download/DownloadPhoto?fileName=" + fileName;
        StateHasChanged();
    }
    
    /// <summary>
    /// Produces the final image. It exports the current crop as a PNG data URL, uploads it as a
    /// public file, and on success swaps the model over to the uploaded file.
    /// </summary>
    private async Task CropImageAsync()
    {
        int maxWidth = 4096;
        _croppingImage = true;
        StateHasChanged();
        // Yields briefly so the spinner state set above can render before the export call starts.
        await Task.Delay(100);

        // Limits the exported canvas to 4096 pixels on each side, with high-quality smoothing.
        var options = new GetCroppedCanvasOptions
        {
            MaxHeight = maxWidth,
            MaxWidth = maxWidth,
            ImageSmoothingQuality = ImageSmoothingQuality.High.ToEnumString()
        };

        string minDataUrl = await CropperComponent.GetCroppedCanvasDataURLAsync(options, "image/png");
        var dataUrl = new DataUrlHelper() { OriginalFileName = FacilityImageEditModel.OriginalFileName };
        // Parses the data URL into the form UploadService expects, carrying the trimmed original
        // file name.
        dataUrl.Parse(minDataUrl);

        var fileResponse = await UploadService.UploadPublicFileAsync(dataUrl);
        // If the upload returns no data, the cropper stays open and the model keeps its previous
        // Url, so Save remains disabled.
        if (fileResponse?.Data == null)
        {
            _croppingImage = false;
            StateHasChanged();
            return;
        }
        FacilityImageEditModel.Url = fileResponse.Data!.Url;
        FacilityImageEditModel.ImageId = fileResponse.Data!.Id;
        _croppingImage = false;
        // Hiding the cropper switches the body to the image preview and allows Save to be enabled.
        _cropperVisible = false;
        StateHasChanged();
    }

    /// <summary>
    /// Reopens the cropper on the current downloadUrl. This is the uploaded source, not the cropped
    /// result.
    /// </summary>
    private void EditCroppedImage()
    {
        _cropperVisible = true;
        StateHasChanged();
    }

    /// <summary>
    /// Renders the modal manually. The body and footer are render fragments that read component
    /// state each time they render.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxModal>(0);
        builder.AddComponentParameter(1, "Title", Title);
        builder.AddComponentParameter(2, "Size", (ModalSize?)ModalSize.Small);
        builder.AddComponentParameter(3, "Centered", (bool?)true);
        builder.AddComponentParameter(4, "Fullscreen", (ModalFullscreen?)ModalFullscreen.LargeDown);
        builder.AddComponentParameter(5, "OnClosed", EventCallback.Factory.Create(this, ModalClosed));
        builder.AddAttribute(6, "BodyTemplate", (RenderFragment)(body =>
        {
            // The form renders only after the modal reference exists, so it is skipped on the very
            // first render.
            if (_addEditFacilityImageModal == null)
            {
                return;
            }

            body.OpenComponent<EditForm>(7);
            // This id ties the form to the footer's HxSubmit through FormId, because the footer
            // sits outside the form element.
            body.AddComponentParameter(8, "Id", "PropertyEventImageForm");
            body.AddComponentParameter(9, "Model", (object)FacilityImageEditModel);
            body.AddComponentParameter(10, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
            body.AddAttribute(11, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(12);
                form.CloseComponent();

                form.OpenElement(14, "div");
                // Bootstrap shows an invalid-feedback element only when it follows an is-invalid
                // sibling. This empty div makes the additional errors visible.
                form.AddMarkupContent(15, "<div class=\"is-invalid\"></div>");
                form.OpenElement(16, "div");
                form.AddAttribute(17, "class", "invalid-feedback");
                foreach (var error in _additionalErrors)
                {
                    form.OpenElement(18, "div");
                    form.AddContent(19, error);
                    form.CloseElement();
                }
                form.CloseElement();
                form.CloseElement();

                form.OpenElement(21, "div");
                form.AddAttribute(22, "class", "row gy-2");

                form.OpenElement(23, "div");
                form.AddAttribute(24, "class", "col-12 mb-3");
                form.OpenElement(25, "div");
                form.OpenComponent<TelerikUpload>(26);
                form.AddComponentParameter(27, "SaveUrl", "/api/file/UploadPublicFile");
                form.AddComponentParameter(28, "SaveField", "file");
                form.AddComponentParameter(29, "RemoveField", "fileToRemove");
                // Both lower-case and upper-case extensions are listed. The maximum size is
                // 20,480,000 bytes, and only one file is accepted at a time.
                form.AddComponentParameter(30, "AllowedExtensions", new List<string> { ".jpg", ".JPG", ".png", ".PNG", ".jpeg", ".JPEG", ".heic", ".HEIC", ".heif", ".HEIF" });
                form.AddComponentParameter(31, "MaxFileSize", (long?)20480000L);
                form.AddComponentParameter(32, "Multiple", false);
                form.AddComponentParameter(33, "OnSuccess", EventCallback.Factory.Create<UploadSuccessEventArgs>(this, UploadOnSuccess));
                form.AddComponentParameter(34, "OnProgress", EventCallback.Factory.Create<UploadProgressEventArgs>(this, UploadOnProgress));
                form.AddComponentParameter(35, "OnUpload", EventCallback.Factory.Create<UploadEventArgs>(this, UploadOnUpload));
                form.AddComponentParameter(36, "OnError", EventCallback.Factory.Create<UploadErrorEventArgs>(this, UploadOnError));
                form.AddAttribute(37, "SelectFilesButtonTemplate", (RenderFragment)(selectButton =>
                {
                    selectButton.OpenComponent<TelerikFontIcon>(38);
                    selectButton.AddComponentParameter(39, "Icon", (FontIcon?)FontIcon.Upload);
                    selectButton.CloseComponent();
                    selectButton.AddMarkupContent(40, "Select Image");
                }));
                form.AddComponentReferenceCapture(41, value => UploadRef = (TelerikUpload)value);
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();

                // The body shows either the cropper with a Crop button or, once a Url exists, a
                // preview with an Edit button. With neither, only the upload control appears.
                if (_cropperVisible)
                {
                    form.AddMarkupContent(42, "<div class=\"col-12 mb-2\" style=\"text-align:center\">Scroll to Adjust Image Size</div>");

                    form.OpenElement(43, "div");
                    form.AddAttribute(44, "class", "col-12 mb-3");
                    form.AddAttribute(45, "style", "width:97%; height:500px;");
                    form.OpenComponent<CropperComponent>(46);
                    form.AddComponentParameter(47, "Class", "cropper-container");
                    form.AddComponentParameter(48, "ErrorLoadImageClass", "cropper-error-load");
                    form.AddComponentParameter(49, "Src", downloadUrl);
                    form.AddComponentParameter(50, "Options", Options);
                    form.AddComponentReferenceCapture(51, value => CropperComponent = (CropperComponent)value);
                    form.CloseComponent();
                    form.CloseElement();

                    form.OpenElement(53, "div");
                    form.AddAttribute(54, "class", "col-12 mb-3 d-flex justify-content-center");
                    form.OpenComponent<HxButton>(55);
                    form.AddComponentParameter(56, "Color", (ThemeColor?)ThemeColor.Primary);
                    form.AddComponentParameter(57, "Text", "Crop Image");
                    form.AddComponentParameter(58, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ => await CropImageAsync()));
                    form.AddComponentParameter(59, "Spinner", (bool?)_croppingImage);
                    form.CloseComponent();
                    form.CloseElement();
                }
                else if (FacilityImageEditModel.Url != null)
                {
                    form.OpenElement(60, "div");
                    form.AddAttribute(61, "class", "col-12 mb-3 d-flex justify-content-center");
                    form.OpenElement(62, "img");
                    form.AddAttribute(63, "src", FacilityImageEditModel.Url);
                    form.AddAttribute(64, "class", "img-fluid");
                    form.AddAttribute(65, "style", "max-height:600px; max-width:700px;");
                    form.CloseElement();
                    form.CloseElement();

                    form.OpenElement(67, "div");
                    form.AddAttribute(68, "class", "col-12 mb-3 d-flex justify-content-center");
                    form.OpenComponent<HxButton>(69);
                    form.AddComponentParameter(70, "Color", (ThemeColor?)ThemeColor.Primary);
                    form.AddComponentParameter(71, "Text", "Edit Image");
                    form.AddComponentParameter(72, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => EditCroppedImage()));
                    form.CloseComponent();
                    form.CloseElement();
                }

                form.CloseElement();
            }));
            body.CloseComponent();
        }));
        builder.AddAttribute(73, "FooterTemplate", (RenderFragment)(footer =>
        {
            // Delete appears only for a saved image, meaning one whose Id is not blank.
            if (!string.IsNullOrWhiteSpace(FacilityImageEditModel.Id))
            {
                footer.OpenComponent<HxButton>(74);
                footer.AddComponentParameter(75, "Text", "Delete");
                footer.AddComponentParameter(76, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ => await DeleteAsync()));
                footer.AddComponentParameter(77, "Color", (ThemeColor?)ThemeColor.Danger);
                footer.AddComponentParameter(78, "Outline", (bool?)true);
                footer.AddComponentParameter(79, "Size", (ButtonSize?)ButtonSize.Small);
                footer.AddComponentParameter(80, "Icon", BootstrapIcon.Trash);
                footer.CloseComponent();
            }

            footer.OpenComponent<HxSubmit>(81);
            footer.AddComponentParameter(82, "Text", "Save");
            footer.AddComponentParameter(83, "CssClass", "ms-auto");
            footer.AddComponentParameter(84, "Size", (ButtonSize?)ButtonSize.Small);
            footer.AddComponentParameter(85, "Icon", BootstrapIcon.Floppy);
            footer.AddComponentParameter(86, "Spinner", (bool?)(_saving || _isUploading));
            // Save requires that no save or upload is running, that an image Url exists, and that
            // the cropper is closed, so an uncropped upload cannot be saved.
            footer.AddComponentParameter(87, "Enabled", (bool?)(!_saving && !_isUploading && FacilityImageEditModel.Url != null && !_cropperVisible));
            footer.AddComponentParameter(88, "FormId", "PropertyEventImageForm");
            footer.AddComponentParameter(89, "Color", (ThemeColor?)ThemeColor.Primary);
            footer.CloseComponent();
        }));
        // This capture feeds _addEditFacilityImageModal, which gates both AddEditAsync and the
        // body template.
        builder.AddComponentReferenceCapture(90, value => _addEditFacilityImageModal = (HxModal)value);
        builder.CloseComponent();
    }
}
