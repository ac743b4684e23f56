// Stand-in for Telerik UI for Blazor (not served by any registry here): draws a TelerikGrid as a plain <table> with a pager.
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.DataSource;

namespace Telerik.Blazor.Components;

/// <summary>
/// Its own component so that it is drawn after the grid's columns have taken their parameters.
/// Clicks are handled by the grid (the grid is their receiver and draws again afterwards).
/// </summary>
internal sealed class GridView<TItem> : ComponentBase
{
    [Parameter] public TelerikGrid<TItem> Grid { get; set; }

    private int LeadingCells => (Grid.DetailTemplate != null ? 1 : 0) + (Grid.RowDraggable ? 1 : 0);

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var g = Grid;
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", Join("k-grid", g.Class));
        b.AddAttribute(2, "style", "position:relative;" + (g.Height != null ? $"height:{g.Height};overflow:auto;" : ""));
        if (g.GridToolBarTemplate != null)
        {
            b.OpenElement(3, "div");
            b.AddAttribute(4, "class", "k-grid-toolbar mb-2");
            b.AddContent(5, g.GridToolBarTemplate);
            b.CloseElement();
        }
        b.OpenElement(6, "div");
        b.AddAttribute(7, "class", "k-grid-content");
        b.OpenElement(8, "table");
        b.AddAttribute(9, "class", "k-grid-table k-table table table-sm mb-0");
        b.AddContent(10, ColumnWidths);
        b.AddContent(11, Header);
        b.AddContent(12, Body);
        b.CloseElement();
        b.CloseElement();
        if (g.Loading && g.EnableLoaderContainer)
        {
            b.OpenElement(13, "div");
            b.AddAttribute(14, "class", "k-loader-container");
            b.AddAttribute(15, "style", "position:absolute;top:0;right:0;padding:4px 8px;background:rgba(255,255,255,.8)");
            b.AddContent(16, "Loading...");
            b.CloseElement();
        }
        if (g.Pageable)
            b.AddContent(17, Pager);
        b.CloseElement();
    }

    private void ColumnWidths(RenderTreeBuilder b)
    {
        b.OpenElement(0, "colgroup");
        for (var i = 0; i < LeadingCells; i++)
        {
            b.OpenElement(1, "col");
            b.AddAttribute(2, "style", "width:36px");
            b.CloseElement();
        }
        foreach (var column in Grid.Columns)
        {
            b.OpenElement(3, "col");
            var width = (column as GridColumn)?.Width ?? (column as GridCheckboxColumn)?.Width;
            if (!string.IsNullOrEmpty(width))
                b.AddAttribute(4, "style", "width:" + width);
            b.CloseElement();
        }
        b.CloseElement();
    }

    private void Header(RenderTreeBuilder b)
    {
        b.OpenElement(0, "thead");
        b.AddAttribute(1, "class", "k-grid-header");
        b.OpenElement(2, "tr");
        for (var i = 0; i < LeadingCells; i++)
        {
            b.OpenElement(3, "th");
            b.CloseElement();
        }
        foreach (var column in Grid.Columns)
        {
            b.OpenRegion(4);
            HeaderCell(b, column);
            b.CloseRegion();
        }
        b.CloseElement();
        b.CloseElement();
    }

    private void HeaderCell(RenderTreeBuilder b, ComponentBase column)
    {
        var g = Grid;
        if (column is GridCheckboxColumn box)
        {
            b.OpenElement(0, "th");
            b.AddAttribute(1, "class", box.HeaderClass);
            if (box.HeaderTemplate != null)
                b.AddContent(2, box.HeaderTemplate);
            else if (box.SelectAll && g.SelectionMode == GridSelectionMode.Multiple)
            {
                b.OpenElement(3, "input");
                b.AddAttribute(4, "type", "checkbox");
                b.AddAttribute(5, "class", "k-checkbox form-check-input");
                b.AddAttribute(6, "checked", g.AllSelected);
                b.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(g, e => g.SelectAllAsync(e.Value is true)));
                b.CloseElement();
            }
            b.CloseElement();
            return;
        }

        var col = (GridColumn)column;
        var sortable = g.Sortable && !string.IsNullOrEmpty(col.Field);
        b.OpenElement(10, "th");
        b.AddAttribute(11, "class", Join("k-header", col.HeaderClass));
        b.AddAttribute(12, "style", Align(col.TextAlign) + (sortable ? "cursor:pointer;" : ""));
        if (sortable)
            b.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(g, () => g.SortByAsync(col.Field)));
        if (col.HeaderTemplate != null)
            b.AddContent(14, col.HeaderTemplate);
        else
            b.AddContent(15, col.Title ?? col.Field);
        if (sortable && g.SortOf(col.Field) is { } direction)
            b.AddContent(16, direction == ListSortDirection.Ascending ? " ▲" : " ▼");
        b.CloseElement();
    }

    private void Body(RenderTreeBuilder b)
    {
        var g = Grid;
        b.OpenElement(0, "tbody");
        if (g.Rows.Count == 0 && !g.Loading)
        {
            b.OpenElement(1, "tr");
            b.AddAttribute(2, "class", "k-no-data");
            b.OpenElement(3, "td");
            b.AddAttribute(4, "colspan", LeadingCells + g.Columns.Count);
            if (g.NoDataTemplate != null)
                b.AddContent(5, g.NoDataTemplate);
            else
                b.AddContent(6, "No records available.");
            b.CloseElement();
            b.CloseElement();
        }
        foreach (var item in g.Rows)
        {
            b.OpenRegion(7);
            Row(b, item);
            b.CloseRegion();
        }
        b.CloseElement();
    }

    private void Row(RenderTreeBuilder b, object item)
    {
        var g = Grid;
        var rowArgs = new GridRowRenderEventArgs { Item = item };
        g.OnRowRender?.Invoke(rowArgs);

        b.OpenElement(0, "tr");
        b.AddAttribute(1, "class", Join("k-table-row k-master-row", rowArgs.Class, g.IsSelected(item) ? "k-selected table-active" : null));
        b.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(g, () => g.RowClickAsync(item)));
        if (g.RowDraggable)
        {
            // Plain HTML drag and drop: the browser allows a drop only where dragover's default is prevented.
            b.AddAttribute(3, "draggable", "true");
            b.AddAttribute(4, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, () => g.DraggedItem = item));
            b.AddEventPreventDefaultAttribute(5, "ondragover", true);
            b.AddAttribute(6, "ondrop", EventCallback.Factory.Create<DragEventArgs>(g, () => g.DropAsync(item)));
        }
        if (g.DetailTemplate != null)
        {
            b.OpenElement(7, "td");
            b.AddEventStopPropagationAttribute(8, "onclick", true);
            b.OpenElement(9, "button");
            b.AddAttribute(10, "type", "button");
            b.AddAttribute(11, "class", "btn btn-link btn-sm p-0 k-hierarchy-cell");
            b.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(g, () => g.ToggleDetail(item)));
            b.AddContent(13, g.IsExpanded(item) ? "−" : "+");
            b.CloseElement();
            b.CloseElement();
        }
        if (g.RowDraggable)
            b.AddMarkupContent(14, "<td class=\"k-drag-col\"><span class=\"telerik-blazor k-icon k-svg-icon k-svg-i-reorder\" style=\"cursor:move\">&#8942;&#8942;</span></td>");
        foreach (var column in g.Columns)
        {
            b.OpenRegion(15);
            Cell(b, column, item);
            b.CloseRegion();
        }
        b.CloseElement();

        if (g.DetailTemplate != null && g.IsExpanded(item) && item is TItem row)
        {
            b.OpenElement(16, "tr");
            b.AddAttribute(17, "class", "k-detail-row");
            b.OpenElement(18, "td");
            b.AddAttribute(19, "colspan", LeadingCells + g.Columns.Count);
            b.AddContent(20, g.DetailTemplate(row));
            b.CloseElement();
            b.CloseElement();
        }
    }

    private void Cell(RenderTreeBuilder b, ComponentBase column, object item)
    {
        var g = Grid;
        if (column is GridCheckboxColumn)
        {
            b.OpenElement(0, "td");
            b.AddEventStopPropagationAttribute(1, "onclick", true);
            b.OpenElement(2, "input");
            b.AddAttribute(3, "type", "checkbox");
            b.AddAttribute(4, "class", "k-checkbox form-check-input");
            b.AddAttribute(5, "checked", g.IsSelected(item));
            b.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(g, () => g.ToggleSelectionAsync(item)));
            b.CloseElement();
            b.CloseElement();
            return;
        }

        var col = (GridColumn)column;
        var cellArgs = new GridCellRenderEventArgs { Item = item };
        col.OnCellRender?.Invoke(cellArgs);
        b.OpenElement(10, "td");
        b.AddAttribute(11, "class", Join("k-table-td", cellArgs.Class));
        b.AddAttribute(12, "style", Align(col.TextAlign));
        if (col.Template != null)
            b.AddContent(13, col.Template(item));
        else
            b.AddContent(14, Convert.ToString(ValueOf(item, col.Field), CultureInfo.CurrentCulture));
        b.CloseElement();
    }

    /// <summary>
    /// This stub's pager has only Prev and Next buttons, the page number, the page count and the
    /// item total. Telerik's pager also shows numbered page buttons.
    /// </summary>
    private void Pager(RenderTreeBuilder b)
    {
        var g = Grid;
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", "k-pager d-flex align-items-center gap-2 mt-2 small");
        PagerButton(b, 2, "‹ Prev", g.CurrentPage > 1, g.CurrentPage - 1);
        b.OpenElement(3, "span");
        b.AddContent(4, $"Page {g.CurrentPage} of {g.PageCount}");
        b.CloseElement();
        PagerButton(b, 5, "Next ›", g.CurrentPage < g.PageCount, g.CurrentPage + 1);
        b.OpenElement(6, "span");
        b.AddAttribute(7, "class", "ms-auto text-muted");
        b.AddContent(8, $"{g.Total} items");
        b.CloseElement();
        b.CloseElement();
    }

    private void PagerButton(RenderTreeBuilder b, int sequence, string text, bool enabled, int page)
    {
        b.OpenRegion(sequence);
        b.OpenElement(0, "button");
        b.AddAttribute(1, "type", "button");
        b.AddAttribute(2, "class", "btn btn-outline-secondary btn-sm");
        b.AddAttribute(3, "disabled", !enabled);
        b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(Grid, () => Grid.GoToPageAsync(page)));
        b.AddContent(5, text);
        b.CloseElement();
        b.CloseRegion();
    }

    private static string Align(ColumnTextAlign? align) => align switch
    {
        ColumnTextAlign.Center => "text-align:center;",
        ColumnTextAlign.Right => "text-align:right;",
        _ => ""
    };

    private static string Join(params string[] classes) => string.Join(" ", classes.Where(c => !string.IsNullOrWhiteSpace(c)));

    /// <summary>The value of a property (or dotted path of properties) of a row; null where a step is missing.</summary>
    internal static object ValueOf(object item, string field)
    {
        var value = item;
        foreach (var name in (field ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries))
            value = value?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(value);
        return string.IsNullOrEmpty(field) ? null : value;
    }
}
