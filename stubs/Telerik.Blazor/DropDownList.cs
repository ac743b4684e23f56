// Stand-in for Telerik UI for Blazor (not served by any registry here): what the drop-down list hands its OnRead handler, and its popup settings.
using Microsoft.AspNetCore.Components;
using System.Collections;
using Telerik.DataSource;

namespace Telerik.Blazor.Components;

public class DropDownListReadEventArgs
{
    public DropDownListReadEventArgs(DataSourceRequest request)
    {
        Request = request;
    }

    public DataSourceRequest Request { get; set; }

    /// <summary>The items the handler found (for the request's first page and filter).</summary>
    public IEnumerable Data { get; set; }
    public int Total { get; set; }
}

/// <summary>Size of the list's popup; the stand-in's plain select has none, so it renders nothing.</summary>
public class DropDownListPopupSettings : ComponentBase
{
    [Parameter] public string Height { get; set; }
}
