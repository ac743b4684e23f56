/*
 * Document grid query: search text, inactive toggle, and Telerik paging and sort state.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Documents;

public class DocumentGridFilterModel
{
	public string? SearchText { get; set; }
	public bool ShowInactive { get; set; }
	public DataSourceRequest DataSourceRequest { get; set; }
}
