/*
 * User grid filters: search text, optional account types and tenant, an inactive toggle, and the
 * required Telerik request.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Users;

public class UserGridFilterModel
{
    public string? SearchText { get; set; }

    public List<string>? AccountType { get; set; }

    public string? TenantId { get; set; }

    public bool ShowInactive { get; set; }

    public DataSourceRequest DataSourceRequest { get; set; } = null!;
}
