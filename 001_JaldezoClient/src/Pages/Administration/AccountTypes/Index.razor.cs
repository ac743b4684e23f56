/*
 * Page logic for the account type admin screen. Typing in the search box writes into Filter and
 * rebinds the grid from page one. The grid's OnRead handler debounces, fetches a page from
 * AccountTypeService and fills the grid. Add and Edit open the edit offcanvas, and closing it
 * rebinds the grid again.
 */
using Havit.Blazor.Components.Web;
using Microsoft.AspNetCore.Components;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.AccountTypes;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.AccountTypes;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Administration.AccountTypes;

public partial class Index : IDisposable
{
    [Inject] protected AccountTypeService AccountTypeService { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IHxMessengerService MessengerService { get; set; } = null!;

    private DebounceHelper DebounceHelper { get; set; } = new();

    private TelerikGrid<AccountTypeGridViewModel> _grid = null!;
    private AccountTypeEditOffcanvas _editOffcanvas = null!;
    private bool _initialLoad = true;

    private AccountTypeGridFilterModel Filter { get; set; } = new();

    /// <summary>
    /// Each keystroke starts a grid read. A read superseded by a newer one within the debounce
    /// delay is dropped in ReadItems.
    /// </summary>
    private string SearchText
    {
        get => Filter.SearchText ?? "";
        set
        {
            Filter.SearchText = value;
            OnFilter();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    private async Task Edit(AccountTypeGridViewModel application)
    {
        await _editOffcanvas.AddEditAsync(application.Id);
    }

    private async Task Add()
    {
        await _editOffcanvas.AddEditAsync(null);
    }

    private async Task ReadItems(GridReadEventArgs args)
    {
        // True means a later call cancelled this one's delay, so this stale read returns without
        // fetching.
        if (await DebounceHelper.DebounceAsync(SearchText))
        {
            return;
        }

        var filter = new AccountTypeGridFilterModel
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request
        };

        (await AccountTypeService.GetGrid(filter)).ToTelerikDataClientResult<AccountTypeGridViewModel>(args);
        // Cleared after the first read, which hides the loader on the next render.
        _initialLoad = false;
    }

    private void OnFilter()
    {
        _grid.CurrentPage = 1;
        _grid.Rebind();
    }

    public async Task ClearFilter()
    {
        Filter = new AccountTypeGridFilterModel();
        OnFilter();
    }

    public void Dispose()
    {
    }
}
