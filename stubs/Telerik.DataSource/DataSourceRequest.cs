// Stand-in for Telerik.DataSource (not served by any registry here): the grid state a grid asks its data with.
using System.Collections;
namespace Telerik.DataSource;

public class DataSourceRequest
{
    public int Page { get; set; }
    public int PageSize { get; set; }
    public int Skip { get; set; }
    public IList<SortDescriptor> Sorts { get; set; } = new List<SortDescriptor>();
    public IList<IFilterDescriptor> Filters { get; set; } = new List<IFilterDescriptor>();
    public IList<GroupDescriptor> Groups { get; set; } = new List<GroupDescriptor>();
    public IList<AggregateDescriptor> Aggregates { get; set; } = new List<AggregateDescriptor>();
    public bool GroupPaging { get; set; }
}

public enum ListSortDirection
{
    Ascending,
    Descending
}

public class SortDescriptor
{
    public string Member { get; set; }
    public ListSortDirection SortDirection { get; set; }
}

public class GroupDescriptor : SortDescriptor
{
}

/// <summary>
/// The library's AggregateDescriptor also lists the aggregate functions to compute, while this stub
/// holds only Member.
/// </summary>
public class AggregateDescriptor
{
    public string Member { get; set; }
}

public class DataSourceResult
{
    public IEnumerable Data { get; set; }
    public int Total { get; set; }
}

public class AggregateFunctionsGroup
{
    public string Member { get; set; }
    public object Key { get; set; }
    public bool HasSubgroups { get; set; }
    public int ItemCount { get; set; }
    public IEnumerable Items { get; set; }
}
