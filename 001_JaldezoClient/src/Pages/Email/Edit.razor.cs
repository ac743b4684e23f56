/*
 * Code-behind for the page that creates or edits a system email. Each email has a subject and body
 * that can be copied from a template, a list of recipients drawn from several sources, file
 * attachments, and draft, send, schedule, cancel and delete actions. OnInitializedAsync either
 * builds a new draft model or calls LoadEmail. Every change to the recipients, through AddTargets,
 * RemoveSelectedTargets or RemoveAllTargets, removes duplicates where needed, refreshes
 * _selectedTargets (the rows the grid shows), rebinds _targetGrid and saves. Save creates the
 * email when it has no Id and updates it otherwise, then reloads it by the returned id. The Id
 * from that reload is what attachments are tied to.
 */
using System.Text.Json;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.EmailTemplates;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Services.Api.Judges;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Helpers;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Emails;
using Jaldezo.Shared.Models.Generic;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace Jaldezo.Client.Pages.Email;

[Route("/email/edit")]
[Route("/email/edit/{emailId}")]
public partial class Edit : ComponentBase
{
    [Inject]
    private IHxMessageBoxService MessageBoxService { get; set; }

    [Inject]
    private IHxMessengerService MessengerService { get; set; }

    [Inject]
    private FacilityService FacilityService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject] private EventRegistrationService EventRegistrationService { get; set; }
    [Inject] private EventService EventService { get; set; }
    [Inject] private JudgeService JudgeService { get; set; }
    [Inject] private EmailTemplateService EmailTemplateService { get; set; }

    [Parameter]
    public string EmailId { get; set; }

    /// <summary>
    /// Source chosen for the next AddTargets call; only SelectedTargetTypeChanged sets it.
    /// </summary>
    private EmailTargetType _selectedEmailTargetType;
    private IEnumerable<DropdownItem> _emailTemplates;
    private IEnumerable<DropdownItem> _events;
    private IEnumerable<DropdownItem> _facilities;
    /// <summary>
    /// Facility ids for the Facility case of AddTargets; set back to null once their owners' emails
    /// have been added.
    /// </summary>
    private List<string> _selectedFacilitiesIds;
    /// <summary>
    /// Event whose registration owner emails the Event case adds; when it is null, AddTargets does
    /// nothing.
    /// </summary>
    private string _selectedEventId;

    private SystemEmailEditModel _systemEmailModel;
    private TelerikGrid<SystemEmailTargetEditModel> _targetGrid;

    /// <summary>
    /// Drives the busy indicator, together with _loadingText, which each operation sets before the
    /// indicator is shown.
    /// </summary>
    private bool _isLoading;

    private Havit.Blazor.Components.Web.Bootstrap.HxModal _confirmModal;
    /// <summary>
    /// Member count shown in the confirmation modal before GetAllMemberEmails adds every member.
    /// </summary>
    private int _allUsersCount;

    private EditContext _editContext;

    /// <summary>
    /// Address typed for the Manual case; it is cleared only after it passes validation and is
    /// added.
    /// </summary>
    private string _manualEmailTarget;

    private List<SystemEmailAttachmentViewModel> _attachments;

    /// <summary>
    /// Template dropdowns load first in both branches. A new email starts as a Draft with an empty,
    /// non-null target list, so the later AddRange calls have a list to append to. If LoadEmail
    /// finds no email, _systemEmailModel and _editContext stay null, and the save and delete
    /// methods then return at once.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _emailTemplates = await EmailTemplateService.GetActiveEmailTemplateDropdowns();
        if (EmailId == null)
        {
            _systemEmailModel = new SystemEmailEditModel
            {
                Status = SystemEmailStatus.Draft,
                EmailTargets = new List<SystemEmailTargetEditModel>()
            };

            _editContext = new EditContext(_systemEmailModel);
        }
        else
        {
            await LoadEmail(EmailId);
        }
    }

    /// <summary>
    /// Replaces the model with the server copy and builds a fresh EditContext, so validation
    /// follows the new instance. It also resets the grid view to the full target list, dropping any
    /// search filter, and reloads attachments. Save and CancelScheduledEmail both call it after a
    /// success.
    /// </summary>
    private async Task LoadEmail(string? id)
    {
        if (id == null) return;

        _systemEmailModel = await EmailTemplateService.GetSystemEmailById(id);

        if (_systemEmailModel == null)
        {
            return;
        }

        // Ensure we are converting the UTC time to Local time for the display
        _systemEmailModel.SentDate = _systemEmailModel.SentDate?.ToLocalTime();
        _selectedTargets = _systemEmailModel?.EmailTargets;

        _editContext = new EditContext(_systemEmailModel);

        await LoadAttachments();
    }

    /// <summary>
    /// Turning send-now on stamps the current local time as SentDate. Turning it off clears
    /// SentDate.
    /// </summary>
    private async Task SendNowChanged(bool value)
    {
        if (value)
        {
            _systemEmailModel.SendImmediately = true;
            _systemEmailModel.SentDate = DateTime.Now;
        }
        else
        {
            _systemEmailModel.SendImmediately = false;
            _systemEmailModel.SentDate = null;
        }
    }

    /// <summary>
    /// Copies the name, subject, body and template id into the model, overwriting any edits already
    /// made. An unknown id leaves the model untouched.
    /// </summary>
    private async Task SelectedEmailTemplateChanged(string value)
    {
        var template = await EmailTemplateService.GetTemplateById(value);

        if (template == null)
        {
            return;
        }

        _systemEmailModel.InternalName = template.Name;
        _systemEmailModel.Subject = template.Subject;
        _systemEmailModel.Body = template.Body;
        _systemEmailModel.TemplateId = template.Id;
    }

    /// <summary>
    /// Only Event and Facility need dropdown data loaded. The other target types are resolved when
    /// AddTargets runs. StateHasChanged is called so the indicator and the new list show once the
    /// await finishes.
    /// </summary>
    private async Task SelectedTargetTypeChanged(EmailTargetType value)
    {
        _selectedEmailTargetType = value;

        if (_selectedEmailTargetType == EmailTargetType.Event)
        {
            _isLoading = true;
            _loadingText = "Loading events...";

            var response = await EventService.GetDropdownAsync(new DataSourceRequestExtra(new DataSourceRequest()));
            _events = response.Data;

            _isLoading = false;
            StateHasChanged();
        }
        else if (_selectedEmailTargetType == EmailTargetType.Facility)
        {
            _isLoading = true;
            _loadingText = "Loading facilities...";

            _facilities = await FacilityService.GetDropdown();

            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Each case appends to EmailTargets. A case that returns early skips the dedupe, the grid
    /// refresh and the save. AllUsers adds nothing here: it only opens the confirmation modal, and
    /// GetAllMemberEmails does the adding. The unchanged list is still deduplicated and saved.
    /// </summary>
    private async Task AddTargets()
    {
        if (_systemEmailModel == null)
        {
            return;
        }

        switch (_selectedEmailTargetType)
        {
            case EmailTargetType.Judges:
                var judges = await JudgeService.GetJudges();

                // Judges with no email are skipped, and the judge's Name goes into FirstName.
                var judgeEmailTargets = judges?
                    .Where(j => !string.IsNullOrEmpty(j.Email))
                    .Select(x => new SystemEmailTargetEditModel
                    {
                        EmailAddress = x.Email,
                        FirstName = x.Name
                    })
                    .ToList();

                _systemEmailModel.EmailTargets?.AddRange(judgeEmailTargets);
                break;

            case EmailTargetType.Event:
                if (_selectedEventId == null) return;

                var eventRegistrations = await EventRegistrationService.GetEventRegistrationOwnerEmails(_selectedEventId);

                if (eventRegistrations == null)
                {
                    return;
                }

                _systemEmailModel.EmailTargets?.AddRange(eventRegistrations);
                break;
            case EmailTargetType.Secretary:
                var secretaryEmails = await EmailTemplateService.GetSecretaryEmails();

                if (secretaryEmails == null)
                {
                    return;
                }

                _systemEmailModel.EmailTargets?.AddRange(secretaryEmails);
                break;
            case EmailTargetType.AllUsers:
                _allUsersCount = await EmailTemplateService.GetAllMemberEmailCount();
                await _confirmModal.ShowAsync();
                break;
            case EmailTargetType.Facility:
                
                if (_selectedFacilitiesIds == null)
                {
                    return;
                }
                
                var facilityOwnerEmails = await EmailTemplateService.GetFacilityEmails(_selectedFacilitiesIds);

                if (facilityOwnerEmails == null)
                {
                    return;
                }
                
                _systemEmailModel.EmailTargets?.AddRange(facilityOwnerEmails);
                
                _selectedFacilitiesIds = null;
                break;
            case EmailTargetType.Manual:
                // Manual adds one address. An invalid address shows a message and stays in the
                // input so it can be corrected.
                if (string.IsNullOrEmpty(_manualEmailTarget)) return;
                
                var isValid = EmailFormatHelper.IsValid(_manualEmailTarget);
                
                if (!isValid)
                {
                    await MessageBoxService.ShowAsync("Error", "Please enter a valid email address");
                    return;
                }
                
                var manualEmailTarget = new SystemEmailTargetEditModel
                {
                    EmailAddress = _manualEmailTarget,
                };
                
                _systemEmailModel.EmailTargets?.Add(manualEmailTarget);
                
                _manualEmailTarget = null;
                break;
        }

        _systemEmailModel.EmailTargets = _systemEmailModel.EmailTargets?.DistinctBy(x => x.EmailAddress).ToList();
        // The grid shows the list sorted by address, while EmailTargets keeps its insertion order.
        _selectedTargets = _systemEmailModel.EmailTargets?.OrderBy(e => e.EmailAddress).ToList();
        _targetGrid.Rebind();
        await Save();
    }

    /// <summary>
    /// Every recipient change and every status change goes through here. Status must be set on the
    /// model before the call. On success the returned id becomes EmailId and the email is reloaded.
    /// On failure the local model is kept unchanged.
    /// </summary>
    private async Task Save()
    {
        if (_systemEmailModel == null)
        {
            return;
        }

        _isLoading = true;
        _loadingText = "Saving...";
        StateHasChanged();

        var response = _systemEmailModel?.Id == null
            ? await EmailTemplateService.CreateSystemEmail(_systemEmailModel)
            : await EmailTemplateService.UpdateSystemEmail(_systemEmailModel);

        // Only a 200 status counts as success; any other code, including other 2xx codes, shows
        // the error.
        if (response.HttpResponseMessage.StatusCode == System.Net.HttpStatusCode.OK)
        {
            MessengerService.AddInformation("Email saved successfully");

            EmailId = response.Data;
            await LoadEmail(EmailId);
        }
        else
        {
            MessengerService.AddError("Error saving email");
        }

        _isLoading = false;
        StateHasChanged();
    }

    /// <summary>
    /// Validates the form through the EditContext, then saves with Draft status; no recipients are
    /// required.
    /// </summary>
    private async Task SaveDraft()
    {
        if (_systemEmailModel == null || _editContext == null)
        {
            return;
        }

        var isValid = _editContext.Validate();

        if (!isValid)
        {
            return;
        }

        _systemEmailModel.Status = SystemEmailStatus.Draft;

        await Save();
    }

    /// <summary>
    /// Needs valid fields and at least one recipient before the status becomes Sending.
    /// </summary>
    private async Task SaveAndSend()
    {
        if (_systemEmailModel == null || _editContext == null)
        {
            return;
        }

        var isValid = _editContext.Validate();

        if (!isValid)
        {
            return;
        }

        // A null target list gives null here, not 0, so only an empty list stops the send.
        if (_systemEmailModel.EmailTargets?.Count == 0)
        {
            await MessageBoxService.ShowAsync("Notice", "Please add recipients before sending");
            return;
        }

        _systemEmailModel.Status = SystemEmailStatus.Sending;

        await Save();
    }

    /// <summary>
    /// Same checks as SaveAndSend, but the email is saved with Scheduled status.
    /// </summary>
    private async Task SaveAndSchedule()
    {
        if (_systemEmailModel == null || _editContext == null)
        {
            return;
        }

        var isValid = _editContext.Validate();

        if (!isValid)
        {
            return;
        }

        if (_systemEmailModel.EmailTargets?.Count == 0)
        {
            await MessageBoxService.ShowAsync("Notice", "Please add recipients before scheduling this email");
            return;
        }

        _systemEmailModel.Status = SystemEmailStatus.Scheduled;

        await Save();
    }

    /// <summary>
    /// Deletes after confirmation and returns to the email list on a 200 response. On failure the
    /// page stays with an error message.
    /// </summary>
    private async Task Delete()
    {
        if (_systemEmailModel == null)
        {
            return;
        }

        var isConfirmed = await MessageBoxService.ConfirmAsync("Notice", "Are you sure you want to delete this email?");

        if (!isConfirmed)
        {
            return;
        }

        _loadingText = "Deleting email...";
        _isLoading = true;
        StateHasChanged();

        var response = await EmailTemplateService.DeleteSystemEmail(_systemEmailModel.Id);

        if (response.HttpResponseMessage.StatusCode == System.Net.HttpStatusCode.OK)
        {
            MessengerService.AddInformation("Email deleted successfully");

            NavigationManager.NavigateTo("/email/manage");
        }
        else
        {
            MessengerService.AddError("Error deleting email");
        }

        _isLoading = false;
    }

    /// <summary>
    /// Bound search text for the recipient grid. Blank text restores the full list. One or two
    /// characters keep whatever view was showing. Three or more filter case-insensitively on
    /// address, last name, facility name or first name, so "smi" matches a last name of "Smith".
    /// </summary>
    public string RecipientsSearchText
    {
        get => _recipientsSearchText;
        set
        {
            _recipientsSearchText = value;

            if (string.IsNullOrWhiteSpace(value))
            {
                _selectedTargets = _systemEmailModel?.EmailTargets;
                _targetGrid.Rebind();
                return;
            }
            else if (value.Length < 3)
            {
                return;
            }

            if (_systemEmailModel != null)
            {
                _selectedTargets = _systemEmailModel.EmailTargets?.Where(x =>
                    x.EmailAddress?.Contains(value, StringComparison.OrdinalIgnoreCase) == true ||
                    x.LastName?.Contains(value, StringComparison.OrdinalIgnoreCase) == true ||
                    x.FacilityName?.Contains(value, StringComparison.OrdinalIgnoreCase) == true ||
                    x.FirstName?.Contains(value, StringComparison.OrdinalIgnoreCase) == true).ToList();
            }

            _targetGrid.Rebind();
        }
    }

    private string _loadingText = "Loading...";
    private string _recipientsSearchText;
    
    /// <summary>
    /// Restores the full list without clearing the search text or rebinding the grid.
    /// </summary>
    private async Task ClearTargetSearch()
    {
        _selectedTargets = _systemEmailModel?.EmailTargets;
    }

    /// <summary>
    /// Rows checked in the grid, set by OnRowSelect. RemoveSelectedTargets consumes them and then
    /// resets them.
    /// </summary>
    private IEnumerable<SystemEmailTargetEditModel> _checkedEmailTargets { get; set; } = Array.Empty<SystemEmailTargetEditModel>();
    /// <summary>
    /// The grid's current view: either all of EmailTargets or the search result.
    /// </summary>
    private List<SystemEmailTargetEditModel> _selectedTargets = new();

    /// <summary>
    /// Confirmed path of the AllUsers target. It adds every member email and deduplicates by
    /// address. Unlike AddTargets, it rebinds and closes the modal without saving.
    /// </summary>
    private async Task GetAllMemberEmails()
    {
        _loadingText = "Loading members...";
        _isLoading = true;

        var allMemberEmails = await EmailTemplateService.GetAllMemberEmails();

        if (allMemberEmails == null || _systemEmailModel == null)
        {
            return;
        }

        _systemEmailModel.EmailTargets?.AddRange(allMemberEmails);

        _systemEmailModel.EmailTargets = _systemEmailModel.EmailTargets?.DistinctBy(x => x.EmailAddress).ToList();
        _selectedTargets = _systemEmailModel.EmailTargets;
        _targetGrid.Rebind();

        _isLoading = false;

        await _confirmModal.HideAsync();

        StateHasChanged();
    }

    protected void OnRowSelect(IEnumerable<SystemEmailTargetEditModel> targets)
    {
        _checkedEmailTargets = targets;
    }

    /// <summary>
    /// Each checked item is removed with List.Remove, which takes out the first match. The
    /// remaining list is then shown and saved. The message reports how many items were checked.
    /// </summary>
    private async Task RemoveSelectedTargets()
    {
        if (_systemEmailModel == null)
        {
            return;
        }

        foreach (var item in _checkedEmailTargets)
        {
            _systemEmailModel.EmailTargets?.Remove(item);
        }

        _selectedTargets = _systemEmailModel.EmailTargets;
        _targetGrid.Rebind();
        await Save();
        StateHasChanged();
        MessengerService.AddInformation($"Removed {_checkedEmailTargets.Count()} email addresses from the recipient list");

        _checkedEmailTargets = new List<SystemEmailTargetEditModel>();
    }

    /// <summary>
    /// Clears every recipient after confirmation and saves the empty list.
    /// </summary>
    private async Task RemoveAllTargets()
    {
        if (_systemEmailModel == null)
        {
            return;
        }

        var shouldRemove = await MessageBoxService.ConfirmAsync("Notice", "Are you sure you want to remove all recipients?");

        if (!shouldRemove)
        {
            return;
        }

        _systemEmailModel.EmailTargets?.Clear();
        _selectedTargets = _systemEmailModel.EmailTargets;
        _targetGrid.Rebind();
        await Save();
    }

    /// <summary>
    /// An email without an Id has no stored attachments, so nothing loads until the first save.
    /// </summary>
    private async Task LoadAttachments()
    {
        if (_systemEmailModel?.Id == null)
        {
            return;
        }

        _attachments = await EmailTemplateService.GetAttachmentsBySystemEmailId(_systemEmailModel.Id);
    }

    /// <summary>
    /// Reloads the attachment list after any 2xx response to the delete.
    /// </summary>
    private async Task DeleteAttachment(string id)
    {
        var shouldDelete = await MessageBoxService.ConfirmAsync("Notice", "Are you sure you want to delete this attachment?");

        if (!shouldDelete)
        {
            return;
        }

        var response = await EmailTemplateService.DeleteAttachment(id);

        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            await LoadAttachments();
        }
    }

    /// <summary>
    /// Only an email with a batch id can be cancelled. Response.Data carries the result, and on
    /// success the email is reloaded to show its new state.
    /// </summary>
    private async Task CancelScheduledEmail()
    {
        if (_systemEmailModel == null || _systemEmailModel.SendgridBatchId == null)
        {
            return;
        }

        var shouldCancel = await MessageBoxService.ConfirmAsync("Notice", "Are you sure you want to cancel this scheduled email?");

        if (!shouldCancel)
        {
            return;
        }

        var response = await EmailTemplateService.CancelScheduledEmail(_systemEmailModel.SendgridBatchId);

        if (response.Data)
        {
            MessengerService.AddInformation("Email cancelled successfully");

            await LoadEmail(EmailId);
        }
        else
        {
            MessengerService.AddError("Error cancelling email");
        }
    }

    #region File Attachment Methods

    /// <summary>
    /// Upload component whose file dialog OpenFileUpload opens.
    /// </summary>
    private TelerikUpload UploadRef { get; set; }
    private int _fileUploadProgressValue;
    private bool _isUploading;

    public async Task OpenFileUpload()
    {
        UploadRef.OpenSelectFilesDialog();
    }

    /// <summary>
    /// Handler for the upload component's success event. The response text is read as JSON with
    /// case-insensitive property names. An attachment record is then built with a new Guid id, the
    /// current email id (which may be null before the first save) and the file name up to its first
    /// dot, so "report.v2.pdf" becomes "report".
    /// </summary>
    public async void UploadOnSuccess(UploadSuccessEventArgs e)
    {
        if (e.Operation == UploadOperationType.Upload)
        {
            var uploadedFile = JsonSerializer.Deserialize<UploadedFile>(e.Request.ResponseText, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            });

            if (uploadedFile != null)
            {
                var attachment = new SystemEmailAttachmentEditModel
                {
                    Id = Guid.NewGuid().ToString(),
                    OriginalFileName = uploadedFile.OriginalFileName.Split('.')[0],
                    Url = uploadedFile.Url,
                    SystemEmailId = _systemEmailModel?.Id,
                    FileId = uploadedFile.Id
                };

                var response = await EmailTemplateService.AddAttachment(attachment);

                if (response.HttpResponseMessage.IsSuccessStatusCode)
                {
                    await LoadAttachments();
                }
            }
        }

        // Progress and the uploading flag are reset for any operation type, then the page is
        // redrawn.
        _fileUploadProgressValue = 0;
        _isUploading = false;
        StateHasChanged();
    }

    /// <summary>
    /// Marks an upload as started; UploadOnSuccess or UploadOnError clears the flag.
    /// </summary>
    public async Task UploadOnUpload(UploadEventArgs e)
    {
        _isUploading = true;
    }

    /// <summary>
    /// Stores the component's reported progress for the progress bar.
    /// </summary>
    public async Task UploadOnProgress(UploadProgressEventArgs e)
    {
        _fileUploadProgressValue = e.Progress;
    }

    /// <summary>
    /// Resets progress and the uploading flag after a failed upload.
    /// </summary>
    public async Task UploadOnError(UploadErrorEventArgs e)
    {
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }

    #endregion
}
