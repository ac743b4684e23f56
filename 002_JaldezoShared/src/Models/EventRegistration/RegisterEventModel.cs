/*
 * Request to register an owner's dogs for an event's splashes, with IsCheckIn marking a check-in.
 * All three collections and the signature model start as new instances, so none of them is null.
 */
using Jaldezo.Shared.Models.Dogs;

namespace Jaldezo.Shared.Models.EventRegistration;

public class RegisterEventModel
{
    public string? EventId { get; set; }
    public string? OwnerId { get; set; }
    public bool IsCheckIn { get; set; }
    public List<RegisterEventSplashModel> Splashes { get; set; } = new ();
    public List<DogGridModel> Dogs { get; set; } = new ();
    public EventRegistrationESigEditModel SignatureModel { get; set; } = new ();
}
