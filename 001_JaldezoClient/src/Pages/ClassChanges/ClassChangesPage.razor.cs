/*
 * Code-behind for a Blazor page that shows class changes in two Telerik grids, pending and
 * reviewed, which share one search text. Assigning SearchText stores it in Filter and calls
 * OnFilter, which resets both page numbers and rebinds each grid that exists. Each grid's read
 * handler debounces, sends the search text and the grid's request to the service, writes the
 * result into the read arguments and keeps the total for its tab title. Both edit entry points
 * forward to the same modal.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.ClassChanges;
using Jaldezo.Client.StateContainers;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.ClassChanges;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.ClassChanges;

[Authorize]
public partial class ClassChangesPage
{
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ClassChangeService ClassChangeService { get; set; }

    [Inject]
    public SidebarStateContainer SidebarStateContainer { get; set; }

    private ClassChangeEditModal ClassChangeEditModal { get; set; }
    /// <summary>
    /// Filter holds the search text, and the SearchText getter turns a null value into "", so
    /// requests and debounce keys never carry null.
    /// </summary>
    private ClassChangeGridFilterModel Filter { get; set; } = new ClassChangeGridFilterModel();
    private DebounceHelper DebounceHelper { get; set; } = new DebounceHelper();
    private DebounceHelper PendingDebounceHelper { get; set; } = new DebounceHelper();

    private string _persistentTabId { get; set; } = "pending";
    private bool _initialLoad = true;

    private int CurrentPage { get; set; } = 1;
    private int PendingCurrentPage { get; set; } = 1;

    private int PendingCount { get; set; }
    private int ReviewedCount { get; set; }

    /// <summary>
    /// Both titles show the total from the last completed read of their grid, so they read "Pending
    /// (0)" and "Reviewed (0)" until the first read finishes.
    /// </summary>
    public string PendingTitle => $"Pending ({PendingCount})";
    public string ReviewedTitle => $"Reviewed ({ReviewedCount})";

    private readonly CardSettings _cardSettings = new CardSettings
    {
        BodyCssClass = "classchanges-tp"
    };

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }

    #region Grid Methods

    private TelerikGrid<ClassChangeGridModel> _grid;
    private async Task ReadItems(GridReadEventArgs args)
    {
        // Each grid has its own DebounceHelper keyed on SearchText, so a search change coalesces
        // reads for up to 300 ms; a superseded call returns without filling args and leaves that
        // grid unchanged.
        if (await DebounceHelper.DebounceAsync(SearchText, 0, 300)) return;
        var request = new ClassChangeGridFilterModel
        {
            SearchText = this.SearchText,
            DataSourceRequest = args.Request,
        };
        var response = await ClassChangeService.GetGrid(request);
        response.ToTelerikDataClientResult(args);
        ReviewedCount = args.Total;
        // Whichever grid finishes its first read clears this flag.
        _initialLoad = false;
    }

    private TelerikGrid<PendingClassChangeGridModel> _pendingGrid;
    private async Task PendingReadItems(GridReadEventArgs args)
    {
        // The pending grid uses its own helper with the same 0 and 300 arguments as ReadItems.
        if (await PendingDebounceHelper.DebounceAsync(SearchText, 0, 300)) return;
        var request = new ClassChangeGridFilterModel
        {
            SearchText = this.SearchText,
            DataSourceRequest = args.Request,
        };
        var response = await ClassChangeService.GetPendingGrid(request);
        response.ToTelerikDataClientResult(args);
        // The sidebar is notified only when a pending read was not superseded by the debounce.
        this.SidebarStateContainer.NotifyStateChanged();
        PendingCount = args.Total;
        _initialLoad = false;
    }

    #endregion

    private async Task AddEdit(string id = null)
    {
        // The modal reference is only set once the page has rendered, so a call before that
        // returns without doing anything.
        if (ClassChangeEditModal == null) return;
        await ClassChangeEditModal.AddEdit(id);
    }

    private async Task AddEditPending(string id = null)
    {
        if (ClassChangeEditModal == null) return;
        await ClassChangeEditModal.AddEdit(id);
    }

    #region Filter Methods

    private string SearchText
    {
        get => Filter.SearchText ?? "";
        // Every assignment rebinds both grids, even when the value has not changed.
        set
        {
            Filter.SearchText = value;
            OnFilter();
        }
    }

    private void OnFilter()
    {
        CurrentPage = 1;
        PendingCurrentPage = 1;
        // The grid references stay null until the grids render, and Rebind starts PendingReadItems
        // or ReadItems again.
        if (_pendingGrid != null) _pendingGrid.Rebind();
        if (_grid != null) _grid.Rebind();
    }

    public void ClearFilter()
    {
        // A fresh filter makes SearchText "" again, and OnFilter then returns both grids to page
        // 1.
        Filter = new ClassChangeGridFilterModel();
        OnFilter();
    }

    #endregion
}
