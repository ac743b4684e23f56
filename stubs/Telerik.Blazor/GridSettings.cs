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

public class GridExcelExport : ComponentBase
{
    [Parameter] public string FileName { get; set; }
    [Parameter] public bool AllPages { get; set; }
}

public class GridCsvExport : ComponentBase
{
    [Parameter] public string FileName { get; set; }
    [Parameter] public bool AllPages { get; set; }
}
