/*
 * Options for watching an event or facility; every channel and notification flag defaults to true,
 * so a fresh instance opts into everything.
 */
namespace Jaldezo.Shared.Models.Watchlists;

public class WatchlistOptionsModel
{
    public string? WatchlistId { get; set; }
    
    public string? EventId { get; set; }
    
    public string? FacilityId { get; set; }


    public bool Email { get; set; } = true;
    public bool Sms { get; set; } = true;


    public bool NotifyOnUpdate { get; set; } = true;
    public bool NotifyWhenRegistrationOpens { get; set; } = true;
    public bool NotifyPriorToEventStart { get; set; } = true;

    public bool NotifyWhenEventIsApprovedUnderFacility { get; set; } = true;

}
