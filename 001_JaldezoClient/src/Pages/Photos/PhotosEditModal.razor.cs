/*
 * Provides an offcanvas form for adding or editing a photo record, with a file upload that fills
 * in the photo's file id and URL. A parent calls AddEditAsync with an id, or null for a new photo;
 * this shows the offcanvas, clears errors and loads the model, and IsNew and Title follow from
 * whether that model has an Id. A valid submit calls Add or Update on the photo service: success
 * hides the offcanvas, and failure turns the server validation into errors for the form. Delete
 * asks for confirmation before calling the service. The upload event handlers track a progress
 * value and an uploading flag, which are reset when an upload succeeds or fails.
 */
namespace Jaldezo.Client.Pages.Photos
{
    using Havit.Blazor.Components.Web.Bootstrap;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Web;
    using Jaldezo.Client.Services.Api.Photos;
    using Jaldezo.Shared.Models.Photos;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.FontIcons;

    [Authorize]
    public partial class PhotosEditModal : ComponentBase
    {
        private HxOffcanvas AddEditPhotoOffCanvas { get; set; }
        private PhotoEditModel PhotoEditModel { get; set; } = new PhotoEditModel();
        [Inject] private PhotoService PhotoService { get; set; }
        [Inject] protected IHxMessageBoxService MessageBox { get; set; }
        [Parameter] public EventCallback OffCanvasClosed { get; set; }
        private bool Saving { get; set; }
        private List<string> AdditionalErrors { get; set; } = new List<string>();
        private string Title => this.IsNew ? "Add Photo" : "Edit Photo";
        /// <summary>
        /// True when the model is null or has no Id, so after LoadDataAsync(null) the Title reads
        /// "Add Photo".
        /// </summary>
        private bool IsNew => this.PhotoEditModel?.Id == null;
        private string PersistentTabId = "details";

        protected override async Task OnInitializedAsync()
        {
        }

        private async Task OnValidSubmit(EditContext editContext)
        {
            this.Saving = true;

            this.AdditionalErrors.Clear();

            var response = this.IsNew
                ? await this.PhotoService.Add(this.PhotoEditModel)
                : await this.PhotoService.Update(this.PhotoEditModel);

            if (response.HttpResponseMessage.IsSuccessStatusCode)
            {
                await this.AddEditPhotoOffCanvas.HideAsync();
            }
            else
            {
                // On failure the offcanvas stays open, and the list returned from
                // ProcessServerValidation replaces the error list.
                this.AdditionalErrors = Helpers.ApiResponseHelper.ProcessServerValidation(
                    editContext,
                    response
                );
            }

            // Saving is cleared after either branch, once the awaited service call has returned.
            this.Saving = false;
        }

        protected async Task LoadDataAsync(string id)
        {
            // If GetById returns null, an empty model is used instead, so IsNew becomes true and a
            // later submit calls Add.
            this.PhotoEditModel = id == null
                ? new PhotoEditModel()
                : await this.PhotoService.GetById(id) ?? new PhotoEditModel();

            // Forces a re-render so the form picks up the replaced model.
            this.StateHasChanged();
        }

        public async Task AddEditAsync(string id)
        {
            // The offcanvas reference exists only after the component has rendered, so an earlier
            // call does nothing.
            if (this.AddEditPhotoOffCanvas == null)
            {
                return;
            }

            // The offcanvas opens before the data loads, so until LoadDataAsync finishes it still
            // shows the previous model.
            await this.AddEditPhotoOffCanvas.ShowAsync();

            this.AdditionalErrors.Clear();

            await this.LoadDataAsync(id);

            // The tab is reset to details each time the offcanvas opens.
            this.PersistentTabId = "details";
        }

        private async Task DeleteAsync()
        {
            this.AdditionalErrors.Clear();

            if (await this.MessageBox.ConfirmAsync(
                "Delete Photo",
                "Are you sure you want to delete this Photo?"))
            {
                // Uses the Id of the loaded model; on failure the errors are taken straight from
                // the response, without going through the edit context.
                var response = await this.PhotoService.Delete(this.PhotoEditModel.Id);

                if (response.HttpResponseMessage.IsSuccessStatusCode)
                {
                    await this.AddEditPhotoOffCanvas.HideAsync();
                }
                else
                {
                    this.AdditionalErrors = response.AdditionalErrors;
                }
            }
        }

        private async Task HandleCloseClick()
        {
            if (this.AddEditPhotoOffCanvas == null)
            {
                return;
            }

            // Only this close path runs the parent's OffCanvasClosed callback; a save or delete
            // that hides the offcanvas does not.
            await this.AddEditPhotoOffCanvas.HideAsync();
            await this.OffCanvasClosed.InvokeAsync();
        }

        // Upload ref for triggering the browse dialog
        private TelerikUpload UploadRef { get; set; }

        public async Task OpenFileUpload()
        {
            // UploadRef is set through the component reference in the markup.
            this.UploadRef.OpenSelectFilesDialog();
        }

        // ------------------------------------------------------------
        //  UPLOAD COMPONENT EVENTS
        // ------------------------------------------------------------

        public async void UploadOnSuccess(UploadSuccessEventArgs e)
        {
            if (e.Operation == UploadOperationType.Upload)
            {
                // The upload response text is parsed without regard to property name case, and the
                // file's Id and Url are copied into the model being edited.
                var result = System.Text.Json.JsonSerializer.Deserialize<Jaldezo.Shared.Entities.UploadedFile>(
                    e.Request.ResponseText,
                    new System.Text.Json.JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true
                    });

                if (result != null)
                {
                    this.PhotoEditModel.FileServiceId = result.Id;
                    this.PhotoEditModel.Url = result.Url;
                }
            }

            // This reset runs for every operation type, not only for uploads.
            this.fileUploadProgressValue = 0;
            this.isUploading = false;
        }

        private async Task UploadOnSelect(UploadSelectEventArgs e)
        {
            // No client-side validation needed - configured in AllowedExtensions and MaxFileSize
        }

        public async Task UploadOnUpload(UploadEventArgs e)
        {
            this.isUploading = true;
        }

        // ------------------------------------------------------------
        // Progress & error handlers
        // ------------------------------------------------------------

        private int fileUploadProgressValue = 0;
        private bool isUploading = false;

        public async Task UploadOnProgress(UploadProgressEventArgs e)
        {
            // Stores the progress value exactly as the component reports it.
            this.fileUploadProgressValue = e.Progress;
        }

        public async Task UploadOnError(UploadErrorEventArgs e)
        {
            this.fileUploadProgressValue = 0;
            this.isUploading = false;
        }
    }
}
