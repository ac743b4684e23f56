/*
 * Shows events in a Telerik grid whose server query comes from one shared filter model. Each
 * filter property writes into that model and calls OnFilter, which goes back to page one and
 * rebinds the grid, so ReadItems runs again. ReadItems debounces on the search text, copies the
 * filter together with the grid's data source request, and passes the service result to the grid.
 * Parameter setup records the facility and the user's admin flag and id, and cell rendering uses
 * the id to mark the user's own events.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Pages.Events;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Events;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Components.Events;

public partial class EventsGridComponent : ComponentBase
{
#pragma warning disable CA1030
#pragma warning disable S1133
    private EventsMapOffCanvas _eventsMapOffCanvasOffcanvas = default!;
    [Parameter] public string? FacilityIdParam { get; set; }
    [Parameter] public string GridHeight { get; set; } = "calc(100vh - 300px)";
    [Parameter] public string? FacilitySecretaryId { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private EventService EventService { get; set; }
    [Inject] private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    /// <summary>
    /// These setters send every filter change through OnFilter, so any edit restarts at page one
    /// and queries again. The getter turns a null search into an empty string.
    /// </summary>
    private string? SearchText { get => Filter.SearchText ?? ""; set { Filter.SearchText = value; OnFilter(); } }
    private EventStatus? EventStatusFilter { get => Filter.EventStatus ?? null; set { Filter.EventStatus = value; OnFilter(); } }
    private string? FacilityId { get => Filter.FacilityId ?? null; set { Filter.FacilityId = value; OnFilter(); } }
    private bool ShowInactive { get => Filter.ShowInactive; set { Filter.ShowInactive = value; OnFilter(); } }
    private bool ShowConflicts { get => Filter.ShowConflicts; set { Filter.ShowConflicts = value; OnFilter(); } }
    private bool ShowMyFacilities { get => Filter.ShowMyFacilities; set { Filter.ShowMyFacilities = value; OnFilter(); } }
    private EventGridFilterModel Filter { get; set; } = new();
    private int CurrentPage { get; set; } = 1;
    private TelerikGrid<EventGridModel> _grid = default!;
    private DuplicateEventModal _duplicateEventModal = default!;
    private DebounceHelper DebounceHelper { get; set; } = new();
    private bool _isAdmin;
    private string _userId;
    private bool _initialLoad = true;
    private bool _allowMapView = true;

    protected override Task OnAfterRenderAsync(bool firstRender) => base.OnAfterRenderAsync(firstRender);

    protected override async Task OnParametersSetAsync()
    {
        // Assigning through the FacilityId property calls OnFilter each time parameters are set.
        // On the first call _grid is still unassigned, so only CurrentPage is reset.
        FacilityId = FacilityIdParam ?? null;

        var authState = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();

        var user = authState.User;
        // The user counts as admin when an AccountType claim holds either of the two listed
        // values.
        _isAdmin = user.Claims.HasClaimAnyValue("AccountType", "Admin", "System Admin");
        _userId = user.GetId();
    }

    private async Task ReadItems(GridReadEventArgs args)
    {
        // A true result ends the read here, before any data is handed to args.
        if (await DebounceHelper.DebounceAsync(SearchText))
        {
            return;
        }

        // A new model is built instead of reusing Filter, so the grid's DataSourceRequest is
        // attached without changing the shared filter state.
        var filter = new EventGridFilterModel()
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            FacilityId = FacilityId,
            ShowInactive = ShowInactive,
            ShowMyFacilities = ShowMyFacilities,
            ShowConflicts = ShowConflicts,
            EventStatus = EventStatusFilter
        };
        (await EventService.GetGridAsync(filter)).ToTelerikDataClientResult(args);

        _initialLoad = false;
    }

    private async Task AddEdit(string? id = null)
    {
        // With a facility parameter, the editor opens through the JavaScript open call and this
        // page is kept. Without one, in-app navigation replaces the page.
        if (FacilityIdParam != null)
        {
            if (id == null)
            {
                await JS.InvokeVoidAsync("open", $"/event/edit/");
            }
            else
            {
                await JS.InvokeVoidAsync("open", $"/event/edit/{id}");
            }
        }
        else
        {
            if (id == null)
            {
                NavigationManager.NavigateTo("/event/edit");
            }
            else
            {
                NavigationManager.NavigateTo($"/event/edit/{id}");
            }
        }
    }
    private async Task DuplicateEvent(string eventId)
    {
        if (_duplicateEventModal == null)
        {
            return;
        }
        await _duplicateEventModal.DuplicateEventAsync(eventId);
    }

    public void OnCellRenderHandler(GridCellRenderEventArgs args)
    {
        var item = args.Item as EventGridModel;
        // Own-event styling applies only when no facility parameter is set. For example, a row
        // whose SecretaryId equals the user's id gets user-event on the general list but
        // not-user-event in a facility view.
        args.Class = item.SecretaryId == _userId && FacilityIdParam == null ? "user-event" : "not-user-event";
    }

    private async Task OpenEventsMap(EventGridModel row)
    {
        var mapRows = new List<EventGridModel>();

        mapRows.Add(row);

        // The clicked row always comes first, followed by any overlapping events. A row with no
        // overlaps is shown on the map alone.
        if (row?.OverlapResult?.Overlaps != null)
        {
            mapRows.AddRange(row.OverlapResult.Overlaps);
        }

        await _eventsMapOffCanvasOffcanvas.ShowAsync($"Event conflicts with {row.Name}", mapRows);
    }

    private async Task EditUser(string? id = null)
    {
        await JS.InvokeVoidAsync("open", $"/administration/user/edit/{id}");
    }
    private void OnFilter()
    {
        // Resetting to page one keeps a narrowed filter from leaving the grid on a page past the
        // end of the new results.
        CurrentPage = 1;
        _grid?.Rebind();
    }
    public void ClearFilter()
    {
        // Resetting Filter also resets SearchText, EventStatus and all of the checkbox flags at
        // once, while FacilityId keeps the given venue.
        Filter = new() { FacilityId = FacilityIdParam };
        OnFilter();
    }

    private async Task EventsMapViewClosed()
    {
        // Turning _allowMapView off and then on in two separate render passes lets markup gated by
        // the flag be removed and built again once the map view closes.
        await InvokeAsync(() =>
        {
            _allowMapView = false;
            StateHasChanged();
        });

        await InvokeAsync(() =>
        {
            _allowMapView = true;
            StateHasChanged();
        });
    }

#pragma warning restore CA1030
#pragma warning restore S1133
}
