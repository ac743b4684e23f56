/*
 * Lets a user search for dogs and open the event registration page for one of them.
 * ShowRegisterDogModalAsync stores the event id, clears the search and shows the modal. Each
 * non-empty search text rebinds the grid, whose read handler debounces, queries DogService for
 * that event and fills the grid. Clicking a row navigates to the registration page for that dog's
 * owner and dog.
 */
using System;
using System.Threading.Tasks;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.DogRegistrations;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models;
using Jaldezo.Shared.Models.DogRegistrations;
using Jaldezo.Shared.Models.Dogs;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Components.Events;

public partial class RegisterExistingDogModal : ComponentBase
{
    [Parameter]
    public EventCallback ModalClosed { get; set; }

    [Inject]
    public DogService DogService { get; set; }

    [Inject]
    IHxMessengerService MessengerService { get; set; }

    [Inject]
    NavigationManager NavigationManager { get; set; }

    private DebounceHelper DebounceHelper { get; set; } = new DebounceHelper();

    HxModal _registerDogModal;
    bool _saving;

    TelerikGrid<DogGridModel> _grid;
    
    string SearchText;
    bool _showGrid;
    int CurrentPage { get; set; } = 1;

    private string EventId { get; set; }

    public async Task ShowRegisterDogModalAsync(string eventId)
    {
        // Until the modal reference has been set, the call returns without storing the event id or
        // showing anything.
        if (_registerDogModal == null)
        {
            return;
        }
        
        EventId = eventId;
        // Clearing the search and hiding the grid makes every reopened modal start empty, not on
        // the previous results.
        SearchText = null;
        _showGrid = false;
        await _registerDogModal.ShowAsync();
    }
    
    private async Task OnSearchTextChanged(string searchText)
    {
        SearchText = searchText;
        if (!string.IsNullOrEmpty(SearchText))
        {
            _showGrid = true;
            _initialLoad = true;
            // Rebind on activate allows times for the TelerikLoader to show while it fetches and the grid to update on callback
            _grid?.Rebind();
        }
        else
        {
            // Empty text only hides the grid; no query is sent.
            _showGrid = false;
        }
    }

    bool _initialLoad = true;
    private async Task ReadItems(GridReadEventArgs args)
    {
        // Debounce to self cancel if text changed
        if (await DebounceHelper.DebounceAsync(SearchText, 0, 300))
        {
            // A true result from the debounce ends this read without calling the API.
            return;
        }
        
        _initialLoad = true;
        StateHasChanged();

        var filter = new DogGridFilterModel
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            EventId = EventId,
            ShowInactive = false
        };

        var apiResult = await DogService.GetGrid(filter);
        // Writes the API result into the grid's read arguments.
        apiResult.ToTelerikDataClientResult(args);

        // Clearing the flag after the data arrives and re-rendering ends the loading state.
        _initialLoad = false;
        StateHasChanged();
    }

    private async Task RegisterDog(GridRowClickEventArgs obj)
    {
        var dog = obj.Item as DogGridModel;
        
        // Escaping keeps the current URL, including its own query string, as a single returnUrl
        // value: "&" becomes "%26".
        NavigationManager.NavigateTo($"/eventregistration/{EventId}/{dog.OwnerId}/{dog.Id}/true?returnUrl={Uri.EscapeDataString(NavigationManager.Uri)}", false, false);
    }
}
