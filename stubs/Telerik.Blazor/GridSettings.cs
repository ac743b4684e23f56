// Stand-in for Telerik UI for Blazor (not served by any registry here): grid settings and export tags, which hold their values and render nothing.
using Microsoft.AspNetCore.Components;

namespace Telerik.Blazor.Components;

public class GridRowDraggableSettings : ComponentBase
{
    [Parameter] public string DragClueField { get; set; }
}

public class GridColumnMenuSettings : ComponentBase
{
    [Parameter] public bool Lockable { get; set; }
    [Parameter] public bool Groupable { get; set; }
    [Parameter] public bool Reorderable { get; set; }
    [Parameter] public ColumnMenuFilterMode FilterMode { get; set; }
}

/// <summary>The grid's Excel export settings: the grid's SaveAsExcelFileAsync reads them.</summary>
public class GridExcelExport : ComponentBase
{
    [CascadingParameter] internal IGridColumnOwner Owner { get; set; }
    [Parameter] public string FileName { get; set; }
    [Parameter] public bool AllPages { get; set; }

    protected override void OnParametersSet() => (Owner as IGridExportOwner)?.SetExport(this);
}

/// <summary>The grid's CSV export settings: the grid's SaveAsCsvFileAsync reads them.</summary>
public class GridCsvExport : ComponentBase
{
    [CascadingParameter] internal IGridColumnOwner Owner { get; set; }
    [Parameter] public string FileName { get; set; }
    [Parameter] public bool AllPages { get; set; }

    protected override void OnParametersSet() => (Owner as IGridExportOwner)?.SetExport(this);
}

/// <summary>A grid that keeps the export settings placed in its GridExport.</summary>
internal interface IGridExportOwner
{
    void SetExport(ComponentBase export);
}
