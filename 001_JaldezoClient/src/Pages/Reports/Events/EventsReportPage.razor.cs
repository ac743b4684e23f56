/*
 * Backs a Blazor page that lists events in a Telerik report grid, keeping the user's filter
 * through UserService and the grid layout in browser local storage. When the grid asks for data,
 * ReadItems debounces the search text and loads the saved filter on the first read. It then
 * attaches the grid's request to Filter and fetches rows from EventService. Search and offcanvas
 * changes update Filter, save it, return to page 1 and rebind, which leads to another read.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Blazored.LocalStorage;
using Telerik.Blazor.Components;
using Jaldezo.Client.Components;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Client.Services.Api.Users;
using Havit.Blazor.Components.Web.Bootstrap;

namespace Jaldezo.Client.Pages.Reports.Events;

[Authorize]
[Layout(typeof(Layouts.MainLayout))]
[Route("/Reports/Events")]
public partial class EventsReportPage
{
    private EventsFilterOffcanvas _eventsFilterOffcanvas = null!;
    private TelerikGrid<EventReportGridModel> _grid = null!;

    [Inject] private EventService EventService { get; set; } = null!;
    [Inject] private UserService UserService { get; set; } = null!;
    private EventReportGridFilterModel Filter { get; set; } = new EventReportGridFilterModel();
    [Inject] private ILocalStorageService LocalStorage { get; set; } = null!;

    /// <summary>
    /// Local storage key that OnStateInit reads, SaveState writes and ResetState removes.
    /// </summary>
    private string stateStorageKey = "EventReportGrid";

    private DebounceHelper DebounceHelper { get; set; } = new();

    /// <summary>
    /// While true, ReadItems reloads the saved filter before fetching; the export methods also
    /// raise it while they run.
    /// </summary>
    private bool _initialLoad = true;
    private int CurrentPage { get; set; } = 1;


    /// <summary>
    /// Sets the flag, re-renders and waits 50 ms before the grid writes the Excel file, then clears
    /// the flag.
    /// </summary>
    private async Task ExportToExcel()
    {
        _initialLoad = true;
        StateHasChanged();
        await Task.Delay(50);
        await _grid.SaveAsExcelFileAsync();
        _initialLoad = false;
    }

    private async Task ExportToCsv()
    {
        _initialLoad = true;
        StateHasChanged();
        await Task.Delay(50);
        await _grid.SaveAsCsvFileAsync();
        _initialLoad = false;
    }

    private async Task ReadItems(GridReadEventArgs args)
    {
        // When DebounceHelper reports true for the current search text, this read returns without
        // fetching.
        if (await DebounceHelper.DebounceAsync(Filter.SearchText))
            return;

        // Only load saved filter once, on initial load
        if (_initialLoad && UserService is not null)
        {
            // A saved filter replaces Filter entirely, so any values set before the first read are
            // overwritten.
            var savedFilter = await UserService.GetEventReportFilter();
            if (savedFilter is not null)
            {
                // Apply saved filter
                Filter = savedFilter;
            }
            else
            {
                // Fall back to default filter
                await SetDefaultFilters();
            }
        }

        // The grid's paging and sorting request travels inside Filter, so one object carries both
        // to EventService.
        Filter.DataSourceRequest = args.Request;

        var response = await EventService.GetReportGridAsync(Filter);
        response.ToTelerikDataClientResult(args);

        // After the first read, later reads use the in-memory Filter instead of the saved one.
        _initialLoad = false;
    }

    private async Task SetDefaultFilters()
    {
        Filter = new EventReportGridFilterModel();
    }

    private async Task FilterOffcanvasClosed()
    {
    }

    /// <summary>
    /// Copies values into the existing Filter instead of replacing it, so its DataSourceRequest is
    /// kept.
    /// </summary>
    private async Task Filtered(EventReportGridFilterModel eventReportGridFilterModel)
    {
        Filter.SearchText = eventReportGridFilterModel.SearchText;
        Filter.FacilityId = eventReportGridFilterModel.FacilityId;
        Filter.EventStatus = eventReportGridFilterModel.EventStatus;
        Filter.StartDate = eventReportGridFilterModel.StartDate;
        Filter.EndDate = eventReportGridFilterModel.EndDate;
        Filter.Distance = eventReportGridFilterModel.Distance;
        Filter.Address = eventReportGridFilterModel.Address;
        Filter.SeasonId = eventReportGridFilterModel.SeasonId;
        Filter.SecretaryUserId = eventReportGridFilterModel.SecretaryUserId;
        OnFilter();
    }

    private async Task AdvancedFilter()
    {
        // A separate copy is passed, so the offcanvas does not change Filter directly; new values
        // arrive through Filtered.
        await _eventsFilterOffcanvas.OpenAsync(new EventReportGridFilterModel
        {
            SearchText = Filter.SearchText,
            FacilityId = Filter.FacilityId,
            EventStatus = Filter.EventStatus,
            StartDate = Filter.StartDate,
            EndDate = Filter.EndDate,
            Distance = Filter.Distance,
            Address = Filter.Address,
            SeasonId = Filter.SeasonId,
            SecretaryUserId = Filter.SecretaryUserId,
        });
    }

    private async Task OnStateInit(GridStateEventArgs<EventReportGridModel> args)
    {
        try
        {
            // if the requested component state is stored in local storage, it will be loaded,
            // otherwise the null check will leave the grid at its default settings
            var gridState = await LocalStorage.GetItemAsync<GridState<EventReportGridModel>>(stateStorageKey);

            if (gridState is not null)
            {
                // replace the args.GridState object to set the state of the grid
                args.GridState = gridState;
            }
        }
        catch (InvalidOperationException)
        {
            // interop may not be available yet during initialization; the grid keeps its default settings
        }
    }

    private async Task OnStateChanged(GridStateEventArgs<EventReportGridModel> arg)
    {
        await SaveState();
    }

    private async Task SaveState()
    {
        // Each grid state change overwrites the single stored entry under stateStorageKey.
        var gridState = _grid.GetState();

        await LocalStorage.SetItemAsync(stateStorageKey, gridState);
    }

    private async Task ResetState()
    {
        // Null puts the grid back to its default layout; removing the stored entry means
        // OnStateInit finds nothing next time.
        await _grid.SetStateAsync(null);
        await LocalStorage.RemoveItemAsync(stateStorageKey);
    }

    private string SearchText
    {
        // A null search text is shown as an empty string.
        get => Filter.SearchText ?? "";
        set
        {
            // Each change saves and rebinds right away; debouncing happens later in ReadItems.
            Filter.SearchText = value;
            OnFilter();
        }
    }

    private async Task OnFilter()
    {
        await UserService.SaveEventReportFilter(Filter);
        // Returning to page 1 means a smaller result, such as 2 pages after viewing page 5, still
        // shows rows.
        CurrentPage = 1;
        _grid?.Rebind();
    }

    public async Task ClearFilter()
    {
        // Resets Filter and the grid layout, then saves the default filter so later initial loads
        // no longer restore the old one.
        await SetDefaultFilters();
        await ResetState();
        OnFilter();
    }
}
