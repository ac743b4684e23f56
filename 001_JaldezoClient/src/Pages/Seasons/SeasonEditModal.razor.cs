/*
 * Code-behind for an offcanvas panel that adds, edits and deletes a season. A caller opens it with
 * AddEdit, which loads a season by id (or a blank model) and shows the panel. LoadData builds a
 * new EditContext each time, so validation always follows the current model. SaveAndClose
 * validates first, then OnValidSubmit picks Add or Update by whether the model has an Id.
 * HandleCloseClick hides the panel and raises ModalClosed after a successful save or a confirmed
 * delete.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Seasons;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Seasons;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class SeasonEditModal
{
    [Inject]
    private NavigationManager NavigationManager { get; set; }
    
    [Inject]
    private SeasonService SeasonService { get; set; }

    [Inject]
    private EventService EventService { get; set; }
    
    [Inject]
    protected IHxMessageBoxService MessageBox { get; set; } = null!;

    [Parameter]
    public EventCallback ModalClosed { get; set; }

    private SeasonEditModel SeasonEditModel { get; set; } = new SeasonEditModel();
    private bool _saving;
    private bool _saveSucceeded;
    private HxOffcanvas _addEditSeasonModal = default!;
    private string Title => IsNew ? "Add Season" : "Edit Season";
    /// <summary>
    /// Because of the null-conditional, a null model also counts as new.
    /// </summary>
    private bool IsNew => SeasonEditModel?.Id == null;
    
    public bool shouldsubmit { get; set; }
    public bool entersubmit { get; set; }
    private string DropdownPlaceholder = "Placeholder";
    private EditContext EditContext { get; set; }

    private string _persistentTabId = "details";

    private List<string> _additionalErrors = [];

    private TelerikDropDownList<DropdownItem, string> Events { get; set; } 
    private TelerikDropDownList<DropdownItem, string> JrEvents { get; set; } 

protected override async Task OnInitializedAsync()
{
    SeasonEditModel = new SeasonEditModel();
    EditContext = new EditContext(SeasonEditModel);
}

private async Task OnValidSubmit()
{
        _saving = true;
    _additionalErrors.Clear();

    var results = IsNew
        ? await SeasonService.Add(SeasonEditModel)
        : await SeasonService.Update(SeasonEditModel);
    // SaveAndClose reads this flag after the await to decide whether to close the panel.
    _saveSucceeded = results.HttpResponseMessage.IsSuccessStatusCode;

    if (results.HttpResponseMessage.IsSuccessStatusCode)
    {
        // The returned Data is used as the id to reload, so the form then shows the values as
        // stored rather than as typed.
        await LoadData(results.Data);
    }
    else
    {
        // Server errors are mapped through the current EditContext, and the returned list replaces
        // the extra messages shown.
        _additionalErrors  = ApiResponseHelper.ProcessServerValidation(EditContext, results);
    }
    _saving = false;
}

    private async Task SaveAndClose()
    {
        // EditContext is only set once OnInitializedAsync or LoadData has run.
        if (EditContext == null) return;

        if (EditContext.Validate())
        {
            shouldsubmit = true;
            await OnValidSubmit();
            // Closes only when the save succeeded; a failed save keeps the panel
            // open with the messages shown.
            if (_saveSucceeded)
            {
                await HandleCloseClick();
            }
        }
    }
    
    protected async Task LoadData(string id = null)
    {
        SeasonEditModel = id != null
            ? await SeasonService.GetById(id) ?? new SeasonEditModel()
            : new SeasonEditModel();
        // An EditContext is tied to one model instance, so a reused one would keep validating the
        // previous object.
        EditContext = new EditContext(SeasonEditModel);
        StateHasChanged();
    }

    public async Task AddEdit(string id = null)
    {
        _saving = false;
        // Nothing happens until the panel reference has been captured.
        if (_addEditSeasonModal == null) return;

        _additionalErrors.Clear();
        await LoadData(id);
        await _addEditSeasonModal.ShowAsync();
    }
    
    
    public void PreventSubmit(KeyboardEventArgs ev)
    {
        if (ev.Key == "Enter")
        {
            // Pressing Enter only sets a flag here; ShouldISubmit consumes it.
            entersubmit = true;
        }
    } 
    
    public void ShouldISubmit()
    {
        // Enter followed by a submit gives shouldsubmit false. The flag is then cleared, so a
        // later click gives true.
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

        // If the user declines, nothing is deleted and the panel stays open.
        var result = await MessageBox.ConfirmAsync("Delete Season",
            $"Are you sure you want to delete season {SeasonEditModel.SeasonYear}?");

        if (result)
        {
            var results = await SeasonService.Delete(SeasonEditModel.Id);
            if (results.HttpResponseMessage.IsSuccessStatusCode)
            {
                await HandleCloseClick();
            }
            else
            {
                // Delete errors are taken from the response as-is, without being mapped onto form
                // fields.
                _additionalErrors = results.AdditionalErrors;
            }
        }
    }
    
    public async Task<DropdownDataEnvelope<DropdownItem>> GetEventItems(DropDownListReadEventArgs args)
    {
        // Extra carries the season's currently chosen ChampionshipEventId along with the
        // dropdown's own paging and filter request.
        var result = await EventService.GetDropdownAsync(new DataSourceRequestExtra(args.Request)
        {
            Extra = SeasonEditModel?.ChampionshipEventId,
        });
        // The Telerik dropdown reads its items and total from args. The envelope is also returned
        // to the caller.
        args.Data = result.Data;
        args.Total = result.Total;

        return result;
    }
    
    public async Task<DropdownDataEnvelope<DropdownItem>> GetJrEventItems(DropDownListReadEventArgs args)
    {
        // Same as GetEventItems, but keyed by JrChampionshipEventId.
        var result = await EventService.GetDropdownAsync(new DataSourceRequestExtra(args.Request)
        {
            Extra = SeasonEditModel?.JrChampionshipEventId,
        });
        args.Data = result.Data;
        args.Total = result.Total;

        return result;
    }
    
    private async Task HandleCloseClick()
    {
        if (_addEditSeasonModal == null) return;
        await _addEditSeasonModal.HideAsync();
        // ModalClosed is raised only after the panel has been hidden.
        await ModalClosed.InvokeAsync();
    }
}
