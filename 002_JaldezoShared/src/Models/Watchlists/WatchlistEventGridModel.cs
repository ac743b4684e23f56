/*
 * Row shape for a watched event, pairing event and facility details with the delivery channels and
 * the three notification choices shown for each row.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Watchlists;

public class WatchlistEventGridModel
{
    public string? Id { get; set; }
    
    
    public string? EventName { get; set; }
    public string? EventId { get; set; }
    
    public DateOnly? StartDate { get; set; }
    public DateOnly? Deadline { get; set; }

    public string? FacilityName { get; set; }
    public string? FacilityId { get; set; }


    public EventStatus? Status { get; set; }

    public bool Email { get; set; }
    public bool Sms { get; set; }
    
    public bool NotifyOnUpdate { get; set; }
    public bool NotifyWhenRegistrationOpens { get; set; }
    public bool NotifyPriorToEventStart { get; set; }
}
