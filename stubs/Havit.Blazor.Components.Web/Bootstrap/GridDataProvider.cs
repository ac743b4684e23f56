// Stand-in for Havit.Blazor (not served by any registry here): how HxGrid asks its caller for one page of rows.
namespace Havit.Blazor.Components.Web.Bootstrap;

public delegate Task<GridDataProviderResult<TItem>> GridDataProviderDelegate<TItem>(GridDataProviderRequest<TItem> request);

public class GridDataProviderRequest<TItem>
{
    /// <summary>Index of the first row wanted.</summary>
    public int StartIndex { get; init; }

    /// <summary>Number of rows wanted; null for all.</summary>
    public int? Count { get; init; }

    public CancellationToken CancellationToken { get; init; }

    /// <summary>Pages the given rows as this request asks and counts them all.</summary>
    public GridDataProviderResult<TItem> ApplyTo(IEnumerable<TItem> data)
    {
        var rows = (data ?? Enumerable.Empty<TItem>()).ToList();
        var page = rows.Skip(StartIndex);
        return new GridDataProviderResult<TItem>
        {
            Data = (Count is { } count ? page.Take(count) : page).ToList(),
            TotalCount = rows.Count
        };
    }
}

public class GridDataProviderResult<TItem>
{
    public IEnumerable<TItem> Data { get; set; }
    public int? TotalCount { get; set; }
}
