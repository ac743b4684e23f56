/*
 * Breed grid query: search text, whether inactive breeds are included, and Telerik paging and sort
 * state.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Breeds;

public class BreedGridFilterModel
{
	public string? SearchText { get; set; }
	public bool ShowInactive { get; set; }
	public DataSourceRequest DataSourceRequest { get; set; }
}
