// Stand-in for Havit.Blazor (not served by any registry here): tells an HxGridColumn whether it draws the header or a row's cell.
namespace Havit.Blazor.Components.Web.Bootstrap;

internal sealed class GridCell<TItem>
{
    public static GridCell<TItem> Header { get; } = new(true, default);

    private GridCell(bool isHeader, TItem item) => (IsHeader, Item) = (isHeader, item);

    public bool IsHeader { get; }
    public TItem Item { get; }

    public static GridCell<TItem> Of(TItem item) => new(false, item);
}
