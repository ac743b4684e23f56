/*
 * Shows facilities in a Telerik grid, filtered by search text, season year and an inactive flag
 * kept in one shared Filter model. Each filter property setter writes into Filter and calls
 * OnFilter, which rebinds the grid; the grid then calls ReadItems, which builds the request sent
 * to the facility service. Startup loads the season dropdown and sets Year to the current season.
 * Claims read from the authentication state set the admin flag and the user id, and the id is used
 * to style each row.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Seasons;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Facilities;

[Authorize]
public partial class FacilitiesPage : ComponentBase
{
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    [Inject]
    private FacilityService FacilityService { get; set; } = null!;
    [Inject]
    private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; } = null!;
    [Inject]
    private SeasonService SeasonService { get; set; } = null!;
    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    private FacilityGridFilterModel Filter { get; set; } = new FacilityGridFilterModel();
    private DebounceHelper DebounceHelper { get; set; } = new();
    private TelerikGrid<FacilityGridModel> _grid = null!;
    private List<DropdownItem> Seasons { get; set; } = new List<DropdownItem>();
    private bool _initialLoad = true;
    private int CurrentPage { get; set; } = 1;
    private bool _isAdmin = false;
    private string? _userId;

    // Lifecycle Methods

    protected override async Task OnInitializedAsync()
    {
        Seasons = await SeasonService.GetDropdownAsync();
        SeasonEditModel currentSeason = await SeasonService.GetCurrentSeason();
        // Setting Year goes through its setter, so this also calls OnFilter; _grid may not exist
        // yet, which the null-conditional Rebind allows.
        Year = currentSeason.SeasonYear.ToString(); // default to current season
    }

    protected override async Task OnParametersSetAsync()
    {
        AuthenticationState authenticationState = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();
        System.Security.Claims.ClaimsPrincipal user = authenticationState.User;
        // _isAdmin is true when an AccountType claim has either listed value.
        _isAdmin = user.Claims.HasClaimAnyValue("AccountType", new[] { "Admin", "System Admin" });
        _userId = user.GetId();
    }

    // Event Handlers

    private async Task ReadItems(GridReadEventArgs args)
    {
        // When the debounce helper returns true this read is abandoned and the grid receives no
        // result for it.
        if (await DebounceHelper.DebounceAsync(SearchText, 0, 300))
        {
            return;
        }

        // A fresh model is built on each read so the grid's current paging and sorting request
        // travels with the filter values.
        var filter = new FacilityGridFilterModel
        {
            SearchText = SearchText,
            Year = Year,
            DataSourceRequest = args.Request,
            ShowInactive = ShowInactive
        };
        (await FacilityService.GetGrid(filter)).ToTelerikDataClientResult(args);
        _initialLoad = false;
    }

    private async Task AddEdit(string? id = null)
    {
        if (id == null)
        {
            NavigationManager.NavigateTo("/facility/edit", false);
        }
        else
        {
            NavigationManager.NavigateTo($"/facility/edit/{id}", false);
        }
    }

    private async Task EditUser(string? id = null)
    {
        // Calls the browser's global open function with the user edit path.
        await JS.InvokeVoidAsync("open", $"/administration/user/edit/{id}");
    }

    public void OnCellRenderHandler(GridCellRenderEventArgs args)
    {
        FacilityGridModel item = (FacilityGridModel)args.Item;
        // Rows whose SecretaryId equals the signed-in user's id get the user-facility class; all
        // others get not-user-facility.
        args.Class = item.SecretaryId == _userId ? "user-facility" : "not-user-facility";
    }

    // Helper and Configuration Variables   

    private string SearchText
    {
        // Returns an empty string when unset, so the debouncer and the filter never receive null.
        get => Filter.SearchText ?? "";
        set
        {
            Filter.SearchText = value;
            OnFilter();
        }
    }

    private string? Year
    {
        get => Filter.Year ?? null;
        set
        {
            Filter.Year = value;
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

    // Event Handlers

    private void OnFilter()
    {
        // Resets CurrentPage to 1 before rebinding.
        CurrentPage = 1;
        _grid?.Rebind();
    }

    public void ClearFilter()
    {
        // Replacing the whole model clears all three filters at once with a single OnFilter call
        // instead of one call per setter.
        Filter = new FacilityGridFilterModel();
        OnFilter();
    }
}
