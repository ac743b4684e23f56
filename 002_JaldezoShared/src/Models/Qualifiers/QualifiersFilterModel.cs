/*
 * Filters qualifiers by an optional dog id, together with the Telerik grid request.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Qualifiers
{
    public class QualifiersFilterModel
    {
        public string? DogId { get; set; }
        public DataSourceRequest DataSourceRequest { get; set; }
    }
}
