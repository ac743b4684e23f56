/*
 * Backs an authorized titles page whose Telerik grid loads rows from TitleService. Setting the
 * search text or show-inactive flag updates Filter, resets CurrentPage to 1 and rebinds the grid,
 * which calls ReadItems. ReadItems debounces, rebuilds Filter with the grid's request and writes
 * the service result into the grid arguments.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Titles;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Titles;
using Telerik.Blazor.Components;
namespace Jaldezo.Client.Pages.Titles;

[Authorize]
[Layout( typeof( MainLayout ) )]
public partial class TitlesPage
{
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private TitleService TitleService { get; set; }

    private DebounceHelper DebounceHelper { get; set; } = new();
    private TitleGridFilterModel Filter { get; set; } = new();
    private TelerikGrid<TitleGridModel> _grid;
    private TitleEditModal TitleEditModal { get; set; }

    private bool _initialLoad = true;
    private int CurrentPage { get; set; } = 1;

    protected override Task OnAfterRenderAsync( bool firstRender )
    {
        return base.OnAfterRenderAsync( firstRender );
    }

    protected override async Task OnParametersSetAsync()
    {
    }

    private async Task ReadItems( GridReadEventArgs args )
    {
        // Skips the fetch when DebounceHelper returns true, so a burst of search changes does not
        // each reach the service.
        if ( await DebounceHelper.DebounceAsync( SearchText, 0, 300 ) )
            return;

        // Combines the grid's paging and sorting request with the current search values in one
        // filter.
        Filter = new TitleGridFilterModel
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            ShowInactive = ShowInactive
        };
        var response = await TitleService.GetGrid(Filter);
        response.ToTelerikDataClientResult(args);
        _initialLoad = false;
    }

    private async Task AddEdit( string id = null )
    {
        // When the modal reference is not set, the call does nothing.
        if (TitleEditModal is null)
            return;

        await TitleEditModal.AddEdit(id);
    }

    private string SearchText
    {
        // A null search text reads as an empty string.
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
        // The grid reference is null before it is rendered, so no rebind happens then.
        _grid?.Rebind();
    }

    public void ClearFilter()
    {
        // A fresh filter drops both the search text and the show-inactive flag before rebinding
        // from page 1.
        Filter = new TitleGridFilterModel();
        OnFilter();
    }
}
