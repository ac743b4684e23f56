/*
 * Height grid query for one dog id, with Telerik paging and sort state.
 */
using System.ComponentModel.DataAnnotations;
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.DogHeights;

public class DogHeightGridFilterModel
{
	public string DogId { get; set; }
	public DataSourceRequest DataSourceRequest { get; set; }
}
