using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Judges;

/// <summary>
/// Judges grid query: text search, one facility's judges or all judges, and an inactive toggle.
/// </summary>
public class JudgeGridFilterModel
{
    public string SearchText { get; set; }
    public string FacilityId { get; set; }
    public bool ShowAllJudges { get; set; }
    public bool ShowInactive { get; set; }
    public DataSourceRequest DataSourceRequest { get; set; }
}
