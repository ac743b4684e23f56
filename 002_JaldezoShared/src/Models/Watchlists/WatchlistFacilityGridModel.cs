/*
 * Row shape for a watched facility, with its location, event count, delivery channels and its
 * single approval-notification choice.
 */
namespace Jaldezo.Shared.Models.Watchlists;

public class WatchlistFacilityGridModel
{
    public string? Id { get; set; }


    public string? FacilityName { get; set; }
    public string? FacilityId { get; set; }
    
    public string? Address { get; set; }
    public string? Location { get; set; }
    
    public int NumberOfEvents { get; set; }


    public bool Email { get; set; }
    public bool Sms { get; set; }
    
    public bool NotifyWhenEventIsApprovedUnderFacility { get; set; }
}
