using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Features;

/// <summary>
/// Features grid query with text search.
/// </summary>
public class FeatureGridFilterModel
{
    public string SearchText { get; set; }
    public DataSourceRequest DataSourceRequest { get; set; }
}
