/*
 * Filter for the email template grid: a nullable active flag, search text and the Telerik paging
 * and sorting request.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Emails;

public class EmailTemplateFilterModel
{
    public bool? IsActive { get; set; }
    public string? SearchText { get; set; }
    public DataSourceRequest DataSourceRequest { get; set; } = null!;
}
