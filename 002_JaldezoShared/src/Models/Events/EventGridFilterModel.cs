/*
 * Filters for the event grid: text search, switches for inactive events, own facilities and
 * conflicts, a facility, a status, a date range, and a distance around an address. It also carries
 * a Telerik request for paging and sorting.
 */
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Address;
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Events
{
    public class EventGridFilterModel
    {
        public string? SearchText { get; set; }
        public bool ShowInactive { get; set; }
        public bool ShowMyFacilities { get; set; }
        public bool ShowConflicts { get; set; }
        public string? FacilityId { get; set; }
        public EventStatus? EventStatus { get; set; }
        public DateOnly? StartDate { get; set; }
        public DateOnly? EndDate { get; set; }
        public string? Distance { get; set; }
        public AddressLocationModel? Address { get; set; }
        public DataSourceRequest DataSourceRequest { get; set; }
    }
}
