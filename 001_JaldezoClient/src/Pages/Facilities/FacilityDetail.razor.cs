/*
 * Creates or edits one facility record and builds its whole page in hand-written RenderTreeBuilder
 * code, with no Razor markup. Each time parameters are set, the page loads the facility (or a
 * blank model) and the secretary dropdown, rebuilds the EditContext, and then works out _isAdmin
 * and _canEdit from the user's claims and the facility's SecretaryId. Those two flags decide which
 * inputs, tabs and footer buttons are enabled. Saving calls FacilityService Add or Update and then
 * reloads by the returned id, so a new facility turns into an edited one without any navigation. A
 * logo goes from the Telerik upload into a square cropper, and the cropped PNG is uploaded again;
 * for an existing facility it is also stored at once by a separate Update.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.Json;
using Cropper.Blazor.Components;
using Cropper.Blazor.Extensions;
using Cropper.Blazor.Models;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Jaldezo.Client.Components.Events;
using Jaldezo.Client.Components.Facilities;
using Jaldezo.Client.Components.Generic.Selectors;
using Jaldezo.Client.Components.Judges;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Address;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Services.Api.FacilityImages;
using Jaldezo.Client.Services.Api.Upload;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Generic;
using Telerik.Blazor.Components;
using Microsoft.JSInterop;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Address;
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Shared.Models.FacilityImages;
using System.Linq;
using System.Threading.Tasks;
using Telerik.FontIcons;


namespace Jaldezo.Client.Pages.Facilities;
/// <summary>
/// With the route that has no {Id}, Id stays null. LoadData then builds an empty model and IsNew is
/// true until the first successful save.
/// </summary>
[Authorize]
[Route("/facility/edit/{Id}")]
[Route("/facility/edit")]
[Layout(typeof(MainLayout))]
[FacilityDetail.WebAssemblyWithoutPrerenderingAttribute]
public class FacilityDetail : ComponentBase
{
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private FacilityService FacilityService { get; set; }
    [Inject] private FacilityFilesService FacilityFilesService { get; set; }
    [Inject] private FacilityImagesService FacilityImageService { get; set; }
    [Inject] private AddressService AddressService { get; set; }
    [Inject]
    private UserService UserService { get; set; }
    [Inject] protected IHxMessageBoxService MessageBox { get; set; }
    [Inject] protected IHxMessengerService MessengerService { get; set; }
    /// <summary>
    /// The property is named GetAuthenticationStateAsync but holds the provider itself, so the call
    /// in OnParametersSetAsync reads GetAuthenticationStateAsync.GetAuthenticationStateAsync().
    /// </summary>
    [Inject] private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; }
    [Inject] public IJSRuntime JS { get; set; }

    /// <summary>
    /// Route parameter. It is null on the add route, and LoadData treats null as "build a new blank
    /// model".
    /// </summary>
    [Parameter] public string Id { get; set; }
    
    /// <summary>
    /// Set by the reference capture inside the Judges tab. The tab panel renders only the active
    /// tab, so this stays null until that tab has been shown.
    /// </summary>
    private JudgesGridComponent JudgesGrid { get; set; }
    /// <summary>
    /// Set by the reference capture inside the Events tab. Like JudgesGrid, it is assigned only
    /// once that tab's content has rendered.
    /// </summary>
    private EventsGridComponent EventsGrid { get; set; }

    private string Title => !IsNew ? "Edit Facility" : "Add Facility";
    /// <summary>
    /// Depends only on the loaded model. After Add succeeds, LoadData(response.Data) loads a model
    /// that has an Id, which flips the title, the Cancel/Close text and the tab enablement.
    /// </summary>
    private bool IsNew => FacilityEditModel?.Id == null;
    /// <summary>
    /// True while OnValidSubmit is waiting on the service call. The footer Save button is disabled
    /// while it is set.
    /// </summary>
    private bool _saving;
    /// <summary>
    /// Computed in OnParametersSetAsync from the AccountType claim. It gates the Active switch, the
    /// Secretary select and the Delete button.
    /// </summary>
    private bool _isAdmin;
    /// <summary>
    /// True for admins, or for a non-admin whose id matches the loaded facility's SecretaryId. Most
    /// inputs and the submit buttons follow this flag.
    /// </summary>
    private bool _canEdit;
    /// <summary>
    /// Must match the Id given to one of the HxTab components in RenderTabs. "details" selects the
    /// Details tab when the panel first renders.
    /// </summary>
    private string _persistentTabId = "details";
    /// <summary>
    /// Captured from the Files tab body. AddEditFiles needs it, so it is usable only after the
    /// Files tab has rendered.
    /// </summary>
    private FacilityFilesGrid _facilityFilesGrid { get; set; }
    /// <summary>
    /// Set by ShouldISubmit and by SaveAndClose. It records whether the last submit attempt should
    /// go ahead.
    /// </summary>
    public bool shouldsubmit { get; set; }
    /// <summary>
    /// Set when Enter is pressed (PreventSubmit) and cleared again by ShouldISubmit, which tells an
    /// Enter-key submit apart from a button click.
    /// </summary>
    public bool entersubmit { get; set; }
    /// <summary>
    /// Server-side messages that EditContext does not show itself. RenderGeneralFields lists them
    /// above the fields, and they are cleared before each load, save and delete.
    /// </summary>
    private List<string> _additionalErrors = [];
    /// <summary>
    /// Replaced whenever LoadData swaps the model instance. The EditForm in RenderDetailsTab is
    /// given this exact context.
    /// </summary>
    private EditContext EditContext { get; set; }
    private FacilityEditModel FacilityEditModel { get; set; } = new FacilityEditModel();
    /// <summary>
    /// Within this class the instance is read only for its Data list of Name/Value entries.
    /// LoadData and UpdateCountry use that list to tell Canadian province values apart from US
    /// state values.
    /// </summary>
    private ProvinceSelector ProvinceSelector { get; set; } = new ProvinceSelector();
    List<DropdownItem> Secretaries { get; set; } = [];
    /// <summary>
    /// The US state that was in effect before the country was switched to CA. UpdateCountry puts it
    /// back when the country returns to US.
    /// </summary>
    private string OldStateName { get; set; }
    /// <summary>
    /// The province that was in effect before the country was switched to US. UpdateCountry puts it
    /// back when the country returns to CA.
    /// </summary>
    private string OldProvinceName { get; set; }
    /// <summary>
    /// Gives the tab panel's card body the facility-tp class. The style block in BuildRenderTree
    /// sets that class's minimum height from the viewport.
    /// </summary>
    private CardSettings _cardSettings = new CardSettings { BodyCssClass = "facility-tp" };

    /// <summary>
    /// Sets up a blank model and context before any data arrives. A render can happen while
    /// OnParametersSetAsync is still awaiting, and the EditForm needs a non-null EditContext at
    /// that point.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        FacilityEditModel = new FacilityEditModel();
        EditContext = new EditContext(FacilityEditModel);
        OldStateName = null;
        OldProvinceName = null;
    }

    /// <summary>
    /// Runs on first load and again whenever the route parameter changes, for example moving from
    /// the add route to an edit route on the same component instance. The model is loaded first
    /// because the permission check compares the user with the loaded SecretaryId.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Stops errors from an earlier facility or an earlier attempt from showing against newly
        // loaded data.
        _additionalErrors.Clear();
        await LoadData(Id);
        
        var authState = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();
        var user = authState.User;

        // The user counts as an admin when the AccountType claim has either of the two listed
        // values.
        _isAdmin = user.Claims.HasClaimAnyValue("AccountType", "Admin", "System Admin");
        if (!_isAdmin)
        {
            _canEdit = false;
            // A non-admin may edit only when their id equals the facility's SecretaryId. Otherwise
            // _canEdit stays false and the form is effectively read-only.
            var userId = user.GetId();

            if (FacilityEditModel.SecretaryId == userId)
            {
                _canEdit = true;
            }
        }
        else
        {
            _canEdit = true;
        }

    }

    #region Save

    /// <summary>
    /// Called by the EditForm after validation passes (from the HxSubmit button) and called
    /// directly by SaveAndClose. Add or Update is chosen from IsNew at the moment of the call.
    /// </summary>
    private async Task OnValidSubmit()
    {
        _saving = true;
        _additionalErrors.Clear();

        // The returned bool is not used here. The call re-runs validation on the current context
        // before the request is sent.
        EditContext.Validate();

        var response = IsNew
            ? await FacilityService.Add(FacilityEditModel)
            : await FacilityService.Update(FacilityEditModel);
    
        // On success the page reloads the record from the server. On failure, ApiResponseHelper
        // maps the response onto EditContext and returns any messages that belong to no field.
        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            MessengerService.AddInformation(IsNew ? "Facility created successfully." : "Facility updated successfully.");
            // response.Data is passed as the id. The page therefore re-reads the saved record, and
            // after an Add the new Id makes IsNew false, enabling the other tabs.
            await LoadData(response.Data);
        }
        else
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext, response);
    
        _saving = false;
    }

    /// <summary>
    /// Handler for the plain Save button, which sits outside the EditForm submit path, so it must
    /// validate by itself. Nothing happens if the context is missing or the form is invalid.
    /// </summary>
    private async Task SaveAndClose()
    {
        if (EditContext == null)
            return;

        var isValid = EditContext.Validate();

        if (isValid)
        {
            // Marks this as a real submit, as opposed to the Enter-key path that ShouldISubmit
            // filters out.
            shouldsubmit = true;
            await OnValidSubmit();

            // The check comes after OnValidSubmit because server validation may have added
            // messages to the EditContext or to _additionalErrors. The page navigates away only
            // when neither has any.
            if ((_additionalErrors == null || _additionalErrors.Count == 0) && !EditContext.GetValidationMessages().Any())
            {
                await HandleCloseClick();
            }
        }
    }

    /// <summary>
    /// A null id, or a service that returns null, both give a fresh blank model, so the page never
    /// works on a null model.
    /// </summary>
    protected async Task LoadData(string id = null)
    {
        FacilityEditModel = id != null
            ? await FacilityService.GetById(id) ?? new FacilityEditModel()
            : new FacilityEditModel();

        // The current SecretaryId is passed along with the request for the secretary dropdown
        // entries. A null result becomes an empty list, so the HxSelect always gets a list.
        var secretaries = await UserService.GetSecretariesDropdown(FacilityEditModel.SecretaryId);
        
        Secretaries = secretaries ?? [];

        // A new context is needed because the model instance was just replaced. The old context
        // would still validate and track the previous object.
        EditContext = new EditContext(FacilityEditModel);

        // For a saved facility that has a logo, the cropper source is prepared from the last path
        // segment of LogoUrl. For example, a URL ending in "/abc.png" gives the file name
        // "abc.png".
        if (FacilityEditModel.Id != null && FacilityEditModel.LogoUrl != null)
        {
            var last = FacilityEditModel.LogoUrl.Substring(FacilityEditModel.LogoUrl.LastIndexOf('/') + 1);

            SetCropperUrl(last);
        }
        
        // A state stored as a province Name is turned into that province's Value, so
        // ProvinceSelector can match it. Values that match no Name are left as they are.
        if (ProvinceSelector.Data.Any(m => m.Name == FacilityEditModel.State))
        {
            FacilityEditModel.State = ProvinceSelector.Data.FirstOrDefault(m => m.Name == FacilityEditModel.State)?.Value;
        }
        // Needed because LoadData is also called from event handlers that run after an await. The
        // replaced model and context must be pushed to the UI.
        StateHasChanged();
    }

    /// <summary>
    /// Only the Enter key sets the flag. Every other key leaves entersubmit as it was.
    /// </summary>
    public void PreventSubmit(KeyboardEventArgs ev)
    {
        
        if (ev.Key == "Enter")
        {
            entersubmit = true;
        }
    }

    /// <summary>
    /// Uses up the Enter flag. After an Enter press, the next call sets shouldsubmit false; any
    /// other call sets it true. entersubmit is then reset either way, so each Enter press affects
    /// only one call.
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

    #endregion

    #region Delete


    /// <summary>
    /// The delete request is sent only after the user confirms the dialog. If the user cancels,
    /// nothing changes apart from the cleared error list.
    /// </summary>
    private async Task Delete()
    {
        _additionalErrors.Clear();
    
        var message = await MessageBox.ConfirmAsync("Delete Facility", $"Are you sure you want to delete facility {FacilityEditModel.Name}?");
        
        if (message)
        {
            var response = await FacilityService.Delete(FacilityEditModel.Id);
    
            // A successful delete returns to the facility list. A failure shows the response's
            // AdditionalErrors in the error block above the fields.
            if (response.HttpResponseMessage.IsSuccessStatusCode)
                await HandleCloseClick();
            else
                _additionalErrors = response.AdditionalErrors;
        }
    }

    #endregion

    #region Countries

    /// <summary>
    /// ValueChanged handler for the Country select. Besides setting the country, it swaps State
    /// between the remembered US and Canadian values, so switching back and forth restores each
    /// side's last choice.
    /// </summary>
    private async Task UpdateCountry(Country country)
    {
        FacilityEditModel.Country = country;

        // Example: State holds province value p and the user picks US. Because p is in the
        // province list, OldProvinceName becomes p and State gets OldStateName. A country other
        // than US or CA leaves State unchanged.
        if ((ProvinceSelector.Data.Any(m => m.Value == FacilityEditModel.State) || FacilityEditModel.State == null) && FacilityEditModel.Country == Country.US)
        {
            OldProvinceName = FacilityEditModel.State;
            FacilityEditModel.State = OldStateName;

        }
        else if ((!ProvinceSelector.Data.Any(m => m.Value == FacilityEditModel.State) || FacilityEditModel.State == null) && FacilityEditModel.Country == Country.CA)
        {
            OldStateName = FacilityEditModel.State;
            FacilityEditModel.State = OldProvinceName;
        }

        StateHasChanged();
    }

    #endregion

    #region OffCanvas

    /// <summary>
    /// Captured when RenderDetailsTab renders the off-canvas next to the form.
    /// </summary>
    private FacilityImageOffCanvasComponent FacilityImageOffCanvas { get; set; }
    /// <summary>
    /// Does nothing until the off-canvas reference has been captured. It opens the panel for the
    /// current facility Id, and the header button keeps it disabled until the facility has been
    /// saved.
    /// </summary>
    private async Task OpenImageOffCanvas()
    {
        if (FacilityImageOffCanvas == null)
            return;

        await FacilityImageOffCanvas.OpenFacilityImageOffCanvas(FacilityEditModel.Id);
    }

    /// <summary>
    /// Registered as the off-canvas OffCanvasClosed callback. It reloads the image list so the
    /// carousel shows any images added or changed in the panel.
    /// </summary>
    public async Task LoadImages()
    {
        FacilityEditModel.FacilityImages = await FacilityImageService.GetImagesForFacilityAsync(FacilityEditModel.Id);
    }

    #endregion

    /// <summary>
    /// Shared exit used by the Close/Cancel button, by SaveAndClose after a clean save, and by
    /// Delete after a successful delete.
    /// </summary>
    private async Task HandleCloseClick()
    {
        NavigationManager.NavigateTo("/facilities");
    }

    #region Upload

    /// <summary>
    /// Captured from the TelerikUpload in RenderDescriptionAndLogo. OpenFileUpload depends on that
    /// capture having happened.
    /// </summary>
    private TelerikUpload UploadRef { get; set; }
    /// <summary>
    /// Holds the latest progress value from UploadOnProgress. It is reset to 0 when an upload
    /// finishes or fails.
    /// </summary>
    private int _fileUploadProgressValue;
    /// <summary>
    /// Set by UploadOnUpload and cleared by UploadOnSuccess and UploadOnError.
    /// </summary>
    private bool _isUploading;

    public async Task OpenFileUpload()
    {
        UploadRef.OpenSelectFilesDialog();
    }

    /// <summary>
    /// Reads the upload endpoint's JSON reply, matching property names without regard to case. It
    /// stores the logo id, URL and base name on the model, then points the cropper at the uploaded
    /// file and shows it.
    /// </summary>
    public async void UploadOnSuccess(UploadSuccessEventArgs e)
    {
        if (e.Operation == Telerik.Blazor.UploadOperationType.Upload)
        {
            var uploadFile = JsonSerializer.Deserialize<UploadedFile>(e.Request.ResponseText, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            if (uploadFile != null)
            {
                FacilityEditModel.LogoId = uploadFile.Id;
                FacilityEditModel.LogoUrl = uploadFile.Url;
                // Keeps the text before the first dot. For example, "my.logo.png" becomes "my".
                // CropImage later passes this value on to DataUrlHelper.
                FacilityEditModel.OriginalFileName = uploadFile.OriginalFileName.Split('.')[0];

                SetCropperUrl(uploadFile.FileName);
                // Shows the cropper instead of the logo preview. CropImage hides it again after a
                // successful upload.
                _cropperVisible = true;
                StateHasChanged();
            }
        }

        // Runs for every success callback, whatever the operation, so the progress indicator
        // always resets.
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }

    /// <summary>
    /// Fired as an upload starts.
    /// </summary>
    public async Task UploadOnUpload(UploadEventArgs e)
    {
        _isUploading = true;
    }

    /// <summary>
    /// Stores the progress value that the upload component reports.
    /// </summary>
    public async Task UploadOnProgress(UploadProgressEventArgs e)
    {
        _fileUploadProgressValue = e.Progress;
    }

    /// <summary>
    /// Resets the same state as a success, but leaves the model and cropper untouched.
    /// </summary>
    public async Task UploadOnError(UploadErrorEventArgs e)
    {
        _fileUploadProgressValue = 0;
        _isUploading = false;
    }

    #endregion

    #region Cropper

    /// <summary>
    /// Receives the cropped image. This is a second upload, separate from the raw file the
    /// TelerikUpload posts.
    /// </summary>
    [Inject] private UploadService UploadService { get; set; }
    /// <summary>
    /// Captured only while _cropperVisible is true. When the cropper is hidden, the next render
    /// removes the component and this reference must not be relied on.
    /// </summary>
    public CropperComponent? CropperComponent;
    /// <summary>
    /// Switches the logo area between the cropper and the saved-logo preview.
    /// </summary>
    private bool _cropperVisible;
    /// <summary>
    /// The cropper's Src. SetCropperUrl builds it from the page base URI and the file name.
    /// </summary>
    private string downloadUrl;
    /// <summary>
    /// An aspect ratio of 1 makes the crop box square, which fits the 300 by 300 preview.
    /// </summary>
    private Options Options = new()
    {
        AspectRatio = 1M
    };

    /// <summary>
    /// Tears down any live cropper instance and revokes the previous URL before building a new one.
    /// When no cropper is rendered, both null-conditional calls are skipped.
    /// </summary>
    void SetCropperUrl(string fileName)
    {
        CropperComponent?.Destroy();
        CropperComponent?.RevokeObjectUrlAsync(downloadUrl);
        // The result is the app's base URI followed by api/download/DownloadPhoto with the file
        // name in the query string. The name is inserted as given.
        downloadUrl = NavigationManager.BaseUri + $"api/download/DownloadPhoto?fileName={fileName}";
        StateHasChanged();
    }

    /// <summary>
    /// Turns the current crop into a PNG data URL, wraps it in a DataUrlHelper that carries the
    /// original base name, and uploads it. On success it points the model at the new file.
    /// </summary>
    async Task CropImage()
    {
        // Limits the canvas to 4096 pixels on each side, so a large source image cannot produce an
        // oversized output.
        int maxSize = 4096;

        var options = new GetCroppedCanvasOptions
        {
            MaxHeight = maxSize,
            MaxWidth = maxSize,
            ImageSmoothingQuality = ImageSmoothingQuality.High.ToEnumString()
        };

        var dataUrl =
            await CropperComponent.GetCroppedCanvasDataURLAsync(options, "image/png", 1f);

        var dataUrlHelper = new DataUrlHelper { OriginalFileName = FacilityEditModel.OriginalFileName };

        dataUrlHelper.Parse(dataUrl);

        // Send to api
        var uploadResponse = await UploadService.UploadPublicFileAsync(dataUrlHelper);

        // A failed upload leaves the cropper open and the model unchanged, so the user can try
        // again.
        if (uploadResponse?.Data == null)
        {
            MessengerService.AddError("Logo upload failed");
            return;
        }

        FacilityEditModel.LogoUrl = uploadResponse.Data.Url;
        FacilityEditModel.LogoId = uploadResponse.Data.Id;

        // A saved facility is updated at once so the new logo takes effect. A new facility keeps
        // the logo in the model until its first Add.
        if (FacilityEditModel.Id != null)
        {
            var updateResponse = await FacilityService.Update(FacilityEditModel);
            if (!updateResponse.HttpResponseMessage.IsSuccessStatusCode)
                MessengerService.AddError("Facility update failed");
        }

        // Runs even when the Update call fails. The model keeps the new LogoUrl, and the preview
        // shows it.
        _cropperVisible = false;
        StateHasChanged();
    }

    /// <summary>
    /// Reopens the cropper on whichever downloadUrl was last set, either by LoadData for a saved
    /// logo or by the most recent upload.
    /// </summary>
    async Task EditCroppedImage()
    {
        _cropperVisible = true;
        StateHasChanged();
    }

    #endregion

    #region Files

    /// <summary>
    /// Delegates to the files grid. A null id opens it for a new file. The grid reference exists
    /// only after the Files tab has rendered.
    /// </summary>
    private async Task AddEditFiles(string? id = null)
    {
        await _facilityFilesGrid.AddEditFiles(id);
    }

    #endregion

    #region Geocode

    /// <summary>
    /// Builds one query string in the form "Address1 City State, Zip" and takes the first result's
    /// coordinates. Empty fields just leave gaps in the query.
    /// </summary>
    private async Task GeoCodeAddress()
    {
        var result = await AddressService.SearchAddress(
            $"{FacilityEditModel.Address1} {FacilityEditModel.City} {FacilityEditModel.State}, {FacilityEditModel.Zip}");
        // Either a null result or an empty one is treated as "not found" and leaves the existing
        // coordinates unchanged.
        if (result != null && result.Any())
        {
            var loc = result.First();

            FacilityEditModel.Latitude = loc.Latitude;
            FacilityEditModel.Longitude = loc.Longitude;
            StateHasChanged();

            MessengerService.AddInformation("Location lat/long was found");
        }
        else
        {
            MessengerService.AddError("Location not found");
        }
    }

    #endregion

    #region Layout

    /// <summary>
    /// Builds the whole page by hand. Each sequence number is a fixed literal for its call site, so
    /// the renderer can match frames between renders. These numbers must stay constant and must
    /// never be computed at run time.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The style block gives the tab card body its minimum height and centres the first cell of
        // each files-grid row.
        builder.AddMarkupContent(0,
            "<style>\n" +
            "    .facility-tp { min-height: calc(100vh - 125px); }\n" +
            "    .facilityfilesgridheight tbody > tr > td:first-child { text-align: center; }\n" +
            "</style>\n");
        builder.OpenComponent<TelerikLayout>(1);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderPage);
        builder.CloseComponent();
    }

    /// <summary>
    /// Draws the breadcrumb row and then the tab panel. RenderMode ActiveTabOnly means only the
    /// selected tab's content is built on each render.
    /// </summary>
    private void RenderPage(RenderTreeBuilder builder)
    {
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "row");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "col-md");
        builder.OpenComponent<HxBreadcrumb>(7);
        builder.AddComponentParameter(8, "Divider", ">");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderBreadcrumbItems);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "row");
        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "col-md");
        builder.OpenComponent<HxTabPanel>(27);
        builder.AddComponentParameter(28, "Variant", TabPanelVariant.Card);
        builder.AddComponentParameter(29, "CardSettings", _cardSettings);
        builder.AddComponentParameter(30, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
        // Only the initial tab comes from _persistentTabId. Nothing in this class writes the field
        // back when the user switches tabs.
        builder.AddComponentParameter(31, "InitialActiveTabId", _persistentTabId);
        builder.AddAttribute(32, "ChildContent", (RenderFragment)RenderTabs);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The last crumb links to the current facility. For a new facility both Id and Name are null,
    /// so the link is "/facility/edit/" with no text.
    /// </summary>
    private void RenderBreadcrumbItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxBreadcrumbItem>(10);
        builder.AddComponentParameter(11, "Href", "/");
        builder.AddComponentParameter(12, "Text", "Home");
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\n");
        builder.OpenComponent<HxBreadcrumbItem>(14);
        builder.AddComponentParameter(15, "Href", "/facilities");
        builder.AddComponentParameter(16, "Text", "Facilities");
        builder.CloseComponent();
        builder.AddMarkupContent(17, "\n");
        builder.OpenComponent<HxBreadcrumbItem>(18);
        builder.AddComponentParameter(19, "Href", "/facility/edit/" + FacilityEditModel.Id);
        builder.AddComponentParameter(20, "Text", FacilityEditModel.Name);
        builder.AddComponentParameter(21, "Active", true);
        builder.CloseComponent();
    }

    /// <summary>
    /// Details is always enabled. Judges needs a saved facility and edit rights. Events and Public
    /// Files need only a saved facility.
    /// </summary>
    private void RenderTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxTab>(33);
        builder.AddComponentParameter(34, "Title", "Details");
        builder.AddComponentParameter(35, "Id", "details");
        builder.AddComponentParameter(36, "ContentCssClass", "");
        builder.AddAttribute(37, "Content", (RenderFragment)RenderDetailsTab);
        builder.CloseComponent();

        // The sequence numbers jump at this point. They only need to be unique and constant within
        // this builder, not continuous.
        builder.OpenComponent<HxTab>(486);
        builder.AddComponentParameter(487, "Title", "Judges");
        builder.AddComponentParameter(488, "Id", "judges");
        builder.AddComponentParameter(489, "Enabled", !IsNew && _canEdit);
        builder.AddComponentParameter(490, "ContentCssClass", "");
        builder.AddAttribute(491, "Content", (RenderFragment)(tabBuilder =>
        {
            tabBuilder.OpenComponent<JudgesGridComponent>(492);
            tabBuilder.AddComponentParameter(493, "FacilityIdParam", FacilityEditModel.Id);
            // Replaces JudgesGrid every time this tab content renders.
            tabBuilder.AddComponentReferenceCapture(494, component => JudgesGrid = (JudgesGridComponent)component);
            tabBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<HxTab>(496);
        builder.AddComponentParameter(497, "Title", "Events");
        builder.AddComponentParameter(498, "Id", "events");
        builder.AddComponentParameter(499, "Enabled", !IsNew);
        builder.AddComponentParameter(500, "ContentCssClass", "");
        builder.AddAttribute(501, "Content", (RenderFragment)(tabBuilder =>
        {
            tabBuilder.OpenComponent<EventsGridComponent>(502);
            tabBuilder.AddComponentParameter(503, "FacilityIdParam", FacilityEditModel.Id);
            // The Events grid also gets the facility's SecretaryId as well as its Id.
            tabBuilder.AddComponentParameter(504, "FacilitySecretaryId", FacilityEditModel.SecretaryId);
            tabBuilder.AddComponentReferenceCapture(505, component => EventsGrid = (EventsGridComponent)component);
            tabBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<HxTab>(507);
        builder.AddComponentParameter(508, "Title", "Public Files");
        builder.AddComponentParameter(509, "Id", "files");
        builder.AddComponentParameter(510, "Enabled", !IsNew);
        builder.AddComponentParameter(511, "ContentCssClass", "");
        builder.AddAttribute(512, "Content", (RenderFragment)RenderFilesTab);
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the form together with the image off-canvas. The off-canvas sits outside the
    /// EditForm, so its own controls cannot submit the facility form.
    /// </summary>
    private void RenderDetailsTab(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(38);
        builder.AddComponentParameter(39, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
        builder.AddComponentParameter(40, "EditContext", EditContext);
        // The EditContext supplied by the form is ignored here, because RenderForm reads the
        // component's own EditContext and model directly.
        builder.AddAttribute(41, "ChildContent", (RenderFragment<EditContext>)(context => RenderForm));
        builder.CloseComponent();

        builder.OpenComponent<FacilityImageOffCanvasComponent>(482);
        builder.AddComponentParameter(483, "OffCanvasClosed", EventCallback.Factory.Create(this, LoadImages));
        builder.AddComponentReferenceCapture(484, component => FacilityImageOffCanvas = (FacilityImageOffCanvasComponent)component);
        builder.CloseComponent();
    }

    /// <summary>
    /// The DataAnnotationsValidator attaches attribute-based validation to the EditForm's cascaded
    /// context. Without it, EditContext.Validate would find no field rules.
    /// </summary>
    private void RenderForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(42);
        builder.CloseComponent();

        builder.OpenComponent<HxCard>(44);
        builder.AddComponentParameter(45, "BodyCssClass", "bg-body-secondary");
        builder.AddAttribute(46, "BodyTemplate", (RenderFragment)RenderFormBody);
        builder.AddAttribute(447, "FooterTemplate", (RenderFragment)RenderFormFooter);
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out two columns. The first holds the general fields, and the second holds description
    /// and logo, plus the images card when it applies.
    /// </summary>
    private void RenderFormBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "row");

        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "col-12 col-xxl-6");
        builder.OpenComponent<HxCard>(51);
        builder.AddAttribute(52, "BodyTemplate", (RenderFragment)RenderGeneralFields);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(330, "div");
        builder.AddAttribute(331, "class", "col-12 col-xxl-6");
        builder.OpenComponent<HxCard>(332);
        builder.AddAttribute(333, "BodyTemplate", (RenderFragment)RenderDescriptionAndLogo);
        builder.CloseComponent();

        // && binds tighter than ||, so this means _canEdit OR (images exist AND the list is not
        // empty). Editors always see the card, and others see it only when there are images.
        if (_canEdit || FacilityEditModel.FacilityImages != null && FacilityEditModel.FacilityImages.Any())
        {
            builder.OpenComponent<HxCard>(407);
            builder.AddAttribute(408, "HeaderTemplate", (RenderFragment)RenderImagesHeader);
            builder.AddAttribute(427, "BodyTemplate", (RenderFragment)RenderImagesBody);
            builder.CloseComponent();
        }

        // Closes the second column, which also contains the images card opened above.
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the server-error block, then the field grid. The permission flags decide which
    /// controls are shown and which are enabled.
    /// </summary>
    private void RenderGeneralFields(RenderTreeBuilder builder)
    {
        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class");

        // The empty is-invalid div is a sibling placed just before the invalid-feedback container.
        // Bootstrap's sibling selector then makes those messages visible without a bound input.
        if (_additionalErrors != null && _additionalErrors.Count > 0)
        {
            builder.OpenElement(55, "div");
            builder.AddMarkupContent(56, "<div class=\"is-invalid\"></div>");
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "invalid-feedback");
            foreach (var error in _additionalErrors)
            {
                builder.OpenElement(59, "div");
                builder.AddContent(60, error);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "row gy-2");

        // The Active switch is rendered only for admins.
        if (_isAdmin)
        {
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "col-12");
            builder.OpenComponent<HxSwitch>(65);
            builder.AddComponentParameter(66, "Label", "Active");
            builder.AddComponentParameter(67, "Enabled", _isAdmin);
            builder.AddComponentParameter(68, "LabelCssClass", "small text-muted");
            builder.AddComponentParameter(69, "Value", FacilityEditModel.IsActive);
            builder.AddComponentParameter(70, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => FacilityEditModel.IsActive = value));
            builder.AddComponentParameter(71, "ValueExpression", (Expression<Func<bool>>)(() => FacilityEditModel.IsActive));
            builder.CloseComponent();
            builder.CloseElement();
        }

        RenderTextInput(builder, 72, "col-lg-6", "Name", _canEdit, FacilityEditModel.Name,
            value => FacilityEditModel.Name = value, () => FacilityEditModel.Name);

        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "col-lg-6");
        // Only admins can change the secretary. Other users see the current choice but cannot edit
        // it. AutoSort false keeps the order returned by UserService.
        builder.OpenComponent<HxSelect<string, DropdownItem>>(85);
        builder.AddComponentParameter(86, "Label", "Secretary");
        builder.AddComponentParameter(87, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(88, "Data", Secretaries);
        builder.AddComponentParameter(89, "TextSelector", (Func<DropdownItem, string>)(p => p.Name));
        builder.AddComponentParameter(90, "ValueSelector", (Func<DropdownItem, string>)(p => p.Value));
        builder.AddComponentParameter(91, "Enabled", _isAdmin);
        builder.AddComponentParameter(92, "AutoSort", false);
        builder.AddComponentParameter(93, "ValidationMessageMode", ValidationMessageMode.Regular);
        // Nullable with "Select..." lets the facility have no secretary. "Loading..." is shown
        // while the data list is empty.
        builder.AddComponentParameter(94, "Nullable", true);
        builder.AddComponentParameter(95, "NullText", "Select...");
        builder.AddComponentParameter(96, "NullDataText", "Loading...");
        builder.AddComponentParameter(97, "Value", FacilityEditModel.SecretaryId);
        builder.AddComponentParameter(98, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FacilityEditModel.SecretaryId = value));
        builder.AddComponentParameter(99, "ValueExpression", (Expression<Func<string>>)(() => FacilityEditModel.SecretaryId));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(101, "div");
        builder.AddAttribute(102, "class", "col-lg-6");
        builder.OpenComponent<HxSelect<FacilityType, DropdownItem<FacilityType>>>(103);
        builder.AddComponentParameter(104, "Label", "Facility Type");
        builder.AddComponentParameter(105, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(106, "Data", FacilityTypes.FacilityTypesList);
        builder.AddComponentParameter(107, "TextSelector", (Func<DropdownItem<FacilityType>, string>)(p => p.Name));
        builder.AddComponentParameter(108, "ValueSelector", (Func<DropdownItem<FacilityType>, FacilityType>)(p => p.Value));
        builder.AddComponentParameter(109, "Enabled", _canEdit);
        builder.AddComponentParameter(110, "AutoSort", false);
        builder.AddComponentParameter(111, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(112, "Nullable", false);
        builder.AddComponentParameter(113, "NullDataText", "Loading...");
        builder.AddComponentParameter(114, "Value", FacilityEditModel.FacilityType);
        builder.AddComponentParameter(115, "ValueChanged", EventCallback.Factory.Create<FacilityType>(this, value => FacilityEditModel.FacilityType = value));
        builder.AddComponentParameter(116, "ValueExpression", (Expression<Func<FacilityType>>)(() => FacilityEditModel.FacilityType));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(118, "div");
        builder.AddAttribute(119, "class", "col-lg-6");
        builder.OpenComponent<HxSelect<LocationType, DropdownItem<LocationType>>>(120);
        builder.AddComponentParameter(121, "Label", "Location Type");
        builder.AddComponentParameter(122, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(123, "Data", LocationTypes.LocationsList);
        builder.AddComponentParameter(124, "TextSelector", (Func<DropdownItem<LocationType>, string>)(p => p.Name));
        builder.AddComponentParameter(125, "ValueSelector", (Func<DropdownItem<LocationType>, LocationType>)(p => p.Value));
        builder.AddComponentParameter(126, "Enabled", _canEdit);
        builder.AddComponentParameter(127, "AutoSort", false);
        builder.AddComponentParameter(128, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(129, "Nullable", false);
        builder.AddComponentParameter(130, "NullDataText", "Loading...");
        builder.AddComponentParameter(131, "Value", FacilityEditModel.LocationType);
        builder.AddComponentParameter(132, "ValueChanged", EventCallback.Factory.Create<LocationType>(this, value => FacilityEditModel.LocationType = value));
        builder.AddComponentParameter(133, "ValueExpression", (Expression<Func<LocationType>>)(() => FacilityEditModel.LocationType));
        builder.CloseComponent();
        builder.CloseElement();

        RenderTextInput(builder, 135, "col-lg-6", "Website", _canEdit, FacilityEditModel.Website,
            value => FacilityEditModel.Website = value, () => FacilityEditModel.Website);

        RenderTextInput(builder, 146, "col-lg-6", "Email", _canEdit, FacilityEditModel.Email,
            value => FacilityEditModel.Email = value, () => FacilityEditModel.Email);

        RenderPhoneInput(builder, 157, "Phone", FacilityEditModel.Phone,
            value => FacilityEditModel.Phone = value, () => FacilityEditModel.Phone);

        RenderPhoneInput(builder, 170, "Secretary Phone (Not visible to public)", FacilityEditModel.SecretaryPhone,
            value => FacilityEditModel.SecretaryPhone = value, () => FacilityEditModel.SecretaryPhone);

        RenderTextInput(builder, 183, "col-lg-6", "Street Address", _canEdit, FacilityEditModel.Address1,
            value => FacilityEditModel.Address1 = value, () => FacilityEditModel.Address1);

        // An empty half-width column pushes the Country, City, State and Zip fields onto a new
        // row.
        builder.AddMarkupContent(193, "<div class=\"col-lg-6\"></div>");

        builder.OpenElement(194, "div");
        builder.AddAttribute(195, "class", "col-lg-3");
        builder.OpenComponent<HxSelect<Country, DropdownItem<Country>>>(196);
        builder.AddComponentParameter(197, "Label", "Country");
        builder.AddComponentParameter(198, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(199, "Data", Countries.CountriesList);
        builder.AddComponentParameter(200, "TextSelector", (Func<DropdownItem<Country>, string>)(p => p.Name));
        builder.AddComponentParameter(201, "ValueSelector", (Func<DropdownItem<Country>, Country>)(p => p.Value));
        builder.AddComponentParameter(202, "AutoSort", false);
        builder.AddComponentParameter(203, "Enabled", _canEdit);
        builder.AddComponentParameter(204, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(205, "Value", FacilityEditModel.Country);
        builder.AddComponentParameter(206, "ValueExpression", (Expression<Func<Country>>)(() => FacilityEditModel.Country));
        // Unlike the other inputs, this one routes its change through UpdateCountry so that State
        // can be swapped between countries.
        builder.AddComponentParameter(207, "ValueChanged", EventCallback.Factory.Create<Country>(this, UpdateCountry));
        builder.AddComponentParameter(208, "Nullable", false);
        builder.AddComponentParameter(209, "NullDataText", "Loading...");
        builder.CloseComponent();
        builder.CloseElement();

        RenderTextInput(builder, 211, "col-lg-3", "City", _canEdit, FacilityEditModel.City,
            value => FacilityEditModel.City = value, () => FacilityEditModel.City);

        builder.OpenElement(222, "div");
        builder.AddAttribute(223, "class", "col-lg-3");
        // Canada gets the province selector; every other country, US included, gets the state
        // selector. Both write to the same State property.
        if (FacilityEditModel.Country == Country.CA)
        {
            builder.OpenComponent<ProvinceSelector>(224);
            builder.AddComponentParameter(225, "Enabled", _canEdit);
            builder.AddComponentParameter(226, "CurrentlySelectedProvince", FacilityEditModel.State);
            builder.AddComponentParameter(227, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.AddComponentParameter(228, "Value", FacilityEditModel.State);
            builder.AddComponentParameter(229, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FacilityEditModel.State = value));
            builder.AddComponentParameter(230, "ValueExpression", (Expression<Func<string>>)(() => FacilityEditModel.State));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<StateSelector>(231);
            builder.AddComponentParameter(232, "Enabled", _canEdit);
            builder.AddComponentParameter(233, "CurrentlySelectedState", FacilityEditModel.State);
            builder.AddComponentParameter(234, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.AddComponentParameter(235, "Value", FacilityEditModel.State);
            builder.AddComponentParameter(236, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FacilityEditModel.State = value));
            builder.AddComponentParameter(237, "ValueExpression", (Expression<Func<string>>)(() => FacilityEditModel.State));
            builder.CloseComponent();
        }
        builder.CloseElement();

        RenderTextInput(builder, 239, "col-lg-3", "Zip", _canEdit, FacilityEditModel.Zip,
            value => FacilityEditModel.Zip = value, () => FacilityEditModel.Zip);

        RenderTextInput(builder, 250, "col-lg-12", "Additional Address Information", _canEdit, FacilityEditModel.AdditionalAddressInfo,
            value => FacilityEditModel.AdditionalAddressInfo = value, () => FacilityEditModel.AdditionalAddressInfo);

        // These optional settings, the geocode button and the coordinates are rendered only for
        // users who can edit.
        if (_canEdit)
        {
            // Passing null for enabled means RenderTextInput adds no Enabled parameter, so the
            // input keeps its own default.
            RenderTextInput(builder, 260, "col-lg-6", "PayPal API (optional)", null, FacilityEditModel.PaypalApikey,
                value => FacilityEditModel.PaypalApikey = value, () => FacilityEditModel.PaypalApikey);

            RenderTextInput(builder, 270, "col-lg-6", "Square App Id (optional)", null, FacilityEditModel.AppId,
                value => FacilityEditModel.AppId = value, () => FacilityEditModel.AppId);

            RenderTextInput(builder, 280, "col-lg-6", "Square Token (optional)", null, FacilityEditModel.Token,
                value => FacilityEditModel.Token = value, () => FacilityEditModel.Token);

            RenderTextInput(builder, 290, "col-lg-6", "Square LocId (optional)", null, FacilityEditModel.LocId,
                value => FacilityEditModel.LocId = value, () => FacilityEditModel.LocId);

            builder.OpenElement(300, "div");
            builder.AddAttribute(301, "class", "col-12");
            builder.OpenComponent<HxButton>(302);
            builder.AddComponentParameter(303, "CssClass", "mt-2");
            builder.AddComponentParameter(304, "Text", "Generate Lat/Long From Address");
            builder.AddComponentParameter(305, "Outline", true);
            builder.AddComponentParameter(306, "Color", ThemeColor.Primary);
            builder.AddComponentParameter(307, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GeoCodeAddress));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(309, "div");
            builder.AddAttribute(310, "class", "col-6");
            builder.OpenComponent<HxInputNumber<double?>>(311);
            // Seven decimal places keep the precision of geocoded coordinates when they are
            // displayed and edited.
            builder.AddComponentParameter(312, "Decimals", 7);
            builder.AddComponentParameter(313, "Label", "Latitude");
            builder.AddComponentParameter(314, "LabelCssClass", "small text-muted");
            builder.AddComponentParameter(315, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.AddComponentParameter(316, "Value", FacilityEditModel.Latitude);
            builder.AddComponentParameter(317, "ValueChanged", EventCallback.Factory.Create<double?>(this, value => FacilityEditModel.Latitude = value));
            builder.AddComponentParameter(318, "ValueExpression", (Expression<Func<double?>>)(() => FacilityEditModel.Latitude));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(319, "div");
            builder.AddAttribute(320, "class", "col-6");
            builder.OpenComponent<HxInputNumber<double?>>(321);
            builder.AddComponentParameter(322, "Decimals", 7);
            builder.AddComponentParameter(323, "Label", "Longitude");
            builder.AddComponentParameter(324, "LabelCssClass", "small text-muted");
            builder.AddComponentParameter(325, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.AddComponentParameter(326, "Value", FacilityEditModel.Longitude);
            builder.AddComponentParameter(327, "ValueChanged", EventCallback.Factory.Create<double?>(this, value => FacilityEditModel.Longitude = value));
            builder.AddComponentParameter(328, "ValueExpression", (Expression<Func<double?>>)(() => FacilityEditModel.Longitude));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives the frames inside it their own numbering that starts at 0. Each call site
    /// therefore needs just one unique outer sequence number, and the inner 0 to 9 never clash with
    /// other calls. Enabled is added only when a value is given.
    /// </summary>
    private void RenderTextInput(RenderTreeBuilder builder, int sequence, string columnCssClass, string label, bool? enabled,
        string value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnCssClass);
        builder.OpenComponent<HxInputText>(2);
        builder.AddComponentParameter(3, "Label", label);
        if (enabled.HasValue)
            builder.AddComponentParameter(4, "Enabled", enabled.Value);
        builder.AddComponentParameter(5, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(6, "ValidationMessageMode", ValidationMessageMode.Regular);
        builder.AddComponentParameter(7, "Value", value);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddComponentParameter(9, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps a masked text box with a hand-made label and form group. Unlike RenderTextInput, the
    /// enabled state always follows _canEdit.
    /// </summary>
    private void RenderPhoneInput(RenderTreeBuilder builder, int sequence, string label,
        string value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-lg-6");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "hx-form-group position-relative");
        builder.OpenElement(4, "label");
        builder.AddAttribute(5, "class", "form-label small text-muted");
        builder.AddContent(6, label);
        builder.CloseElement();
        builder.OpenComponent<TelerikMaskedTextBox>(7);
        // In this mask, 9 positions accept a digit or a space while 0 positions require a digit,
        // so the area-code part is looser than the rest of the number.
        builder.AddComponentParameter(8, "Mask", "(999) 000-0000");
        builder.AddComponentParameter(9, "Enabled", _canEdit);
        builder.AddComponentParameter(10, "Class", "w-100");
        builder.AddComponentParameter(11, "Value", value);
        builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddComponentParameter(13, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders the rich-text description and the logo area. The logo area shows the upload button,
    /// then either the cropper or the saved logo with an Edit button, or nothing when there is no
    /// logo and the cropper is hidden.
    /// </summary>
    private void RenderDescriptionAndLogo(RenderTreeBuilder builder)
    {
        builder.OpenElement(334, "div");
        builder.AddAttribute(335, "class");
        builder.OpenElement(336, "div");
        builder.AddAttribute(337, "class", "row gy-2");

        builder.OpenElement(338, "div");
        builder.AddAttribute(339, "class", "col-md-12");
        builder.AddMarkupContent(340, "<label class=\"small text-muted mb-2\">Description</label>");
        builder.OpenComponent<TelerikEditor>(341);
        builder.AddComponentParameter(342, "Height", "400px");
        // The editor is read-only for users who cannot edit, but it still shows the stored
        // description.
        builder.AddComponentParameter(343, "ReadOnly", !_canEdit);
        builder.AddComponentParameter(344, "EditMode", Telerik.Blazor.EditorEditMode.Div);
        builder.AddComponentParameter(345, "Class", "");
        builder.AddComponentParameter(346, "Value", FacilityEditModel.Description);
        builder.AddComponentParameter(347, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FacilityEditModel.Description = value));
        builder.AddComponentParameter(348, "ValueExpression", (Expression<Func<string>>)(() => FacilityEditModel.Description));
        builder.AddAttribute(349, "EditorSettings", (RenderFragment)(settingsBuilder =>
        {
            // Cleans pasted content: Word list markup is converted, Word classes, styles and HTML
            // comments are removed, and all attributes are stripped.
            settingsBuilder.OpenComponent<EditorPasteSettings>(350);
            settingsBuilder.AddComponentParameter(351, "ConvertMsLists", true);
            settingsBuilder.AddComponentParameter(352, "RemoveMsClasses", true);
            settingsBuilder.AddComponentParameter(353, "RemoveMsStyles", true);
            settingsBuilder.AddComponentParameter(354, "RemoveHtmlComments", true);
            settingsBuilder.AddComponentParameter(355, "RemoveAllAttributes", true);
            settingsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(357, "div");
        builder.AddAttribute(358, "class", "col-12 mb-3 mt-3");
        builder.OpenElement(359, "div");
        builder.OpenComponent<TelerikUpload>(360);
        builder.AddComponentParameter(361, "SaveUrl", "/api/file/UploadPublicFile");
        builder.AddComponentParameter(362, "SaveField", "file");
        builder.AddComponentParameter(363, "RemoveField", "fileToRemove");
        // Extensions are listed in both lower and upper case. The 20,480,000-byte limit is about
        // 19.5 MiB, and only one file can be chosen at a time.
        builder.AddComponentParameter(364, "AllowedExtensions", new List<string> { ".jpg", ".JPG", ".png", ".PNG", ".jpeg", ".JPEG", ".heic", ".HEIC", ".heif", ".HEIF" });
        builder.AddComponentParameter(365, "MaxFileSize", 20480000L);
        builder.AddComponentParameter(366, "Multiple", false);
        builder.AddComponentParameter(367, "OnSuccess", EventCallback.Factory.Create<UploadSuccessEventArgs>(this, UploadOnSuccess));
        builder.AddComponentParameter(368, "OnProgress", EventCallback.Factory.Create<UploadProgressEventArgs>(this, UploadOnProgress));
        builder.AddComponentParameter(369, "OnUpload", EventCallback.Factory.Create<UploadEventArgs>(this, UploadOnUpload));
        builder.AddComponentParameter(370, "OnError", EventCallback.Factory.Create<UploadErrorEventArgs>(this, UploadOnError));
        builder.AddAttribute(371, "SelectFilesButtonTemplate", (RenderFragment)(buttonBuilder =>
        {
            buttonBuilder.OpenComponent<TelerikFontIcon>(372);
            buttonBuilder.AddComponentParameter(373, "Icon", FontIcon.Upload);
            buttonBuilder.CloseComponent();
            buttonBuilder.AddContent(374, " Select Logo ");
        }));
        // The captured reference lets OpenFileUpload open the file dialog from code.
        builder.AddComponentReferenceCapture(375, component => UploadRef = (TelerikUpload)component);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        if (_cropperVisible)
        {
            builder.OpenElement(376, "div");
            builder.AddAttribute(377, "class", "col-12 mb-3");
            builder.AddAttribute(378, "style", "width:100%; height:300px;");
            builder.OpenComponent<CropperComponent>(379);
            builder.AddComponentParameter(380, "Class", "cropper-container");
            builder.AddComponentParameter(381, "ErrorLoadImageClass", "cropper-error-load");
            builder.AddComponentParameter(382, "Src", downloadUrl);
            builder.AddComponentParameter(383, "Options", Options);
            // Re-captured on each render while the cropper is visible. CropImage and SetCropperUrl
            // use this reference.
            builder.AddComponentReferenceCapture(384, component => CropperComponent = (CropperComponent)component);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(386, "div");
            builder.AddAttribute(387, "class", "col-12 mb-3 d-flex justify-content-center");
            builder.OpenComponent<HxButton>(388);
            builder.AddComponentParameter(389, "Color", ThemeColor.Primary);
            builder.AddComponentParameter(390, "Text", "Crop Image");
            builder.AddComponentParameter(391, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CropImage));
            builder.CloseComponent();
            builder.CloseElement();
        }
        else if (!_cropperVisible && !string.IsNullOrWhiteSpace(FacilityEditModel.LogoUrl))
        {
            builder.OpenElement(392, "div");
            builder.AddAttribute(393, "class", "col-12 mb-3 d-flex justify-content-center");
            builder.OpenElement(394, "img");
            builder.AddAttribute(395, "src", FacilityEditModel.LogoUrl);
            builder.AddAttribute(396, "height", "300");
            builder.AddAttribute(397, "width", "300");
            builder.AddAttribute(398, "class", "img-fluid");
            builder.AddAttribute(399, "style", "border:dashed;");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(401, "div");
            builder.AddAttribute(402, "class", "col-12 mb-3 d-flex justify-content-center");
            builder.OpenComponent<HxButton>(403);
            builder.AddComponentParameter(404, "Color", ThemeColor.Primary);
            builder.AddComponentParameter(405, "Text", "Edit Image");
            builder.AddComponentParameter(406, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EditCroppedImage));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Users who can edit get a hint when the facility is new, plus the Add/Edit Images button,
    /// which is disabled until the facility has an Id. Other users see a plain "Images" title. The
    /// early return keeps the two versions apart.
    /// </summary>
    private void RenderImagesHeader(RenderTreeBuilder builder)
    {
        if (_canEdit)
        {
            builder.OpenElement(409, "div");
            builder.AddAttribute(410, "class", "row gy-2 d-flex align-items-center");
            builder.OpenElement(411, "div");
            builder.AddAttribute(412, "class", "col-8 text-secondary");
            builder.AddAttribute(413, "style", "text-align:center;");
            if (IsNew)
            {
                builder.AddMarkupContent(414, "<span>Save the facility before you can add images.</span>");
            }
            builder.CloseElement();

            builder.OpenElement(416, "div");
            builder.AddAttribute(417, "class", "col-4");
            builder.AddAttribute(418, "style", "text-align:right;");
            builder.OpenComponent<HxButton>(419);
            builder.AddComponentParameter(420, "Size", ButtonSize.Small);
            builder.AddComponentParameter(421, "Text", "Add/Edit Images");
            builder.AddComponentParameter(422, "Enabled", !IsNew);
            builder.AddComponentParameter(423, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenImageOffCanvas));
            builder.AddComponentParameter(424, "Icon", BootstrapIcon.Paperclip);
            builder.AddComponentParameter(425, "Color", ThemeColor.Primary);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.AddMarkupContent(426, "<span>Images</span>");
    }

    /// <summary>
    /// The row is always rendered, but the carousel appears only when there is at least one image.
    /// That guarantees RenderCarouselItems a non-empty list.
    /// </summary>
    private void RenderImagesBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(428, "div");
        builder.AddAttribute(429, "class", "row gy-2 d-flex align-items-center");
        if (FacilityEditModel.FacilityImages != null && FacilityEditModel.FacilityImages.Any())
        {
            builder.OpenComponent<HxCarousel>(430);
            builder.AddComponentParameter(431, "Indicators", true);
            builder.AddComponentParameter(432, "Controls", true);
            builder.AddAttribute(433, "ChildContent", (RenderFragment)RenderCarouselItems);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Puts the primary image first and makes it the active slide. When no image is flagged
    /// primary, the first one stands in. Example: for A, B (primary), C the order is B, A, C.
    /// </summary>
    private void RenderCarouselItems(RenderTreeBuilder builder)
    {
        var primaryImage = FacilityEditModel.FacilityImages.FirstOrDefault(m => m.PrimaryImage)
                           ?? FacilityEditModel.FacilityImages.First();

        builder.OpenComponent<HxCarouselItem>(434);
        builder.AddComponentParameter(435, "Active", true);
        builder.AddAttribute(436, "ChildContent", (RenderFragment)(imageBuilder => RenderCarouselImage(imageBuilder, primaryImage)));
        builder.CloseComponent();

        // The primary is excluded by Id so that it does not appear twice. Images that share its Id
        // would be skipped as well.
        foreach (var image in FacilityEditModel.FacilityImages.Where(m => m.Id != primaryImage.Id))
        {
            builder.OpenComponent<HxCarouselItem>(441);
            builder.AddAttribute(442, "ChildContent", (RenderFragment)(imageBuilder => RenderCarouselImage(imageBuilder, image)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Static, because it uses only the image passed in. ToFileServiceSize turns the stored URL
    /// into its medium-size form.
    /// </summary>
    private static void RenderCarouselImage(RenderTreeBuilder builder, FacilityImageGridModel image)
    {
        builder.OpenElement(0, "img");
        builder.AddAttribute(1, "src", FileServiceImageSizeExtensions.ToFileServiceSize(image.Url, FileServiceImageSizeExtensions.ImageSizes.Medium));
        builder.AddAttribute(2, "class", "img-fluid");
        builder.AddAttribute(3, "style", "object-fit: contain; object-position: center;");
        builder.CloseElement();
    }

    /// <summary>
    /// The footer has four controls: Delete for admins on a saved facility, Close or Cancel, the
    /// form submit button that saves and stays, and Save, which saves and then leaves.
    /// </summary>
    private void RenderFormFooter(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(448, "<div style=\"float: left;\"></div>");
        builder.OpenElement(449, "div");
        builder.AddAttribute(450, "style", "float: right;");

        // The null-conditional guards against a missing model, and a blank Id counts as unsaved.
        if (!string.IsNullOrWhiteSpace(FacilityEditModel?.Id) && _isAdmin)
        {
            builder.OpenComponent<HxButton>(451);
            builder.AddComponentParameter(452, "Text", "Delete");
            builder.AddComponentParameter(453, "Style", "margin-right: 25px;");
            builder.AddComponentParameter(454, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
            builder.AddComponentParameter(455, "Color", ThemeColor.Danger);
            builder.AddComponentParameter(456, "Outline", true);
            builder.AddComponentParameter(457, "Size", ButtonSize.Small);
            builder.AddComponentParameter(458, "Icon", BootstrapIcon.Trash);
            builder.CloseComponent();
        }

        builder.OpenComponent<HxButton>(459);
        builder.AddComponentParameter(460, "Text", IsNew ? "Cancel" : "Close");
        builder.AddComponentParameter(461, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
        builder.AddComponentParameter(462, "Color", ThemeColor.Secondary);
        builder.AddComponentParameter(463, "Size", ButtonSize.Small);
        builder.CloseComponent();
        builder.AddMarkupContent(464, "\n");

        // HxSubmit triggers the EditForm submit, so OnValidSubmit runs only when validation passes
        // and the page stays open afterwards.
        builder.OpenComponent<HxSubmit>(465);
        builder.AddComponentParameter(466, "Color", ThemeColor.Primary);
        builder.AddComponentParameter(467, "Enabled", _canEdit);
        builder.AddComponentParameter(468, "Outline", true);
        builder.AddComponentParameter(469, "Size", ButtonSize.Small);
        builder.AddComponentParameter(470, "Icon", BootstrapIcon.Floppy);
        builder.AddAttribute(471, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(472, "Save & continue")));
        builder.CloseComponent();
        builder.AddMarkupContent(473, "\n");

        builder.OpenComponent<HxButton>(474);
        builder.AddComponentParameter(475, "Color", ThemeColor.Primary);
        builder.AddComponentParameter(476, "Text", "Save");
        // Save is disabled while a save is running as well as when the user cannot edit. The
        // submit button above checks only _canEdit.
        builder.AddComponentParameter(477, "Enabled", !_saving && _canEdit);
        builder.AddComponentParameter(478, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAndClose));
        builder.AddComponentParameter(479, "Size", ButtonSize.Small);
        builder.AddComponentParameter(480, "Icon", BootstrapIcon.Floppy);
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Renders the Public Files card: a header with an Add File button and a body with the files
    /// grid for this facility.
    /// </summary>
    private void RenderFilesTab(RenderTreeBuilder builder)
    {
        builder.OpenElement(513, "div");
        builder.AddAttribute(514, "class", "row");
        builder.OpenElement(515, "div");
        builder.AddAttribute(516, "class", "col-md");
        builder.OpenComponent<HxCard>(517);
        builder.AddAttribute(518, "HeaderTemplate", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.OpenElement(519, "div");
            headerBuilder.AddAttribute(520, "class", "d-flex w-100 justify-content-between");
            headerBuilder.AddMarkupContent(521, "<h5 class=\"mb-0\">Public Files</h5>");
            headerBuilder.OpenComponent<HxButton>(522);
            headerBuilder.AddComponentParameter(523, "Size", ButtonSize.Small);
            headerBuilder.AddComponentParameter(524, "Color", ThemeColor.Primary);
            // Passing null asks the grid to add a new file rather than edit an existing one.
            headerBuilder.AddComponentParameter(525, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEditFiles(null)));
            headerBuilder.AddComponentParameter(526, "Icon", BootstrapIcon.PlusCircle);
            headerBuilder.AddComponentParameter(527, "Text", "Add File");
            headerBuilder.CloseComponent();
            headerBuilder.CloseElement();
        }));
        builder.AddAttribute(528, "BodyTemplate", (RenderFragment)(bodyBuilder =>
        {
            bodyBuilder.OpenComponent<FacilityFilesGrid>(529);
            // The grid is keyed by the model Id, so a facility created without navigating is used
            // as soon as it has been saved.
            bodyBuilder.AddComponentParameter(530, "FacilityId", FacilityEditModel.Id);
            bodyBuilder.AddComponentReferenceCapture(531, component => _facilityFilesGrid = (FacilityFilesGrid)component);
            bodyBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Prerendering is turned off, so the page and its injected services run only in the browser's
    /// interactive WebAssembly runtime.
    /// </summary>
    private sealed class WebAssemblyWithoutPrerenderingAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
    }

    #endregion
}
