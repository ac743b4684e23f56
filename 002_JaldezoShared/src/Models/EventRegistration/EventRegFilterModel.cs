/*
 * Pairs one event id with a Telerik grid paging and filter request.
 */
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.EventRegistration;

public class EventRegFilterModel
{
    public DataSourceRequest DataSourceRequest { get; set; }
    public string EventId { get; set; }
}
