/*
 * Bundles title grid search text and the inactive toggle with the Telerik data request, which
 * callers must set.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Titles;

public class TitleGridFilterModel
{
    public string? SearchText { get; set; }
    public bool ShowInactive { get; set; }
    
    public DataSourceRequest DataSourceRequest { get; set; } = null!;
}
