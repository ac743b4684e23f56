/*
 * Grid row for one missed event registration, linking the event, the user, the dog and its Jaldezo
 * number, the count of missed splashes and a secretary id.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.EventRegistration;

public class NoShowEventRegGridModel
{
    public string? EventId {get; set;}
    public string? EventRegistrationId { get; set; }
    public string? EventName {get; set;}
    public string? UserName {get; set;}
    public string? UserId {get; set;}
    public string? CallName { get; set; }
    public int JaldezoNumber { get; set; }
    public int MissedSplashes { get; set; }
    public string? DogId { get; set; }
    public string? SecretaryId { get; set; }
}
