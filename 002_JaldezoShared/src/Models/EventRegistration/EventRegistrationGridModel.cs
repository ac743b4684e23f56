/*
 * Grid row for one event registration, joining the dog's identity, breed, class and owner with
 * splash counts, fee, registration type and check-in and no-show flags.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.EventRegistration;

public class EventRegistrationGridModel
{
    public string? Id { get; set; } 
    public int JaldezoId { get; set; }
    public string? DogId { get; set; }   
    public string? CallName { get; set; }
    public string? Breed { get; set; }
    public string? Class { get; set; }    
    public string? Owner { get; set; }
    public string? OwnerId { get; set; }
    /// <summary>
    /// Counts, fee and flags are non-nullable, so a missing value shows up as 0 or false.
    /// </summary>
    public int PreRegSplashes { get; set; }
    public int QuickRegSplashes { get; set; }
    public decimal EntryFee { get; set; }
    public EventRegistrationType EventRegType { get; set; }
    public bool CheckedIn { get; set; }
    public bool NoShow { get; set; }    
}
