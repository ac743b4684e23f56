// Stand-in for Telerik UI for Blazor (not served by any registry here): the option enums the client passes to the components.
namespace Telerik.Blazor;

public enum GridSelectionMode
{
    None,
    Single,
    Multiple
}

public enum GridFilterMode
{
    None,
    FilterMenu
}

public enum GridSelectAllMode
{
    All
}

public enum ColumnTextAlign
{
    Left,
    Center,
    Right
}

public enum ColumnMenuFilterMode
{
    None
}

/// <summary>Where a dragged row lands next to the row it was dropped on (Before: dragged upwards).</summary>
public enum GridRowDropPosition
{
    Before,
    After
}

/// <summary>The stand-in upload reports every finished post as Upload.</summary>
public enum UploadOperationType
{
    Upload,
    Save
}

public enum StringFilterOperator
{
    Contains
}

public enum DropDownScrollMode
{
    Virtual
}

public enum EditorEditMode
{
    Div
}

public enum ButtonType
{
    Button
}
