/*
 * Class change grid query: optional search text plus Telerik paging, sorting and filter state.
 */
using System.ComponentModel.DataAnnotations;
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.ClassChanges;

public class ClassChangeGridFilterModel
{
	public string? SearchText { get; set; }
	public DataSourceRequest DataSourceRequest { get; set; }
}
