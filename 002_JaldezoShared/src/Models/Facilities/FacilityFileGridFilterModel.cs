using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Facilities;

/// <summary>
/// Grid query for the files of one facility.
/// </summary>
public class FacilityFileGridFilterModel
{
    public string FacilityId { get; set; }
    public DataSourceRequest DataSourceRequest { get; set; }
}
