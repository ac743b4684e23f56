using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Facilities;

/// <summary>
/// Facilities grid query with text search, a year and an inactive toggle.
/// </summary>
public class FacilityGridFilterModel
{
    public string SearchText { get; set; }
    public string? Year { get; set; }
    public bool ShowInactive { get; set; }
    public DataSourceRequest DataSourceRequest { get; set; }
}
