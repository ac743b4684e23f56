/*
 * Supplies the injected services and state for the My Dogs page, and loads the list from
 * DogService.GetUserDogs once when the component initializes.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Shared.Models.Dogs;

namespace Jaldezo.Client.Pages.Member.Dogs;

public partial class Index
{
    [Inject] private DogService DogService { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    private List<DogCardViewModel> _dogs { get; set; } = new();
    private bool _initialLoad;
    private bool _showDetails;

    #region Router/Navigation Entry Methods

    protected override async Task OnInitializedAsync()
    {
        await LoadDogs();
    }

    #endregion

    #region Api Call Related Methods

    private async Task LoadDogs()
    {
        // _initialLoad is true while GetUserDogs is awaited. If the call throws, the flag stays
        // true and _dogs keeps its prior value.
        _initialLoad = true;

        _dogs = await DogService.GetUserDogs();

        _initialLoad = false;
    }

    #endregion
}
