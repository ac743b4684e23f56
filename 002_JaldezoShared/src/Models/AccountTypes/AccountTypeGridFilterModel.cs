/*
 * Grid query for account types: optional search text plus Telerik paging, sorting and filter
 * state.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.AccountTypes;

public class AccountTypeGridFilterModel
{
	public string? SearchText { get; set; }
	public DataSourceRequest DataSourceRequest { get; set; }
}
