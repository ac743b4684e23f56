/*
 * Backs an authorized breeds page whose Telerik grid loads rows from BreedService. Setting the
 * search text or the inactive toggle writes into the shared Filter, resets to the first page and
 * rebinds the grid, which calls ReadItems to fetch and return rows.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Breeds;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Breeds;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Breeds;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/Breeds")]
public partial class BreedsPage : ComponentBase
{
    [Inject] NavigationManager NavigationManager { get; set; } = null!;
    [Inject] BreedService BreedService { get; set; } = null!;

    BreedGridFilterModel Filter { get; set; } = new();
    DebounceHelper DebounceHelper { get; set; } = new ();
    bool _initialLoad = true;
    TelerikGrid<BreedGridModel> _grid = null!;
    int CurrentPage { get; set; } = 1;

    BreedEditModal BreedEditModal { get; set; } = null!;

    protected override Task OnAfterRenderAsync(bool firstRender)
    {
        return base.OnAfterRenderAsync(firstRender);
    }

    protected override async Task OnParametersSetAsync()
    {
    }

    async Task ReadItems(GridReadEventArgs args)
    {
        // When the debounce call returns true, the read stops and gives the grid no result.
        if (await DebounceHelper.DebounceAsync(SearchText))
        {
            return;
        }
        // A fresh filter carries the grid's paging and sorting request along with the current
        // search text and inactive flag.
        var f = new BreedGridFilterModel
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            ShowInactive = ShowInactive
        };

        var breeds = await BreedService.GetGrid(f);

        breeds.ToTelerikDataClientResult(args);
        _initialLoad = false;
    }

    private async Task AddEdit(string? id = null)
    {
        // If the modal reference was never set, nothing opens.
        if (BreedEditModal is null)
        {
            return;
        }
        await BreedEditModal.AddEdit(id);
    }

    string SearchText
    {
        // A null search text reads as an empty string.
        get => Filter.SearchText ?? "";
        set
        {
            Filter.SearchText = value;
            OnFilter();
        }
    }

    bool ShowInactive
    {
        get => Filter.ShowInactive;
        set
        {
            Filter.ShowInactive = value;
            OnFilter();
        }
    }

    void OnFilter()
    {
        CurrentPage = 1;
        // The grid reference may still be null before the first render, so rebinding is skipped
        // then.
        _grid?.Rebind();
    }
    public void ClearFilter()
    {
        Filter = new();
        OnFilter();
    }
}
