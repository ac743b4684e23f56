/*
 * Code-behind for an offcanvas form that adds, edits or deletes a dog height record for the dog
 * given by DogId. A caller opens it through AddEdit, which loads a stored record or a fresh active
 * one into the model, rebuilds the EditContext and shows the panel. SaveAndClose validates, saves
 * through OnValidSubmit, then closes only if no server or form errors remain. Two Telerik
 * dropdowns fetch judges and events on demand, sending the currently selected id with each
 * request. Closing after a save or delete hides the panel and then raises ModalClosed.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.DogHeights;
using Jaldezo.Client.Services.Api.Judges;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.StateContainers;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Generic;
using Telerik.Blazor.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Jaldezo.Client.Pages.Dogs;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class DogHeightEditModal
{
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;        
    private DogHeightEditModel DogHeightEditModel { get; set; } = new DogHeightEditModel();
    [Inject] private DogHeightService DogHeightService { get; set; }
    [Inject] private JudgeService JudgeService { get; set; }
    [Inject] private EventService EventService { get; set; }
    [Inject] public SidebarStateContainer SidebarStateContainer { get; set; } = default!;
    [Inject] protected IHxMessageBoxService MessageBox { get; set; }

    [Parameter] public EventCallback ModalClosed { get; set; }
    [Parameter] public string DogId { get; set; }
    string Title => IsNew ? "Add Dog Height" : "Edit Dog Height";

    /// <summary>
    /// A record counts as new while its Id is null, so both the title and the choice between Add
    /// and Update follow whatever LoadData last put in the model.
    /// </summary>
    bool IsNew => DogHeightEditModel?.Id == null;
    private bool _saving;

    public bool shouldsubmit { get; set; }
    public bool entersubmit { get; set; }

    private string DropdownPlaceholder = "Placeholder";
    List<DropdownItem> PlaceholderDropdownItems { get; set; } = new()
    {
        new DropdownItem()
        {
            Name = "Placeholder",
            Value = "Placeholder"
        },
    };

    private string _persistentTabId = "details";

    /// <summary>
    /// Bound from the markup; AddEdit and HandleCloseClick return without doing anything while it
    /// is still null.
    /// </summary>
    private HxOffcanvas? _addEditDogHeightModal;
    List<string> _additionalErrors = new();
    private EditContext EditContext { get; set; }

    /// <summary>
    /// Gives the form a model and EditContext before AddEdit is first called.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        DogHeightEditModel = new DogHeightEditModel();
        EditContext = new EditContext(DogHeightEditModel);
    }

    /// <summary>
    ///     Save the model
    /// </summary>
    /// <returns></returns>
    private async Task OnValidSubmit()
    {
        _saving = true;
        _additionalErrors.Clear();

        // On success, Data is the id handed to LoadData, so the form is reloaded from the stored
        // record and, after an add, IsNew turns false.
        var dogHeight = IsNew
            ? await DogHeightService.Add(DogHeightEditModel)
            : await DogHeightService.Update(DogHeightEditModel);

        // On failure, server validation results are attached to the current EditContext, and the
        // errors it returns go to _additionalErrors.
        if (dogHeight.HttpResponseMessage.IsSuccessStatusCode)
            await LoadData(dogHeight.Data);
        else
            _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext, dogHeight);

        _saving = false;
        SidebarStateContainer.NotifyStateChanged();
    }

    public TelerikDropDownList<DropdownItem, string> JudgeDropdown { get; set; }
    public TelerikDropDownList<DropdownItem, string> EventDropdown { get; set; }

    public async Task<DropdownDataEnvelope<DropdownItem>> GetItems(DropDownListReadEventArgs args)
    {
        DataSourceRequestExtra request = new DataSourceRequestExtra(args.Request);
        // The selected judge id is sent with the paging request, and the returned page and total
        // are copied into args for the dropdown.
        request.Extra = DogHeightEditModel?.JudgeId;
        var dataEnvelope = await JudgeService.GetHeightJudgesDropdownAsync(request);

        args.Data = dataEnvelope.Data;
        args.Total = dataEnvelope.Total;

        return dataEnvelope;
    }

    public async Task<DropdownDataEnvelope<DropdownItem>> GetEventItems(DropDownListReadEventArgs args)
    {
        DataSourceRequestExtra request = new DataSourceRequestExtra(args.Request);
        request.Extra = DogHeightEditModel?.EventId;
        var dataEnvelope = await EventService.GetDropdownAsync(request);

        args.Data = dataEnvelope.Data;
        args.Total = dataEnvelope.Total;

        return dataEnvelope;
    }

    private async Task SaveAndClose()
    {
        if (EditContext == null)
        {
            return;
        }

        if (EditContext.Validate())
        {
            shouldsubmit = true;
            await OnValidSubmit();
            // Since a successful save replaces EditContext in LoadData, messages only remain here
            // when server validation added them.
            if ((_additionalErrors == null || _additionalErrors.Count == 0) && !EditContext.GetValidationMessages().Any())
            {
                await HandleCloseClick();
            }
        }
    }

    protected async Task LoadData(string? id = null)
    {
        // An id that GetById cannot resolve falls back to a new active model for DogId; its Id is
        // null, so the form switches to add mode.
        DogHeightEditModel = id != null
            ? await DogHeightService.GetById(id) ?? new DogHeightEditModel { DogId = DogId, IsActive = true }
            : new DogHeightEditModel() { DogId = DogId, IsActive = true };

        if (!string.IsNullOrEmpty(id))
        {
            // For a loaded record, JudgeNotCertified is derived rather than stored: it is true
            // exactly when no JudgeId is set.
            DogHeightEditModel.JudgeNotCertified = string.IsNullOrEmpty(DogHeightEditModel.JudgeId);
        }

        // The EditContext must be rebuilt after replacing the model, or validation would keep
        // checking the old instance; rebinding makes the dropdowns read again with the new JudgeId
        // and EventId.
        EditContext = new EditContext(DogHeightEditModel);
        JudgeDropdown?.Rebind();
        EventDropdown?.Rebind();
        StateHasChanged();
    }

    /// <summary>
    ///    Open the Modal to edit, or add new if id is null
    /// </summary>
    /// <param name="id"></param>
    public async Task AddEdit(string? id = null)
    {
        _saving = false;

        if (_addEditDogHeightModal == null)
        {
            return;
        }

        _additionalErrors.Clear();
        await LoadData(id);

        await _addEditDogHeightModal.ShowAsync();
    }

    public void PreventSubmit(KeyboardEventArgs ev)
    {
        if (ev.Key == "Enter")
        {
            this.entersubmit = true;
        }
    }

    /// <summary>
    /// Example: Enter pressed sets entersubmit, so this call sets shouldsubmit false and clears
    /// entersubmit; the next submit without Enter sets shouldsubmit true.
    /// </summary>
    public void ShouldISubmit()
    {
        if (this.entersubmit)
        {
            this.shouldsubmit = false;
        }
        else
        {
            this.shouldsubmit = true;
        }

        this.entersubmit = false;
    }

    private async Task Delete()
    {
        // reset
        _additionalErrors.Clear();

        // sure?
        var result = await MessageBox.ConfirmAsync("Delete DogHeight", $"Are you sure you want to delete dogheight {DogHeightEditModel.DogId}?");
        if (result)
        {
            // On failure the panel stays open and the API's errors are shown through
            // _additionalErrors.
            var apiResponse = await DogHeightService.Delete(DogHeightEditModel.Id!);

            if (apiResponse.HttpResponseMessage.IsSuccessStatusCode)
            {
                 await HandleCloseClick();
            }
            else
            {
                _additionalErrors = apiResponse.AdditionalErrors;
            }
        }
    }

    // handles closing the Modal
    private async Task HandleCloseClick()
    {
        if (_addEditDogHeightModal == null)
        {
            return;
        }

        await _addEditDogHeightModal.HideAsync();
        // The parent is notified only after the panel has finished hiding.
        await ModalClosed.InvokeAsync();
    }
}
