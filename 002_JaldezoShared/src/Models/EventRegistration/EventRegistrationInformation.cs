/*
 * Collects what a registration screen needs for one event and owner: the owner's dogs, the event's
 * splashes, pricing and prepayment rules, event dates, name, facility and status, the required
 * facility files and the e-signature model.
 */
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Users;

namespace Jaldezo.Shared.Models.EventRegistration;

public class EventRegistrationInformation
{
    /// <summary>
    /// Both lists start empty, while Owner, EventFacilityRequiredFiles and ESigEditModel stay null
    /// until they are set.
    /// </summary>
    public List<DogGridModel> Dogs { get; set; } = new List<DogGridModel>();
    public List<RegisterEventSplashModel> Splashes { get; set; } = new();    
    /// <summary>
    /// A plain int with no initializer, so it reads 0 when not filled.
    /// </summary>
    public int DroppedSplashes { get; set; }
    public decimal PricePerSplash { get; set; }    
    public decimal PreregistrationPrice { get; set; }
    public bool PrepaymentRequired { get; set; }
    public DateOnly EventStart { get; set; }
    public DateOnly EventEnd { get; set; }
    public string? EventName { get; set; }
    public string? FacilityName { get; set; }
    public EventStatus EventStatus { get; set; }
    public UserEditModel? Owner { get; set; } // DogOwner of the dog    
    public bool IsCheckedIn { get; set; }    
    public List<EventFacilityFileEditModel>? EventFacilityRequiredFiles { get; set; }
    public EventRegistrationESigEditModel? ESigEditModel { get; set; }
}
