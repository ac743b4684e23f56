/*
 * Result of an event registration: the event, the member user and the ids of the registrations
 * created.
 */
namespace Jaldezo.Shared.Models.EventRegistration;

public class RegisterEventResponseModel
{
    public string? EventId { get; set; }
    public string? MemberUserId { get; set; }
    public List<string> EventRegistrationIds { get; set; } = new ();
}
