/*
 * Filter for the no-show grid: search text, an inactive toggle and the Telerik paging and sorting
 * request.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.EventRegistration;

public class NoShowFilterModel
{
    public string? SearchText { get; set; }
    public bool ShowInactive { get; set; }
    public DataSourceRequest DataSourceRequest { get; set; } = null!;
}
