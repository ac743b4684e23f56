/*
 * Runs a profile-editing offcanvas panel. Another component calls AddEditAsync, which loads the
 * current profile into UserEditModel and shows the panel. A valid submit sends that model to
 * ProfileService and then either hides the panel or maps the server's validation errors onto the
 * form. A hidden Telerik upload, opened through OpenFileUpload, tracks progress in two fields.
 * When an upload succeeds, it writes the returned picture id and url into the same model, so they
 * are saved with the next submit.
 */
using System.Collections.Generic;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Users;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Profile {
    [Authorize]
    public partial class ProfileEditModal {
        private UserEditModel UserEditModel { get; set; } = new();
        /// <summary>
        /// Holds the messages returned by ApiResponseHelper.ProcessServerValidation; the list is
        /// cleared before each submit and each time the panel opens.
        /// </summary>
        private List<string> _additionalErrors = new();

        private bool _isSysAdmin;
        /// <summary>
        /// The selected tab, set back to "details" every time the panel is shown.
        /// </summary>
        private string _persistentTabId = "details";
        private bool _resettingPassword;
        private bool _saving;

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        protected IHxMessengerService MessengerService { get; set; }

        [Inject]
        private UserService UserService { get; set; }

        [Inject]
        private ImpersonationService ImpersonationService { get; set; }

        [Inject]
        private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; }

        [Inject]
        private ProfileService ProfileService { get; set; }

        [Parameter]
        public EventCallback OffCanvasClosed { get; set; }

        private string Title => "Edit Profile";

        protected override async Task OnInitializedAsync() {
            var authenticationState = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();
            var user = authenticationState.User;
            // True only if the user has an AccountType claim with the value "System Admin". It is
            // read once when the component initializes.
            _isSysAdmin = user.Claims.HasClaimAnyValue("AccountType", "System Admin");
        }

        private async Task OnValidSubmit(EditContext editContext) {
            _saving = true;
            _additionalErrors.Clear();
            // Sends whatever the form holds, including any picture id set earlier by
            // UploadOnSuccess.
            var response = await ProfileService.Update(UserEditModel);
            if (response.HttpResponseMessage.IsSuccessStatusCode) {
                // A successful save hides the panel without invoking OffCanvasClosed; only
                // HandleCloseClick raises that callback.
                await _addEditUserOffCanvas.HideAsync();
            } else {
                _additionalErrors = ApiResponseHelper.ProcessServerValidation(editContext, response);
            }
            _saving = false;
        }

        protected async Task LoadDataAsync() {
            var data = await ProfileService.Get();
            // A null result gives a fresh empty model, so values left from an earlier opening are
            // never shown again.
            UserEditModel = data ?? new UserEditModel();
            StateHasChanged();
        }

        /// <summary>
        /// Show the off canvas and get data for the popup.  This is called externally from another component.
        /// </summary>
        public async Task AddEditAsync() {
            // The offcanvas reference is assigned by the markup after rendering, so calls made
            // before that return without doing anything.
            if (_addEditUserOffCanvas == null) return;
            _additionalErrors.Clear();
            await LoadDataAsync();
            await _addEditUserOffCanvas.ShowAsync();
            // The tab is reset after the panel is shown, so each opening starts on the details
            // tab.
            _persistentTabId = "details";
        }

        private async Task SendPasswordResetAsync() {
            _resettingPassword = true;
            // Yields once so Blazor can render with _resettingPassword set before the reset
            // request runs.
            await Task.Delay(1);
            await ProfileService.ResetPassword();
            MessengerService.AddMessage(new MessengerMessage {
                Title = "Sent",
                Text = "Password reset email was sent.",
                Icon = BootstrapIcon.CheckCircle,
                CssClass = "bg-success text-white",
                AutohideDelay = 3000
            });
            _resettingPassword = false;
        }

        private async Task HandleCloseClick() {
            if (_addEditUserOffCanvas == null) return;
            await _addEditUserOffCanvas.HideAsync();
            // The parent is notified only after the panel has finished hiding.
            await OffCanvasClosed.InvokeAsync();
        }

        //Photo Upload
        private HxOffcanvas _addEditUserOffCanvas;

        private TelerikUpload UploadRef { get; set; }
        private int _fileUploadProgressValue = 0;
        private bool _isUploading = false;

        public async Task OpenFileUpload() {
            //Besure it opens the upload item, Because the "Upload" tag is set to hidden on the form.
            UploadRef.OpenSelectFilesDialog();
        }

        public async void UploadOnSuccess(UploadSuccessEventArgs e) {
            if (e.Operation == UploadOperationType.Upload) {
                // Reads the upload endpoint's response body as an UploadedFile, ignoring the case
                // of property names.
                var info = JsonSerializer.Deserialize<UploadedFile>(e.Request.ResponseText, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                if (info != null) {
                    UserEditModel.ProfilePictureId = info.Id;
                    UserEditModel.ProfilePictureUrl = info.Url;
                }
            }

            // Clears the progress state for both upload and remove operations.
            _fileUploadProgressValue = 0;
            _isUploading = false;
        }

        private async Task UploadOnSelect(UploadSelectEventArgs e) {
        }

        public async Task UploadOnUpload(UploadEventArgs e) {
            _isUploading = true;
        }

        public async Task UploadOnProgress(UploadProgressEventArgs e) {
            // Stores the progress value reported by the Telerik event.
            _fileUploadProgressValue = e.Progress;
        }

        public async Task UploadOnError(UploadErrorEventArgs e) {
            _fileUploadProgressValue = 0;
            _isUploading = false;
        }
    }
}
