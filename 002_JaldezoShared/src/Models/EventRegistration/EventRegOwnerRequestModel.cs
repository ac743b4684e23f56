/*
 * Names an event and an owner for an owner-scoped registration request.
 */
namespace Jaldezo.Shared.Models.EventRegistration;

public class EventRegOwnerRequestModel
{
    public string? EventId { get; set; }
    public string? OwnerId { get; set; }
}
