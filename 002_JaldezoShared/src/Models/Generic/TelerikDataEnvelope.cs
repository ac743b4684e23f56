using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Generic;

/// <summary>
/// One page of grid rows, or the groups when the request is grouped, with the total row count.
/// </summary>
public class TelerikDataEnvelope<T>
{
    public List<T> CurrentPageData { get; set; }
    public List<AggregateFunctionsGroup> GroupedData { get; set; }
    public int TotalItemCount { get; set; }
}
