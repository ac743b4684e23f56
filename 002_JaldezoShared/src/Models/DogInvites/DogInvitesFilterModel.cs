/*
 * Invite grid query for one dog id, with Telerik paging and sort state.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.DogInvites;

public class DogInvitesFilterModel
{
	public string DogId { get; set; }
	public DataSourceRequest DataSourceRequest { get; set; }
}
