// Stand-in for Havit.Blazor (not served by any registry here): the requests and results by which HxAutosuggest and HxSearchBox ask their callers for items.
namespace Havit.Blazor.Components.Web.Bootstrap;

public class AutosuggestDataProviderRequest
{
    public string UserInput { get; init; }
}

public class AutosuggestDataProviderResult<TItem>
{
    public IEnumerable<TItem> Data { get; set; }
}

public delegate Task<AutosuggestDataProviderResult<TItem>> AutosuggestDataProviderDelegate<TItem>(AutosuggestDataProviderRequest request);

public class SearchBoxDataProviderRequest
{
    public string UserInput { get; init; }
    public CancellationToken CancellationToken { get; init; }
}

public class SearchBoxDataProviderResult<TItem>
{
    public IEnumerable<TItem> Data { get; set; }
}
