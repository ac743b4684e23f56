// Stand-in for Telerik UI for Blazor (not served by any registry here): what the grid hands its row, cell, drop, state and export handlers.
using Telerik.DataSource;

namespace Telerik.Blazor.Components;

public class GridRowRenderEventArgs
{
    public object Item { get; set; }

    /// <summary>CSS class the handler gives the row.</summary>
    public string Class { get; set; }
}

public class GridCellRenderEventArgs
{
    public object Item { get; set; }

    /// <summary>CSS class the handler gives the cell.</summary>
    public string Class { get; set; }
}

public class GridRowClickEventArgs
{
    public object Item { get; set; }
}

public class GridRowDropEventArgs<T>
{
    public T Item { get; set; }
    public T DestinationItem { get; set; }
    public GridRowDropPosition DropPosition { get; set; }
}

/// <summary>The part of a grid's state that can be saved and restored: its sort order.</summary>
public class GridState<T>
{
    public ICollection<SortDescriptor> SortDescriptors { get; set; } = new List<SortDescriptor>();
}

public class GridStateEventArgs<T>
{
    public GridState<T> GridState { get; set; }
}

public class GridExcelExportColumn
{
    public string Title { get; set; }
    public string Field { get; set; }
    public string NumberFormat { get; set; }
}

public class GridBeforeExcelExportEventArgs
{
    public List<GridExcelExportColumn> Columns { get; set; } = new();
}
