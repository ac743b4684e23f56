/*
 * Shows a Telerik grid of event no-shows, filtered by search text and an inactive toggle. Setting
 * either filter property stores it in Filter, resets CurrentPage to 1 and asks the grid to rebind.
 * ReadItems answers a grid read: it debounces the search text, builds a request from the grid's
 * request and the filter values, and loads the service result into the grid. The edit actions open
 * event or user edit pages through the JavaScript "open" function.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Jaldezo.Client.Pages.Administration.Users;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.EventRegistration;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.NoShows;

[Authorize]
[Layout(typeof(Layouts.MainLayout))]
[Route("/administration/NoShows")]
public partial class NoShowPage
{
    #region Properties

    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private EventRegistrationService EventRegistrationService { get; set; } = default!;
    [Inject] private IJSRuntime JS { get; set; } = default!;

    private TelerikGrid<NoShowGridModel> _grid = default!;
    private NoShowFilterModel Filter { get; set; } = new();
    private Helpers.DebounceHelper DebounceHelper { get; set; } = new();
    private bool _initialLoad = true;
    private int CurrentPage { get; set; } = 1;
    private UserEditModal UserEditModal { get; set; } = default!;

    #endregion
    
    #region On Initialized

    protected override async Task OnInitializedAsync()
    {
        
    }

    #endregion

    #region AfterRender

    protected override Task OnAfterRenderAsync(bool firstRender)
    {
        return base.OnAfterRenderAsync(firstRender);
    }

    #endregion

    #region OnParametersSet

    protected override async Task OnParametersSetAsync()
    {
        
    }

    #endregion

    #region Methods & Grid Events
    
    private async Task ReadItems(GridReadEventArgs args)
    {
        // When the helper returns true, the read stops before querying the service, so
        // _initialLoad stays unchanged.
        if (await DebounceHelper.DebounceAsync(SearchText, 0, 300)) return;

        var request = new NoShowFilterModel
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            ShowInactive = ShowInactive
        };
        (await EventRegistrationService.GetEventNoShowGrid(request)).ToTelerikDataClientResult(args);
        // Cleared only after a read has reached the service.
        _initialLoad = false;
    }
    
    private async Task EditEvent(string id)
    {
        await JS.InvokeVoidAsync("open", [$"/event/edit/{id}"]);
    }
    
    private async Task EditUser(string? id = null)
    {
        // With a null id the URL ends at "edit/".
        await JS.InvokeVoidAsync("open", [$"/administration/user/edit/{id}"]);
    }
    
    private string? SearchText
    {
        // A null search text reads back as "".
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
        
        // Before the grid reference is set, only the filter and page change.
        if (_grid != null!)
        {
            // The rebind is not awaited, so the setter returns before the reload finishes.
            _ = _grid.Rebind(); // fire-and-forget
        }
    }
    
    public void ClearFilter()
    {
        // Resets both filters to the defaults of a new model.
        Filter = new NoShowFilterModel();
        OnFilter();
    }

    #endregion
}
