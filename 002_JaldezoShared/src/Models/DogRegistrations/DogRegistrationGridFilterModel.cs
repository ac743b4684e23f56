/*
 * Registration grid query for one dog id, with Telerik paging and sort state.
 */
using System.ComponentModel.DataAnnotations;
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.DogRegistrations;

public class DogRegistrationGridFilterModel
{
	public string DogId { get; set; }
	
	public DataSourceRequest DataSourceRequest { get; set; }
}
