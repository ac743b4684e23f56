/*
 * Filters for the event report grid, adding secretary and season to the event grid's filters. Its
 * dates are DateTime, while the report rows carry DateOnly.
 */
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Address;
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Events;

public class EventReportGridFilterModel
{
    public string? SearchText { get; set; }
    public string? FacilityId { get; set; }
    public string? SecretaryUserId { get; set; }
    public string? SeasonId { get; set; }
    public EventStatus? EventStatus { get; set; }

    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public string? Distance { get; set; }
    public AddressLocationModel? Address { get; set; }
    public DataSourceRequest DataSourceRequest { get; set; }
}
