/*
 * Query inputs: a dog id, a past-events switch and a Telerik grid request for paging, sorting and
 * filters.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.EventRegistration;

public class DogEventRegistrationGridFilterModel
{
    public string DogId { get; set; }
    public bool ShowPastEvents { get; set; }
    public DataSourceRequest DataSourceRequest { get; set; }
}
