/*
 * Owner grid query for one dog id, with Telerik paging and sort state.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.DogOwners;

public class DogOwnerGridFilterModel
{
	public DataSourceRequest DataSourceRequest { get; set; }

	public string DogId { get; set; }
}
