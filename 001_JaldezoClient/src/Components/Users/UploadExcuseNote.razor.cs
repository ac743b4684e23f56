/*
 * A Blazor modal that lets staff attach an excuse note to a member's no-show event registrations.
 * OpenExcuseNoteModalAsync loads the member's no-shows and the secretary list, then shows the
 * modal in grid mode. Picking a row calls UploadVetNote, which swaps the body to a note form
 * backed by a fresh VetNoteEditModel. A Telerik upload posts the photo, a Cropper.Blazor crop
 * re-uploads a PNG and replaces the image fields, and OnValidSubmit saves the note and flags the
 * registration before returning to the grid. All steps share the edit model, the registration list
 * and the title, and the render methods redraw from those fields.
 */
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Text.Json;
using Cropper.Blazor.Components;
using Cropper.Blazor.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Upload;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Client.Services.Api.VetNotes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Users;
using Jaldezo.Shared.Models.VetNotes;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using Cropper.Blazor.Extensions;

namespace Jaldezo.Client.Components.Users
{
    /// <summary>
    /// Builds its markup by hand in BuildRenderTree rather than from Razor. All view state lives in
    /// the private fields below, so any handler that changes a field must cause a re-render, either
    /// by running as an EventCallback or by calling StateHasChanged, before the change shows.
    /// </summary>
    public class UploadExcuseNote : ComponentBase
    {
        #region Dependency Injection

        [Parameter] public EventCallback ModalClosed { get; set; }
        [Inject] public EventRegistrationService EventRegistrationService { get; set; }
        [Inject] public VetNoteService VetNoteService { get; set; }
        [Inject] public UserService UserService { get; set; }
        [Inject] IHxMessengerService MessengerService { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }
        #endregion

        #region Local Properties

        /// <summary>
        /// No-show rows for the member chosen in OpenExcuseNoteModalAsync. It stays null until that
        /// first call, and GetNoShowEventRegistrationGridData returns an empty grid in that case.
        /// </summary>
        List<NoShowEventRegGridModel> _selectedUserEventRegistrations;
        /// <summary>
        /// Filled by the component reference capture in BuildRenderTree after the first render.
        /// Methods that need the modal return early while it is still null.
        /// </summary>
        HxModal? _noShowsModal { get; set; }
        /// <summary>
        /// True while OnValidSubmit awaits the API. The footer buttons read it to show a spinner
        /// and disable themselves.
        /// </summary>
        bool _saving = false;
        string EventId { get; set; }
        string SecretaryId { get; set; }
        bool _gridIsEmpty = false;
        /// <summary>
        /// Options for the read-only registration select. UploadVetNote fills it from the chosen
        /// event.
        /// </summary>
        List<DropdownItem> EventRegistrations { get; set; }= new List<DropdownItem>();
        /// <summary>
        /// Options for the read-only secretary select. OpenExcuseNoteModalAsync fills it, using an
        /// empty list when the service returns null.
        /// </summary>
        List<DropdownItem> Secretaries { get; set; } = new List<DropdownItem>();
        /// <summary>
        /// The note being edited. UploadVetNote replaces it with a new instance each time, so
        /// nothing carries over from a previous registration.
        /// </summary>
        VetNoteEditModel _selectedEventRegistrationVetNoteEditModel { get; set; } = new VetNoteEditModel();
        /// <summary>
        /// Selects what the body and footer render. True shows the registration grid with a Close
        /// button; false shows the note form with Go Back and Save.
        /// </summary>
        private bool _showRegistrationGrid = true;
        /// <summary>
        /// The name, phone and email labels start in their Vet form and change only through
        /// UpdateNoteType.
        /// </summary>
        private string _nameLabel { get; set; } = "Vet Name";
        private string _phoneLabel { get; set; } = "Vet Phone";
        private string _emailLabel { get; set; } = "Vet Email";
        /// <summary>
        /// Client-side and server validation messages shown above the form. It is cleared at the
        /// start of each submit and each modal open.
        /// </summary>
        List<string> _additionalErrors { get; set; } = new List<string>();
        /// <summary>
        /// Used as the modal title. OpenExcuseNoteModalAsync, UploadVetNote,
        /// GoBackToRegistrationGrid and OnValidSubmit each rewrite it.
        /// </summary>
        private string title { get; set; } = "No Shows";
        bool _isForClose { get; set; } = false;
        #endregion

        #region Behavior

        /// <summary>
        /// Upload percentage from UploadOnProgress, rendered in the progress bar while _isUploading
        /// is true.
        /// </summary>
        int _fileUploadProgressValue { get; set; }
        bool _isUploading { get; set; } = false;
        TelerikUpload UploadRef { get; set; }
        /// <summary>
        /// Captured only while _cropperVisible is true, because the cropper is rendered only in
        /// that state. CropImage relies on it being set.
        /// </summary>
        public CropperComponent CropperComponent;
        /// <summary>
        /// True between a successful upload, or an Edit Image click, and a successful crop. While
        /// it is true, the cropper and Crop Image button replace the preview image.
        /// </summary>
        private bool _cropperVisible = false;
        /// <summary>
        /// The server download URL of the last uploaded original. CropImage does not change it, so
        /// Edit Image reopens the cropper on the uncropped original rather than the cropped result.
        /// </summary>
        private string downloadUrl { get; set; }

        /// <summary>
        /// Runs after the Telerik upload finishes. For an Upload operation, it reads the server's
        /// JSON reply case-insensitively into an UploadedFile, stores its id, URL and base file
        /// name on the note, and points the cropper at the file. The progress state is reset on
        /// every call, including non-Upload operations and null results.
        /// </summary>
        public async void UploadOnSuccess(UploadSuccessEventArgs e)
        {
            if (e.Operation is UploadOperationType.Upload)
            {
                UploadedFile result = JsonSerializer.Deserialize<UploadedFile>(e.Request.ResponseText, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                if (result != null)
                {
                    _selectedEventRegistrationVetNoteEditModel.ImageId = result.Id;
                    _selectedEventRegistrationVetNoteEditModel.ImageUrl = result.Url;
                    // Keeps only the text before the first dot. For example, "scan.front.jpg"
                    // gives "scan", which CropImage passes on as the file name of the cropped
                    // upload.
                    _selectedEventRegistrationVetNoteEditModel.OriginalFileName = result.OriginalFileName.Split('.')[0];
                    SetCropperUrl(result.FileName);
                    _cropperVisible = true;
                    // Needed because this handler changes _cropperVisible outside the normal
                    // render that follows an event callback.
                    this.StateHasChanged();
                }

            }

            _fileUploadProgressValue = 0;
            _isUploading = false;
        }

        /// <summary>
        /// Sets the flag that makes RenderNoteFormContent show the progress bar.
        /// </summary>
        public async Task UploadOnUpload(UploadEventArgs e)
        {
            _isUploading = true;
        }

        /// <summary>
        /// Stores the percentage that Telerik reports. The EventCallback wiring re-renders the bar
        /// after each report.
        /// </summary>
        public async Task UploadOnProgress(UploadProgressEventArgs e)
        {
            _fileUploadProgressValue = e.Progress;
        }

        /// <summary>
        /// Clears the progress state so the bar disappears after a failed upload. The note's image
        /// fields are left as they were.
        /// </summary>
        public async Task UploadOnError(UploadErrorEventArgs e)
        {
            _fileUploadProgressValue = 0;
            _isUploading = false;
        }

        [Inject] UploadService UploadService { get; set; }

        /// <summary>
        /// Cropper.js treats the aspect ratio as width divided by height, so 0.75 fixes the crop
        /// box at 3:4 portrait, for example 300 wide by 400 tall.
        /// </summary>
        private Options Options = new Options
        {
            AspectRatio = 0.75m,
        };


        /// <summary>
        /// Called for each new upload. It tears down the previous cropper instance and releases its
        /// old URL before the new URL is set. On the first upload, CropperComponent is still null
        /// and the null-conditional calls do nothing.
        /// </summary>
        private void SetCropperUrl(string fileName)
        {
            CropperComponent?.Destroy();
            CropperComponent?.RevokeObjectUrlAsync(downloadUrl);

            downloadUrl = NavigationManager.BaseUri + "api/download/DownloadPhoto?fileName=" + fileName;

            this.StateHasChanged();
        }

        /// <summary>
        /// Exports the current crop box as a PNG data URL, parses it into a DataUrlHelper that
        /// keeps the original base name, and uploads it as a new public file. On success, the note
        /// points at the cropped file and the preview replaces the cropper. On failure, an error is
        /// added and the cropper stays open so the user can try again.
        /// </summary>
        private async Task CropImage()
        {
            // Caps the exported canvas on each side. A larger crop is scaled down so that neither
            // side exceeds 4096 pixels.
            int maxDimension = 4096;

            GetCroppedCanvasOptions options = new()
            {
                MaxHeight = maxDimension,
                MaxWidth = maxDimension,
                ImageSmoothingQuality = Cropper.Blazor.Extensions.EnumExtensions.ToEnumString(ImageSmoothingQuality.High),
            };

            // The PNG type and a quality of 1 ask for a full-quality export. Cropper.Blazor
            // returns this as a base64 data URL string.
            var data = await CropperComponent.GetCroppedCanvasDataURLAsync(options, "image/png", 1);


            var dataUrlHelper = new DataUrlHelper { OriginalFileName = _selectedEventRegistrationVetNoteEditModel.OriginalFileName };
            dataUrlHelper.Parse(data);

            var uploadResult = await UploadService.UploadPublicFileAsync(dataUrlHelper);
            if (uploadResult.Data == null)
            {
                _additionalErrors.Add("The cropped image could not be uploaded.");
                this.StateHasChanged();
                return;
            }

            // This overwrites the values set in UploadOnSuccess.
            _selectedEventRegistrationVetNoteEditModel.ImageUrl = uploadResult.Data.Url;
            _selectedEventRegistrationVetNoteEditModel.ImageId = uploadResult.Data.Id;

            _cropperVisible = false;
            this.StateHasChanged();
        }

        /// <summary>
        /// Shows the cropper again. Because downloadUrl still holds the original upload, the new
        /// crop starts from the full image.
        /// </summary>
        private async Task EditCroppedImage()
        {
            _cropperVisible = true;
            this.StateHasChanged();
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Runs only after the DataAnnotations validator passes, then applies two cross-field
        /// rules. Any type other than Other needs an uploaded image, and type Other needs a
        /// description. For example, a Vet note without an image stops at the first message and
        /// nothing is sent. On success, the registration is flagged and the modal returns to grid
        /// mode. On failure, the server's validation results replace the error list.
        /// </summary>
        private async Task OnValidSubmit(EditContext editContext)
        {
            _additionalErrors.Clear();
            if (string.IsNullOrEmpty(_selectedEventRegistrationVetNoteEditModel.ImageId) && _selectedEventRegistrationVetNoteEditModel.Type != NoteType.Other)
            {
                _additionalErrors.Add("Please upload a picture of the Vet/Doctor note to submit.");
                return;
            }

            if (string.IsNullOrEmpty(_selectedEventRegistrationVetNoteEditModel.Description) && _selectedEventRegistrationVetNoteEditModel.Type == NoteType.Other)
            {
                _additionalErrors.Add("A description is required for an excuse note with the type of other.");
                return;
            }
            _saving = true;
            // The registration update below runs only after the note itself has been saved
            // successfully.
            var apiResponse = await VetNoteService.Add(_selectedEventRegistrationVetNoteEditModel);
            if (apiResponse.HttpResponseMessage.IsSuccessStatusCode)
            {
                // Passes the note's registration id with the flags false and true. The grid list
                // is not reloaded afterwards, so it still shows the rows fetched at open.
                await EventRegistrationService.SetNoShowAndVetNoteForEventReg(_selectedEventRegistrationVetNoteEditModel.EventRegistrationId, false, true);
                _showRegistrationGrid = true;
                // Reads the user name from the first loaded row, so it relies on the list that was
                // fetched when the modal opened.
                title = "Event Registrations for " + _selectedUserEventRegistrations[0].UserName;
            }
            else
            {
                // Replaces the list object rather than adding to it, so the client-side messages
                // cleared above stay gone.
                _additionalErrors = ApiResponseHelper.ProcessServerValidation(editContext, apiResponse);
            }

            _saving = false;
        }
        #endregion

        #region Grid data retrieval

        /// <summary>
        /// Fetches no-shows for EventId and wraps them as a single grid page whose total equals the
        /// row count. It sets _gridIsEmpty when the service returns no rows.
        /// </summary>
        public async Task<GridDataProviderResult<NoShowGridModel>> GetNoShowGridData()
        {
            var list = await EventRegistrationService.GetNoShowGridForEvent(EventId);
            if (list.Count == 0)
            {
                _gridIsEmpty = true;
            }
            return new GridDataProviderResult<NoShowGridModel>
            {
                Data = list.ToList(),
                TotalCount = list.Count
            };
        }

        /// <summary>
        /// The HxGrid data provider for grid mode. It ignores the paging request and returns every
        /// loaded row as a copy, or an empty result before any member has been opened.
        /// </summary>
        public async Task<GridDataProviderResult<NoShowEventRegGridModel>> GetNoShowEventRegistrationGridData()
        {
            if (_selectedUserEventRegistrations == null)
            {
                return new GridDataProviderResult<NoShowEventRegGridModel>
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
        #endregion

        /// <summary>
        /// Stores the chosen type and switches the contact labels. Doctor and Vet set their own
        /// wording. Other leaves the labels unchanged, because RenderNoteFormContent hides those
        /// fields for Other.
        /// </summary>
        public async Task UpdateNoteType(NoteType noteType)
        {
            _selectedEventRegistrationVetNoteEditModel.Type = noteType;
            if (noteType == NoteType.Doctor)
            {
                _phoneLabel = "Doctor Phone";
                _emailLabel = "Doctor Email";
                _nameLabel = "Doctor Name";
            }
            else if (noteType == NoteType.Vet)
            {
                _nameLabel = "Vet Name";
                _phoneLabel = "Vet Phone";
                _emailLabel = "Vet Email";

            }
            // The change comes through the select's ValueChanged, and this call forces the new
            // labels and field visibility to render.
            this.StateHasChanged();
        }

        /// <summary>
        /// Entry point for callers. It does nothing until the modal reference exists, that is,
        /// until after the first render. Otherwise it clears old errors, loads this user's no-show
        /// registrations and the secretary list, renders the new title and data, and only then
        /// shows the modal.
        /// </summary>
        public async Task OpenExcuseNoteModalAsync(string userId)
        {
            if (_noShowsModal == null)
            {
                return;
            }
            _additionalErrors.Clear();
            _selectedUserEventRegistrations = await EventRegistrationService.GetMemberRegistrationNoShows(userId);
            // An empty list leaves the name out, and the modal opens with its empty list.
            title = "No Shows for " + _selectedUserEventRegistrations.FirstOrDefault()?.UserName;
            // A null result from the service becomes an empty list, so the secretary select always
            // gets a non-null data source.
            List<DropdownItem>? secretaryDropdown = await UserService.GetSecretariesDropdown();
            Secretaries = secretaryDropdown ?? new List<DropdownItem>();
            // Renders the new title and lists before ShowAsync, so the modal does not first appear
            // with the previous member's data.
            this.StateHasChanged();
            await _noShowsModal.ShowAsync();
        }

        /// <summary>
        /// Called from a grid row's name or upload icon. It switches the body to the form, loads
        /// the registration options for that row's event, titles the modal with the dog and event,
        /// and starts a new note. The new note carries the registration id and the row's secretary,
        /// with its status preset to Approved.
        /// </summary>
        public async Task UploadVetNote(string eventRegistrationId)
        {
            _showRegistrationGrid = false;
            // Finds the row by registration id in the list loaded at open. The id comes from a row
            // of that same list.
            NoShowEventRegGridModel selectedReg = _selectedUserEventRegistrations.Where(m => m.EventRegistrationId == eventRegistrationId).FirstOrDefault();
            List<DropdownItem> eventRegistationsDropdown = await EventRegistrationService.GetEventRegDropdownForEvent(selectedReg.EventId);
            EventRegistrations = eventRegistationsDropdown ?? new List<DropdownItem>();
            title = "Excuse Note Upload for " + selectedReg.CallName + " at " + selectedReg.EventName;
            _selectedEventRegistrationVetNoteEditModel = new VetNoteEditModel
            {
                EventRegistrationId = eventRegistrationId,
                SecretaryId = selectedReg.SecretaryId,
                Status = VetNoteStatus.Approved
            };


        }

        /// <summary>
        /// The way out of the modal from the grid footer, since BuildRenderTree hides the header
        /// close button, turns off Escape and uses a static backdrop.
        /// </summary>
        private async Task HandleCloseClick()
        {

            if (_noShowsModal == null)
            {
                return;
            }
            await _noShowsModal.HideAsync();
        }

        /// <summary>
        /// Returns to grid mode without saving. The edit model is left as it is until the next
        /// UploadVetNote replaces it.
        /// </summary>
        private void GoBackToRegistrationGrid()
        {
            // Takes the user name from the first loaded row, the same row that OnValidSubmit
            // reads.
            title = "No Shows for " + _selectedUserEventRegistrations[0].UserName;
            _showRegistrationGrid = true;
        }

        #region Rendering

        /// <summary>
        /// Renders only the HxModal shell. The body and footer are passed as render fragments, so
        /// they are rebuilt from the current fields whenever the modal renders. The sequence
        /// numbers must stay fixed per source position, because Blazor's diffing matches attributes
        /// and frames by them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxModal>(0);
            builder.AddAttribute(1, "Title", title);
            builder.AddAttribute(2, "Size", ModalSize.Small);
            builder.AddAttribute(3, "Centered", true);
            // Takes the full screen on small screens and below, and stays a small centered dialog
            // on larger ones.
            builder.AddAttribute(4, "Fullscreen", ModalFullscreen.SmallDown);
            builder.AddAttribute(5, "ShowCloseButton", false);
            builder.AddAttribute(6, "CloseOnEscape", false);
            builder.AddAttribute(7, "Backdrop", ModalBackdrop.Static);
            builder.AddAttribute(8, "BodyTemplate", (RenderFragment)RenderModalBody);
            builder.AddAttribute(9, "FooterTemplate", (RenderFragment)RenderModalFooter);
            // Captures the live HxModal so OpenExcuseNoteModalAsync and HandleCloseClick can call
            // ShowAsync and HideAsync on it.
            builder.AddComponentReferenceCapture(10, value => _noShowsModal = (HxModal)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders nothing until the modal reference has been captured, then picks the grid or the
        /// form from _showRegistrationGrid.
        /// </summary>
        private void RenderModalBody(RenderTreeBuilder builder)
        {
            if (_noShowsModal == null)
            {
                return;
            }

            if (_showRegistrationGrid)
            {
                RenderRegistrationGrid(builder);
            }
            else
            {
                RenderNoteForm(builder);
            }
        }

        /// <summary>
        /// Renders the member's no-shows in one striped, responsive grid with row selection turned
        /// off.
        /// </summary>
        private void RenderRegistrationGrid(RenderTreeBuilder builder)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "row gy-2");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "position-relative");
            builder.OpenComponent<HxGrid<NoShowEventRegGridModel>>(24);
            // The grid's paging request is ignored, because the provider always returns the full
            // loaded list.
            builder.AddAttribute(25, "DataProvider", new GridDataProviderDelegate<NoShowEventRegGridModel>(request => GetNoShowEventRegistrationGridData()));
            // A page size this large keeps every loaded no-show row on one page, matching the
            // provider that returns them all at once.
            builder.AddAttribute(26, "PageSize", 10000);
            builder.AddAttribute(27, "Responsive", true);
            builder.AddAttribute(28, "Striped", true);
            builder.AddAttribute(29, "SelectionEnabled", false);
            builder.AddAttribute(30, "Columns", (RenderFragment)RenderRegistrationGridColumns);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds five columns: a clickable dog name, the Jaldezo number, missed splashes, the
        /// event name, and an upload icon. Both the name and the icon open the note form for that
        /// row's registration.
        /// </summary>
        private void RenderRegistrationGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxGridColumn<NoShowEventRegGridModel>>(40);
            builder.AddAttribute(41, "HeaderCssClass", "fw-bold text-muted");
            builder.AddAttribute(42, "ItemCssClass", "title-name-col");
            builder.AddAttribute(43, "HeaderText", "Dog Name");
            builder.AddAttribute(44, "ItemTemplate", (RenderFragment<NoShowEventRegGridModel>)(registration => itemBuilder =>
            {
                itemBuilder.OpenElement(45, "div");
                itemBuilder.AddAttribute(46, "class", "custom-ellipsis hover-link");
                itemBuilder.AddAttribute(47, "style", "cursor: pointer;");
                // Each row's lambda captures that row's registration, so the click opens the form
                // for the correct EventRegistrationId.
                itemBuilder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UploadVetNote(registration.EventRegistrationId)));
                itemBuilder.AddContent(49, registration.CallName);
                itemBuilder.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<HxGridColumn<NoShowEventRegGridModel>>(50);
            builder.AddAttribute(51, "HeaderCssClass", "fw-bold text-muted");
            builder.AddAttribute(52, "ItemCssClass", "title-name-col");
            builder.AddAttribute(53, "HeaderText", "Jaldezo Id");
            // Numeric values are turned into text with ToString, because ItemTextSelector expects
            // a string.
            builder.AddAttribute(54, "ItemTextSelector", (Func<NoShowEventRegGridModel, string>)(s => s.JaldezoNumber.ToString()));
            builder.CloseComponent();

            builder.OpenComponent<HxGridColumn<NoShowEventRegGridModel>>(60);
            builder.AddAttribute(61, "HeaderCssClass", "fw-bold text-muted");
            builder.AddAttribute(62, "ItemCssClass", "title-name-col");
            builder.AddAttribute(63, "HeaderText", "Missed Splashes");
            builder.AddAttribute(64, "ItemTextSelector", (Func<NoShowEventRegGridModel, string>)(s => s.MissedSplashes.ToString()));
            builder.CloseComponent();

            builder.OpenComponent<HxGridColumn<NoShowEventRegGridModel>>(70);
            builder.AddAttribute(71, "HeaderCssClass", "fw-bold text-muted");
            builder.AddAttribute(72, "ItemCssClass", "title-name-col");
            builder.AddAttribute(73, "HeaderText", "Event Name");
            builder.AddAttribute(74, "ItemTextSelector", (Func<NoShowEventRegGridModel, string>)(s => s.EventName));
            builder.CloseComponent();

            builder.OpenComponent<HxGridColumn<NoShowEventRegGridModel>>(80);
            builder.AddAttribute(81, "HeaderCssClass", "fw-bold text-muted");
            builder.AddAttribute(82, "ItemCssClass", "title-name-col");
            // This column has no header text. It holds only the centered upload icon with its
            // tooltip.
            builder.AddAttribute(83, "ItemTemplate", (RenderFragment<NoShowEventRegGridModel>)(registration => itemBuilder =>
            {
                itemBuilder.OpenElement(84, "div");
                itemBuilder.AddAttribute(85, "class", "d-flex justify-content-center");
                itemBuilder.OpenComponent<HxTooltip>(86);
                itemBuilder.AddAttribute(87, "Text", "Upload Excuse Note");
                itemBuilder.AddAttribute(88, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<HxIcon>(89);
                    tooltipBuilder.AddAttribute(90, "Icon", (IconBase)BootstrapIcon.CloudUpload);
                    tooltipBuilder.AddAttribute(91, "style", "cursor: pointer;");
                    tooltipBuilder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs args) => UploadVetNote(registration.EventRegistrationId)));
                    tooltipBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
                itemBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The form's Id must match the FormId of the HxSubmit in the footer, because the footer
        /// renders outside this form element. Submitting runs the DataAnnotations checks and then
        /// OnValidSubmit.
        /// </summary>
        private void RenderNoteForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(100);
            builder.AddAttribute(101, "Id", "VetNoteUploadForm");
            builder.AddAttribute(102, "Model", (object)_selectedEventRegistrationVetNoteEditModel);
            builder.AddAttribute(103, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
            // The EditContext given by EditForm is not used here, and the content comes from
            // RenderNoteFormContent.
            builder.AddAttribute(104, "ChildContent", (RenderFragment<EditContext>)(editContext => RenderNoteFormContent));
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws the note form from the current edit model. The pieces are the error block, the
        /// note type select, the upload with its progress bar, either the cropper or the image
        /// preview, the read-only registration and secretary selects, the contact fields for
        /// non-Other types, and the rich-text description.
        /// </summary>
        private void RenderNoteFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(110);
            builder.CloseComponent();

            builder.OpenElement(111, "div");
            // Bootstrap shows an .invalid-feedback element only when a preceding sibling has
            // .is-invalid. This empty marker makes the error list below always visible.
            builder.AddMarkupContent(112, "<div class=\"is-invalid\"></div>");
            builder.OpenElement(113, "div");
            builder.AddAttribute(114, "class", "invalid-feedback");
            // Each error gets its own div. Reusing the same sequence numbers inside the loop is
            // allowed, because each iteration yields a separate frame.
            foreach (string error in _additionalErrors)
            {
                builder.OpenElement(115, "div");
                builder.AddContent(116, error);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "row gy-2");

            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", "col-4 mb-3");
            builder.OpenComponent<HxSelect<NoteType, DropdownItem<NoteType>>>(124);
            builder.AddAttribute(125, "Value", _selectedEventRegistrationVetNoteEditModel.Type);
            // Every bound input gets a ValueExpression, which the EditForm needs to link each
            // field to its validation messages.
            builder.AddAttribute(126, "ValueExpression", (Expression<Func<NoteType>>)(() => _selectedEventRegistrationVetNoteEditModel.Type));
            builder.AddAttribute(127, "ValueChanged", EventCallback.Factory.Create<NoteType>(this, noteType => UpdateNoteType(noteType)));
            builder.AddAttribute(128, "Label", "Note Type");
            builder.AddAttribute(129, "LabelCssClass", "small text-muted");
            // The options come from the shared NoteTypes list. Its order is kept because AutoSort
            // is off, and Nullable is off so the select always holds a type.
            builder.AddAttribute(130, "Data", (IEnumerable<DropdownItem<NoteType>>)NoteTypes.NoteTypesList);
            builder.AddAttribute(131, "TextSelector", (Func<DropdownItem<NoteType>, string>)(p => p.Name));
            builder.AddAttribute(132, "ValueSelector", (Func<DropdownItem<NoteType>, NoteType>)(p => p.Value));
            builder.AddAttribute(133, "Nullable", false);
            builder.AddAttribute(134, "AutoSort", false);
            builder.AddAttribute(135, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(140, "div");
            builder.AddAttribute(141, "class", "col-12");
            builder.OpenElement(142, "div");
            builder.AddAttribute(143, "class", "mb-2");
            builder.OpenComponent<TelerikUpload>(144);
            // The upload posts the chosen file as the "file" form field to the server.
            // UploadOnSuccess then reads the JSON reply.
            builder.AddAttribute(145, "SaveUrl", "/api/file/UploadPublicFile");
            builder.AddAttribute(146, "SaveField", "file");
            builder.AddAttribute(147, "RemoveField", "fileToRemove");
            // Each extension is listed in lower and upper case, covering images named either way.
            builder.AddAttribute(148, "AllowedExtensions", new List<string> { ".jpg", ".JPG", ".png", ".PNG", ".jpeg", ".JPEG", ".heic", ".HEIC", ".heif", ".HEIF" });
            // MaxFileSize is given in bytes, so this allows files up to 20,480,000 bytes.
            builder.AddAttribute(149, "MaxFileSize", 20480000L);
            // Only one file at a time is allowed, since the note holds a single ImageId and
            // ImageUrl.
            builder.AddAttribute(150, "Multiple", false);
            builder.AddAttribute(151, "OnSuccess", EventCallback.Factory.Create<UploadSuccessEventArgs>(this, UploadOnSuccess));
            builder.AddAttribute(152, "OnProgress", EventCallback.Factory.Create<UploadProgressEventArgs>(this, UploadOnProgress));
            builder.AddAttribute(153, "OnUpload", EventCallback.Factory.Create<UploadEventArgs>(this, UploadOnUpload));
            builder.AddAttribute(154, "OnError", EventCallback.Factory.Create<UploadErrorEventArgs>(this, UploadOnError));
            builder.AddAttribute(155, "SelectFilesButtonTemplate", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.OpenComponent<TelerikFontIcon>(156);
                buttonBuilder.AddAttribute(157, "Icon", FontIcon.Upload);
                buttonBuilder.CloseComponent();
                buttonBuilder.AddMarkupContent(158, "\r\n                                        Select Image\r\n                                    ");
            }));
            builder.AddComponentReferenceCapture(159, value => UploadRef = (TelerikUpload)value);
            builder.CloseComponent();
            builder.CloseElement();

            // The progress bar exists only between UploadOnUpload and the success or error
            // handler.
            if (_isUploading)
            {
                builder.OpenComponent<HxProgress>(160);
                builder.AddAttribute(161, "CssClass", "mb-2");
                builder.AddAttribute(162, "ChildContent", (RenderFragment)(progressBuilder =>
                {
                    progressBuilder.OpenComponent<HxProgressBar>(163);
                    progressBuilder.AddAttribute(164, "Value", (float)_fileUploadProgressValue);
                    progressBuilder.AddAttribute(165, "Animated", true);
                    // Formats the percentage with no decimals, so a progress value of 42 shows as
                    // "42%".
                    progressBuilder.AddAttribute(166, "Label", _fileUploadProgressValue.ToString("F0") + "%");
                    progressBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // The cropper and the preview exclude each other. When neither the cropper is open nor
            // an image URL is set, neither is shown.
            if (_cropperVisible)
            {
                builder.OpenElement(170, "div");
                builder.AddAttribute(171, "class", "col-12 mb-3");
                // The container gets a fixed height so Cropper.js has a size to lay the image out
                // in.
                builder.AddAttribute(172, "style", "width:100%; height:300px;");
                builder.OpenComponent<CropperComponent>(173);
                builder.AddAttribute(174, "Class", "cropper-container");
                builder.AddAttribute(175, "ErrorLoadImageClass", "cropper-error-load");
                builder.AddAttribute(176, "Src", downloadUrl);
                builder.AddAttribute(177, "Options", Options);
                // The reference is captured anew each time the cropper renders, because hiding it
                // disposes the previous instance.
                builder.AddComponentReferenceCapture(178, value => CropperComponent = (CropperComponent)value);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(179, "div");
                builder.AddAttribute(180, "class", "col-12 mb-3 d-flex justify-content-center");
                builder.OpenComponent<HxButton>(181);
                builder.AddAttribute(182, "Color", ThemeColor.Primary);
                builder.AddAttribute(183, "Text", "Crop Image");
                builder.AddAttribute(184, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CropImage));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else if (!string.IsNullOrWhiteSpace(_selectedEventRegistrationVetNoteEditModel.ImageUrl))
            {
                builder.OpenElement(185, "div");
                builder.AddAttribute(186, "class", "col-12 mb-3 d-flex justify-content-center");
                builder.OpenElement(187, "img");
                builder.AddAttribute(188, "src", _selectedEventRegistrationVetNoteEditModel.ImageUrl);
                builder.AddAttribute(189, "class", "img-fluid");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(190, "div");
                builder.AddAttribute(191, "class", "col-12 mb-3 d-flex justify-content-center");
                builder.OpenComponent<HxButton>(192);
                builder.AddAttribute(193, "Color", ThemeColor.Primary);
                builder.AddAttribute(194, "Text", "Edit Image");
                builder.AddAttribute(195, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EditCroppedImage));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", "col-6");
            builder.OpenComponent<HxSelect<string, DropdownItem>>(202);
            builder.AddAttribute(203, "Label", "Owner, Dog (JaldezoId)");
            builder.AddAttribute(204, "LabelCssClass", "small text-muted");
            // This select is display-only. Its value is set by UploadVetNote and cannot be changed
            // here.
            builder.AddAttribute(205, "Enabled", false);
            builder.AddAttribute(206, "Data", (IEnumerable<DropdownItem>)EventRegistrations);
            builder.AddAttribute(207, "TextSelector", (Func<DropdownItem, string>)(p => p.Name));
            builder.AddAttribute(208, "ValueSelector", (Func<DropdownItem, string>)(p => p.Value));
            builder.AddAttribute(209, "AutoSort", false);
            builder.AddAttribute(210, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.AddAttribute(211, "Value", _selectedEventRegistrationVetNoteEditModel.EventRegistrationId);
            builder.AddAttribute(212, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _selectedEventRegistrationVetNoteEditModel.EventRegistrationId = value));
            builder.AddAttribute(213, "ValueExpression", (Expression<Func<string>>)(() => _selectedEventRegistrationVetNoteEditModel.EventRegistrationId));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(220, "div");
            builder.AddAttribute(221, "class", "col-6");
            builder.OpenComponent<HxSelect<string, DropdownItem>>(222);
            builder.AddAttribute(223, "Label", "Secretary");
            builder.AddAttribute(224, "LabelCssClass", "small text-muted");
            // Also display-only. It shows the secretary copied from the chosen registration,
            // looked up among the loaded secretaries.
            builder.AddAttribute(225, "Enabled", false);
            builder.AddAttribute(226, "Data", (IEnumerable<DropdownItem>)Secretaries);
            builder.AddAttribute(227, "TextSelector", (Func<DropdownItem, string>)(p => p.Name));
            builder.AddAttribute(228, "ValueSelector", (Func<DropdownItem, string>)(p => p.Value));
            builder.AddAttribute(229, "AutoSort", false);
            builder.AddAttribute(230, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.AddAttribute(231, "Value", _selectedEventRegistrationVetNoteEditModel.SecretaryId);
            builder.AddAttribute(232, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _selectedEventRegistrationVetNoteEditModel.SecretaryId = value));
            builder.AddAttribute(233, "ValueExpression", (Expression<Func<string>>)(() => _selectedEventRegistrationVetNoteEditModel.SecretaryId));
            builder.CloseComponent();
            builder.CloseElement();

            // The contact fields render only for non-Other types. Their labels switch between Vet
            // and Doctor wording through UpdateNoteType.
            if (_selectedEventRegistrationVetNoteEditModel.Type != NoteType.Other)
            {
                builder.OpenElement(240, "div");
                builder.AddAttribute(241, "class", "col-6");
                builder.OpenComponent<HxInputText>(242);
                builder.AddAttribute(243, "Label", _nameLabel);
                builder.AddAttribute(244, "LabelCssClass", "small text-muted");
                builder.AddAttribute(245, "ValidationMessageMode", ValidationMessageMode.Regular);
                builder.AddAttribute(246, "Value", _selectedEventRegistrationVetNoteEditModel.DoctorName);
                builder.AddAttribute(247, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _selectedEventRegistrationVetNoteEditModel.DoctorName = value));
                builder.AddAttribute(248, "ValueExpression", (Expression<Func<string>>)(() => _selectedEventRegistrationVetNoteEditModel.DoctorName));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(250, "div");
                builder.AddAttribute(251, "class", "col-6");
                builder.OpenComponent<HxInputText>(252);
                builder.AddAttribute(253, "Label", "Clinic Name");
                builder.AddAttribute(254, "LabelCssClass", "small text-muted");
                builder.AddAttribute(255, "ValidationMessageMode", ValidationMessageMode.Regular);
                builder.AddAttribute(256, "Value", _selectedEventRegistrationVetNoteEditModel.ClinicName);
                builder.AddAttribute(257, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _selectedEventRegistrationVetNoteEditModel.ClinicName = value));
                builder.AddAttribute(258, "ValueExpression", (Expression<Func<string>>)(() => _selectedEventRegistrationVetNoteEditModel.ClinicName));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(260, "div");
                builder.AddAttribute(261, "class", "col-6");
                builder.OpenComponent<HxInputText>(262);
                builder.AddAttribute(263, "Label", _phoneLabel);
                builder.AddAttribute(264, "LabelCssClass", "small text-muted");
                builder.AddAttribute(265, "ValidationMessageMode", ValidationMessageMode.Regular);
                builder.AddAttribute(266, "Value", _selectedEventRegistrationVetNoteEditModel.Phone);
                builder.AddAttribute(267, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _selectedEventRegistrationVetNoteEditModel.Phone = value));
                builder.AddAttribute(268, "ValueExpression", (Expression<Func<string>>)(() => _selectedEventRegistrationVetNoteEditModel.Phone));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(270, "div");
                builder.AddAttribute(271, "class", "col-6");
                builder.OpenComponent<HxInputText>(272);
                builder.AddAttribute(273, "Label", _emailLabel);
                builder.AddAttribute(274, "LabelCssClass", "small text-muted");
                builder.AddAttribute(275, "ValidationMessageMode", ValidationMessageMode.Regular);
                builder.AddAttribute(276, "Value", _selectedEventRegistrationVetNoteEditModel.Email);
                builder.AddAttribute(277, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _selectedEventRegistrationVetNoteEditModel.Email = value));
                builder.AddAttribute(278, "ValueExpression", (Expression<Func<string>>)(() => _selectedEventRegistrationVetNoteEditModel.Email));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(280, "div");
            builder.AddAttribute(281, "class", "col-12");
            builder.AddMarkupContent(282, "<label class=\"small text-muted mb-2\">Description</label>");
            // Rich-text description. It is required for type Other and optional for the other
            // types, as OnValidSubmit checks.
            builder.OpenComponent<TelerikEditor>(283);
            builder.AddAttribute(284, "Height", "400px");
            builder.AddAttribute(285, "EditMode", EditorEditMode.Div);
            builder.AddAttribute(286, "Class", "");
            builder.AddAttribute(287, "Value", _selectedEventRegistrationVetNoteEditModel.Description);
            builder.AddAttribute(288, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _selectedEventRegistrationVetNoteEditModel.Description = value));
            builder.AddAttribute(289, "ValueExpression", (Expression<Func<string>>)(() => _selectedEventRegistrationVetNoteEditModel.Description));
            // Paste settings strip Word-specific classes, styles, HTML comments and all attributes
            // from pasted content, and convert Word lists.
            builder.AddAttribute(290, "EditorSettings", (RenderFragment)(settingsBuilder =>
            {
                settingsBuilder.OpenComponent<EditorPasteSettings>(291);
                settingsBuilder.AddAttribute(292, "ConvertMsLists", true);
                settingsBuilder.AddAttribute(293, "RemoveMsClasses", true);
                settingsBuilder.AddAttribute(294, "RemoveMsStyles", true);
                settingsBuilder.AddAttribute(295, "RemoveHtmlComments", true);
                settingsBuilder.AddAttribute(296, "RemoveAllAttributes", true);
                settingsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Grid mode shows only Close. Form mode shows Go Back and a submit button bound to the
        /// form by its id. All footer buttons show a spinner and are disabled while _saving is set.
        /// </summary>
        private void RenderModalFooter(RenderTreeBuilder builder)
        {
            if (_showRegistrationGrid)
            {
                builder.OpenComponent<HxButton>(300);
                builder.AddAttribute(301, "Text", "Close");
                builder.AddAttribute(302, "CssClass", "ms-2");
                builder.AddAttribute(303, "Spinner", _saving);
                builder.AddAttribute(304, "Enabled", !_saving);
                builder.AddAttribute(305, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
                builder.AddAttribute(306, "Color", ThemeColor.Secondary);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(310, "div");
            builder.AddAttribute(311, "class", "d-flex justify-content-between");
            builder.OpenComponent<HxButton>(312);
            builder.AddAttribute(313, "Text", "Go Back");
            builder.AddAttribute(314, "CssClass", "ms-2");
            builder.AddAttribute(315, "Spinner", _saving);
            builder.AddAttribute(316, "Enabled", !_saving);
            builder.AddAttribute(317, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoBackToRegistrationGrid));
            builder.AddAttribute(318, "Color", ThemeColor.Secondary);
            builder.CloseComponent();

            builder.OpenComponent<HxSubmit>(320);
            builder.AddAttribute(321, "Text", "Save Note & Continue");
            builder.AddAttribute(322, "CssClass", "ms-2");
            builder.AddAttribute(323, "Spinner", _saving);
            builder.AddAttribute(324, "Enabled", !_saving);
            // The footer renders outside the EditForm, so FormId links this submit button to the
            // form with the matching Id.
            builder.AddAttribute(325, "FormId", "VetNoteUploadForm");
            builder.AddAttribute(326, "Color", ThemeColor.Primary);
            builder.CloseComponent();
            builder.CloseElement();
        }
        #endregion
    }
}
