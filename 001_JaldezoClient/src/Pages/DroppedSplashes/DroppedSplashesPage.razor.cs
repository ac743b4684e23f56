/*
 * Supplies the data for a Telerik grid of NoShowGridModel rows, fetched through
 * EventRegistrationService. The grid's read handler debounces on the search text, then builds a
 * filter from the search text and the inactive flag and passes the service result to the grid.
 * Changing either filter property, or clearing the filter, resets to page one and asks the grid to
 * rebind, which runs the read again.
 */
using Havit.Blazor.Components.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.EventRegistration;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.DroppedSplashes;

public partial class DroppedSplashesPage : ComponentBase
{
    private NoShowFilterModel Filter { get; set; } = new();
    private DebounceHelper DebounceHelper { get; set; } = new();
    private bool _initialLoad = true;
    private TelerikGrid<NoShowGridModel> _grid;
    
    // paging
    private int CurrentPage { get; set; } = 1;

    #region injections

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private EventRegistrationService EventRegistrationService { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    #endregion

    #region Lifecycle methods

    protected override async Task OnInitializedAsync()
    {
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }

    protected override async Task OnParametersSetAsync()
    {
    }

    #endregion

    private async Task ReadItems(GridReadEventArgs args)
    {
        // When DebounceAsync returns true, this read is abandoned and the grid gets no data for
        // this request.
        if (await DebounceHelper.DebounceAsync(SearchText))
            return;

        // A new filter is built that pairs the grid's paging and sorting request with the current
        // search text and inactive flag.
        NoShowFilterModel filter = new()
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            ShowInactive = ShowInactive
        };

        var result = await EventRegistrationService.GetDroppedSplashesGrid(filter);
        

        result.ToTelerikDataClientResult(args);
        _initialLoad = false;
    }

    #region navigation functions

    private async Task EditEvent(string id)
    {
        // Calls the JavaScript open function with a relative URL; for example, id 42 gives
        // /event/edit/42.
        await JS.InvokeVoidAsync("open", "/event/edit/" + id);
    }

    private async Task EditUser(string id = null)
    {
        // A null id leaves the URL ending in /administration/user/edit/.
        await JS.InvokeVoidAsync("open", "/administration/user/edit/" + id);
    }

    #endregion

    #region filtering

    private string SearchText
    {
        // Null search text is read as an empty string, so callers always receive a non-null value.
        get => Filter.SearchText ?? "";
        set
        {
            Filter.SearchText = value;
            OnFilter();
        }
    }

    private bool ShowInactive
    {
        get => Filter.ShowInactive;
        set
        {
            Filter.ShowInactive = value;
            OnFilter();
        }
    }

    private void OnFilter()
    {
        CurrentPage = 1;
        // _grid may still be null, hence the null-conditional call; Rebind makes the grid run
        // ReadItems again.
        _grid?.Rebind();
    }

    public void ClearFilter()
    {
        // Replacing Filter resets both values without running their setters, so OnFilter runs only
        // once.
        Filter = new();
        OnFilter();
    }
    
    #endregion
}
