// Stand-in for Telerik UI for Blazor (not served by any registry here): grid columns, which register with their grid and render nothing themselves.
using Microsoft.AspNetCore.Components;

namespace Telerik.Blazor.Components;

/// <summary>What a column finds above it: the grid it belongs to.</summary>
internal interface IGridColumnOwner
{
    void AddColumn(ComponentBase column);
    void RemoveColumn(ComponentBase column);
}

/// <summary>A data column: shows the Field value of each row, or its Template.</summary>
public class GridColumn : ComponentBase, IDisposable
{
    [CascadingParameter] internal IGridColumnOwner Owner { get; set; }

    [Parameter] public string Field { get; set; }
    [Parameter] public string Title { get; set; }
    [Parameter] public string Width { get; set; }
    [Parameter] public RenderFragment<object> Template { get; set; }
    [Parameter] public RenderFragment HeaderTemplate { get; set; }
    [Parameter] public string HeaderClass { get; set; }
    [Parameter] public ColumnTextAlign? TextAlign { get; set; }
    [Parameter] public bool Locked { get; set; }
    [Parameter] public bool Filterable { get; set; } = true;
    [Parameter] public Action<GridCellRenderEventArgs> OnCellRender { get; set; }

    protected override void OnInitialized() => Owner?.AddColumn(this);

    public void Dispose() => Owner?.RemoveColumn(this);
}

/// <summary>A column of check boxes that select rows (and, in its header, all rows).</summary>
public class GridCheckboxColumn : ComponentBase, IDisposable
{
    [CascadingParameter] internal IGridColumnOwner Owner { get; set; }

    [Parameter] public string Width { get; set; }
    [Parameter] public string HeaderClass { get; set; }
    [Parameter] public RenderFragment HeaderTemplate { get; set; }

    /// <summary>When true, only the check box selects; a click elsewhere on the row does not.</summary>
    [Parameter] public bool CheckBoxOnlySelection { get; set; }

    /// <summary>Whether the header shows a select-all check box (when there is no HeaderTemplate).</summary>
    [Parameter] public bool SelectAll { get; set; } = true;

    /// <summary>All: select-all takes every item of Data, or every row read when the grid uses OnRead.</summary>
    [Parameter] public GridSelectAllMode SelectAllMode { get; set; }

    protected override void OnInitialized() => Owner?.AddColumn(this);

    public void Dispose() => Owner?.RemoveColumn(this);
}
