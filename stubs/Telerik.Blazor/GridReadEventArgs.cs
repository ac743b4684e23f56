// Stand-in for Telerik.Blazor (not served by any registry here): what a grid hands its OnRead handler.
using System.Collections;
using Telerik.DataSource;

namespace Telerik.Blazor.Components;

public class GridReadEventArgs
{
    public GridReadEventArgs(DataSourceRequest request)
    {
        Request = request;
    }

    public DataSourceRequest Request { get; set; }
    public IEnumerable Data { get; set; }
    public int Total { get; set; }
}
