/*
 * Filter for the system email grid: search text plus the Telerik paging and sorting request.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Emails;

public class SystemEmailFilterModel
{
    public string? SearchText { get; set; }
    public DataSourceRequest DataSourceRequest { get; set; } = null!;
}
