// Stand-in for Telerik UI for Blazor (not served by any registry here): the data grid (state and data; GridView draws it).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace Telerik.Blazor.Components;

/// <summary>
/// A grid of rows read page by page from OnRead (or sliced from Data). It pages and sorts with a real
/// DataSourceRequest; it never groups or filters by itself, so Groups and Filters stay empty.
/// </summary>
public class TelerikGrid<TItem> : ComponentBase, IGridColumnOwner, IGridExportOwner, IDisposable
{
    [Inject] private IJSRuntime JS { get; set; }

    [Parameter] public IEnumerable<TItem> Data { get; set; }
    [Parameter] public EventCallback<GridReadEventArgs> OnRead { get; set; }

    [Parameter] public RenderFragment GridColumns { get; set; }
    [Parameter] public RenderFragment GridToolBarTemplate { get; set; }
    [Parameter] public RenderFragment GridExport { get; set; }
    [Parameter] public RenderFragment GridSettings { get; set; }
    [Parameter] public RenderFragment NoDataTemplate { get; set; }
    [Parameter] public RenderFragment<TItem> DetailTemplate { get; set; }

    [Parameter] public bool Sortable { get; set; }
    [Parameter] public bool Pageable { get; set; }
    [Parameter] public int PageSize { get; set; } = 10;
    [Parameter] public int Page { get; set; }
    [Parameter] public EventCallback<int> PageChanged { get; set; }

    [Parameter] public GridSelectionMode SelectionMode { get; set; }
    [Parameter] public IEnumerable<TItem> SelectedItems { get; set; }
    [Parameter] public EventCallback<IEnumerable<TItem>> SelectedItemsChanged { get; set; }

    [Parameter] public Action<GridRowRenderEventArgs> OnRowRender { get; set; }
    [Parameter] public EventCallback<GridRowClickEventArgs> OnRowClick { get; set; }
    [Parameter] public bool RowDraggable { get; set; }
    [Parameter] public EventCallback<GridRowDropEventArgs<TItem>> OnRowDrop { get; set; }
    [Parameter] public EventCallback<GridStateEventArgs<TItem>> OnStateInit { get; set; }
    [Parameter] public EventCallback<GridStateEventArgs<TItem>> OnStateChanged { get; set; }

    [Parameter] public string Class { get; set; }
    [Parameter] public string Height { get; set; }
    [Parameter] public bool EnableLoaderContainer { get; set; } = true;

    // Accepted and ignored: this plain grid neither groups, filters, resizes, reorders nor shows column menus.
    [Parameter] public bool Groupable { get; set; }
    [Parameter] public GridFilterMode FilterMode { get; set; }
    [Parameter] public bool Resizable { get; set; }
    [Parameter] public bool Reorderable { get; set; }
    [Parameter] public bool ShowColumnMenu { get; set; }

    private readonly List<ComponentBase> _columns = new();
    private List<SortDescriptor> _sorts = new();
    private List<TItem> _selected = new();
    private readonly HashSet<object> _expanded = new();
    private IEnumerable<TItem> _lastSelectedParam;
    private int _lastPageParam;
    private int _page = 1;
    private int _readTicket;
    private bool _readOnce;
    private bool _disposed;
    private Task _pendingRebind;
    private GridExcelExport _excelExport;
    private GridCsvExport _csvExport;

    internal IReadOnlyList<ComponentBase> Columns => _columns;
    internal IReadOnlyList<object> Rows { get; private set; } = Array.Empty<object>();
    internal int Total { get; private set; }
    internal bool Loading { get; private set; }
    internal object DraggedItem { get; set; }
    internal int PageCount => Pageable && PageSize > 0 ? Math.Max(1, (Total + PageSize - 1) / PageSize) : 1;

    /// <summary>The page shown (1-based). Setting it takes effect with the next read (Rebind).</summary>
    public int CurrentPage
    {
        get => _page;
        set => _page = Math.Max(1, value);
    }

    protected override async Task OnInitializedAsync()
    {
        if (OnStateInit.HasDelegate)
        {
            var args = new GridStateEventArgs<TItem> { GridState = new GridState<TItem>() };
            await OnStateInit.InvokeAsync(args);
            ApplyState(args.GridState);
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        var pageMoved = false;
        if (Page != _lastPageParam)
        {
            _lastPageParam = Page;
            pageMoved = Page > 0 && Page != _page;
            if (pageMoved)
                _page = Page;
        }
        if (!ReferenceEquals(SelectedItems, _lastSelectedParam))
        {
            _lastSelectedParam = SelectedItems;
            _selected = SelectedItems?.ToList() ?? new List<TItem>();
        }

        if (!_readOnce)
        {
            _readOnce = true;
            await ReadAsync();
        }
        else if (!OnRead.HasDelegate)
            ReadData(BuildRequest()); // Data may have changed, in place or by a new list
        else if (pageMoved)
            _ = Rebind();
    }

    /// <summary>
    /// Reads the rows again (OnRead, or Data), once the caller's current work is done. A grid that has
    /// not been shown yet (or made with `new`) reads when it is first shown, so it does nothing here.
    /// </summary>
    public Task Rebind() => _readOnce ? _pendingRebind ??= InvokeAsync(RebindSoonAsync) : Task.CompletedTask;

    private async Task RebindSoonAsync()
    {
        // Yielding lets the caller first finish what it set (page, filter), so that one read carries it all.
        await Task.Yield();
        _pendingRebind = null;
        await ReadAsync();
    }

    /// <summary>Draws the grid again with the rows it has.</summary>
    public Task Refresh() => _readOnce ? InvokeAsync(StateHasChanged) : Task.CompletedTask;

    public GridState<TItem> GetState() => new() { SortDescriptors = CopySorts() };

    public async Task SetStateAsync(GridState<TItem> state)
    {
        ApplyState(state ?? new GridState<TItem>());
        _page = 1;
        await RaiseStateChangedAsync();
        await ReadAsync();
    }

    /// <summary>
    /// Writes the grid's data columns (Title, Field) of the shown page, or of all pages with AllPages,
    /// as an .xlsx file (GridExcelExport's FileName) and starts its download in the browser.
    /// </summary>
    public async Task SaveAsExcelFileAsync()
    {
        var (columns, rows) = await ExportDataAsync(_excelExport?.AllPages == true);
        var bytes = Telerik.Documents.SpreadsheetStreaming.XlsxFile.Write(
            columns.Select(c => c.Title ?? c.Field).ToList(),
            rows.Select(row => columns.Select(c => GridView<TItem>.ValueOf(row, c.Field)).ToList()).ToList());
        await DownloadAsync((_excelExport?.FileName ?? "Export") + ".xlsx",
            "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", bytes);
    }

    /// <summary>Like SaveAsExcelFileAsync, as a .csv file (GridCsvExport's FileName).</summary>
    public async Task SaveAsCsvFileAsync()
    {
        var (columns, rows) = await ExportDataAsync(_csvExport?.AllPages == true);
        static string Cell(object value)
        {
            var text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? "";
            return text.IndexOfAny(new[] { ',', '"', '\n', '\r' }) >= 0 ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
        }
        var lines = new[] { string.Join(",", columns.Select(c => Cell(c.Title ?? c.Field))) }
            .Concat(rows.Select(row => string.Join(",", columns.Select(c => Cell(GridView<TItem>.ValueOf(row, c.Field))))));
        await DownloadAsync((_csvExport?.FileName ?? "Export") + ".csv", "text/csv",
            System.Text.Encoding.UTF8.GetBytes(string.Join("\r\n", lines) + "\r\n"));
    }

    void IGridExportOwner.SetExport(ComponentBase export)
    {
        if (export is GridExcelExport excel)
            _excelExport = excel;
        else if (export is GridCsvExport csv)
            _csvExport = csv;
    }

    /// <summary>The data columns and the rows to export: the shown ones, or every row read again through OnRead.</summary>
    private async Task<(List<GridColumn> Columns, List<object> Rows)> ExportDataAsync(bool allPages)
    {
        var columns = _columns.OfType<GridColumn>().Where(c => !string.IsNullOrEmpty(c.Field)).ToList();
        var rows = Rows.ToList();
        var request = new DataSourceRequest { Page = 1, PageSize = 0, Sorts = CopySorts() };
        if (allPages && OnRead.HasDelegate)
        {
            var args = new GridReadEventArgs(request);
            await OnRead.InvokeAsync(args);
            rows = args.Data?.Cast<object>().ToList() ?? rows;
        }
        else if (allPages)
            rows = (Data ?? Enumerable.Empty<TItem>()).ToDataSourceResult(request).Data.Cast<object>().ToList();
        return (columns, rows);
    }

    private async Task DownloadAsync(string fileName, string contentType, byte[] bytes)
        => await JS.InvokeVoidAsync("DownloadFile", fileName, $"data:{contentType};base64,{Convert.ToBase64String(bytes)}");

    private void ApplyState(GridState<TItem> state)
    {
        _sorts = (state?.SortDescriptors ?? new List<SortDescriptor>())
            .Select(s => new SortDescriptor { Member = s.Member, SortDirection = s.SortDirection }).ToList();
    }

    private List<SortDescriptor> CopySorts()
        => _sorts.Select(s => new SortDescriptor { Member = s.Member, SortDirection = s.SortDirection }).ToList();

    private DataSourceRequest BuildRequest()
    {
        var pageSize = Pageable ? PageSize : 0;
        var page = Pageable ? _page : 1;
        return new DataSourceRequest
        {
            Page = page,
            PageSize = pageSize,
            Skip = (page - 1) * pageSize,
            Sorts = CopySorts()
        };
    }

    private async Task ReadAsync()
    {
        var request = BuildRequest();
        if (!OnRead.HasDelegate)
        {
            ReadData(request);
            StateHasChanged();
            return;
        }

        // Only the latest read is shown; a handler that returns without setting Data (a debounced
        // search, say) leaves the rows as they were.
        var ticket = ++_readTicket;
        Loading = true;
        var args = new GridReadEventArgs(request);
        await OnRead.InvokeAsync(args);
        if (ticket != _readTicket || _disposed)
            return;
        Loading = false;
        if (args.Data != null)
        {
            Rows = args.Data.Cast<object>().ToList();
            Total = args.Total;
        }
        StateHasChanged();
    }

    private void ReadData(DataSourceRequest request)
    {
        var result = (Data ?? Enumerable.Empty<TItem>()).ToDataSourceResult(request);
        Rows = result.Data.Cast<object>().ToList();
        Total = result.Total;
    }

    private Task RaiseStateChangedAsync()
        => OnStateChanged.InvokeAsync(new GridStateEventArgs<TItem> { GridState = GetState() });

    internal async Task GoToPageAsync(int page)
    {
        _page = Math.Clamp(page, 1, PageCount);
        await PageChanged.InvokeAsync(_page);
        await RaiseStateChangedAsync();
        await ReadAsync();
    }

    /// <summary>A header click sorts by that field: ascending, then descending, then unsorted.</summary>
    internal async Task SortByAsync(string field)
    {
        var current = _sorts.FirstOrDefault(s => s.Member == field);
        _sorts.Clear();
        if (current == null)
            _sorts.Add(new SortDescriptor { Member = field, SortDirection = ListSortDirection.Ascending });
        else if (current.SortDirection == ListSortDirection.Ascending)
            _sorts.Add(new SortDescriptor { Member = field, SortDirection = ListSortDirection.Descending });
        await RaiseStateChangedAsync();
        await ReadAsync();
    }

    internal ListSortDirection? SortOf(string field) => _sorts.FirstOrDefault(s => s.Member == field)?.SortDirection;

    internal bool IsSelected(object item) => _selected.Any(s => Equals(s, item));

    internal async Task RowClickAsync(object item)
    {
        await OnRowClick.InvokeAsync(new GridRowClickEventArgs { Item = item });
        var checkBoxOnly = _columns.OfType<GridCheckboxColumn>().Any(c => c.CheckBoxOnlySelection);
        if (SelectionMode == GridSelectionMode.Single || (SelectionMode == GridSelectionMode.Multiple && !checkBoxOnly))
            await ToggleSelectionAsync(item);
    }

    internal async Task ToggleSelectionAsync(object item)
    {
        if (SelectionMode == GridSelectionMode.None || item is not TItem row)
            return;
        var selected = IsSelected(item);
        if (SelectionMode == GridSelectionMode.Single)
            _selected = selected ? new List<TItem>() : new List<TItem> { row };
        else if (selected)
            _selected.RemoveAll(s => Equals(s, item));
        else
            _selected.Add(row);
        await SelectedItemsChanged.InvokeAsync(_selected.ToList());
    }

    internal bool AllSelected => Rows.Count > 0 && Rows.All(IsSelected);

    /// <summary>Selects (or clears) every item of Data, or every row read when the grid uses OnRead.</summary>
    internal async Task SelectAllAsync(bool select)
    {
        var items = OnRead.HasDelegate || Data == null ? Rows.OfType<TItem>().ToList() : Data.ToList();
        _selected.RemoveAll(s => items.Any(i => Equals(i, s)));
        if (select)
            _selected.AddRange(items);
        await SelectedItemsChanged.InvokeAsync(_selected.ToList());
    }

    internal bool IsExpanded(object item) => _expanded.Contains(item);

    internal void ToggleDetail(object item)
    {
        if (!_expanded.Remove(item))
            _expanded.Add(item);
    }

    /// <summary>A dragged row dropped on another: After when dragged downwards, Before when upwards.</summary>
    internal async Task DropAsync(object destination)
    {
        var dragged = DraggedItem;
        DraggedItem = null;
        if (dragged is not TItem item || destination is not TItem target || Equals(dragged, destination))
            return;
        var position = IndexOf(dragged) < IndexOf(destination) ? GridRowDropPosition.After : GridRowDropPosition.Before;
        await OnRowDrop.InvokeAsync(new GridRowDropEventArgs<TItem> { Item = item, DestinationItem = target, DropPosition = position });
    }

    private int IndexOf(object item) => Rows.ToList().IndexOf(item);

    void IGridColumnOwner.AddColumn(ComponentBase column) => _columns.Add(column);

    void IGridColumnOwner.RemoveColumn(ComponentBase column)
    {
        _columns.Remove(column);
        if (!_disposed)
            StateHasChanged();
    }

    public void Dispose() => _disposed = true;

    /// <summary>
    /// The columns come first, so that they take their new parameters before GridView (a child
    /// component, drawn after them) reads them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<IGridColumnOwner>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(inner =>
        {
            inner.AddContent(4, GridColumns);
            inner.AddContent(5, GridSettings);
            inner.AddContent(6, GridExport);
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridView<TItem>>(7);
        builder.AddComponentParameter(8, "Grid", this);
        builder.CloseComponent();
    }
}
