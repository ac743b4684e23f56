/*
 * Code-behind for a Blazor grid of national invite top-10 entries: GetGridData fetches splash
 * entries for a division, splash type and the selected class from SplashJumpService and hands them
 * to the grid request, while a class change refreshes the grid and ViewDog opens a dog's edit
 * page.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Jaldezo.Client.Icons;
using Jaldezo.Client.Services.Api.SplashJumps;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.NationalInvites;

namespace Jaldezo.Client.Components.NationalInvitesTop10;

public partial class NationalInviteTop10GridComponent
{
    [Inject] public NavigationManager NavigationManager { get; set; }

    [Inject] public SplashJumpService SplashJumpService { get; set; } = null!;

    [Parameter] public DivisionGridModel Division { get; set; } = new();
    [Parameter] public DropdownItem<SplashType> SplashTypeDropdown { get; set; } = null!;

    [Parameter]
    public string SelectedClass
    {
        get => _selectedClass;
        set
        {
            // Refreshes only when switching from one non-null class to a different one, so the
            // first assignment, made while the field is still null, triggers no reload.
            var shouldRefresh = value != null && _selectedClass != null && _selectedClass != value;

            // The field is updated before the refresh so GetGridData reads the new class.
            _selectedClass = value;

            if (shouldRefresh) { Grid.RefreshDataAsync(); }
        }
    }

    private string _selectedClass;
    public HxGrid<NationalInviteTop10Model> Grid { get; set; }

    public async Task<GridDataProviderResult<NationalInviteTop10Model>> GetGridData(
        string divisionId, SplashType splashType, GridDataProviderRequest<NationalInviteTop10Model> request)
    {
        // Without a division id the service is not called and the grid gets an empty list.
        if (string.IsNullOrEmpty(divisionId)) { return request.ApplyTo(new List<NationalInviteTop10Model>()); }

        var data =
            await SplashJumpService.GetSplashesForNationalInviteTop10Async(
                new NationalInviteSplashesFilter { SplashType = splashType, Class = SelectedClass, DivisionId = divisionId });
        return request.ApplyTo(data);
    }

    private void ViewDog(string dogId) { NavigationManager.NavigateTo($"/dog/edit/{dogId}"); }
}
