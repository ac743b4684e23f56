/*
 * One missed splash for a member: the event, the splash's number, id and date, and the dog.
 */
namespace Jaldezo.Shared.Models.EventRegistration;

public class NoShowMemberGridModel
{
    public string? EventId { get; set; }
    public string? EventName { get; set; }
    public int EventSplashNumber { get; set; }
    public string? EventSplashId { get; set; }
    public DateTime EventSplashDate { get; set; }
    public string? CallName { get; set; }
    public int JaldezoNumber { get; set; }
    public string? DogId { get; set; }
}
