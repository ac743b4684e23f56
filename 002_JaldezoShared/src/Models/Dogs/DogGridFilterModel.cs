/*
 * Filter for dog grid queries: search text, an inactive toggle, optional event and owner scoping,
 * a registration-grid flag and the Telerik paging and sorting request.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Dogs;

public class DogGridFilterModel
{
    public string? SearchText { get; set; }
    public bool ShowInactive { get; set; }
    public string? EventId { get; set; }
    public string? OwnerUserId { get; set; }
    public DataSourceRequest DataSourceRequest { get; set; } = null!; 
    public bool IsRegistrationGrid { get; set; }
}
