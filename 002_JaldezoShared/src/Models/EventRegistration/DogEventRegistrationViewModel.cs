/*
 * A flat row for one dog's event registration, with the event, facility and address fields copied
 * in beside the ids. Every member is nullable, so a row with only some parts filled in is still
 * valid.
 */
namespace Jaldezo.Shared.Models.EventRegistration;

public class DogEventRegistrationViewModel
{
    public string? EventRegistrationId { get; set; }
    public string? EventId { get; set; }
    public string? EventName { get; set; }
    public string? FacilityName { get; set; }
    public string? FacilityId { get; set; }
    public string? FacilityAddress { get; set; }
    public string? FacilityCity { get; set; }
    public string? FacilityState { get; set; }
    public string? FacilityZip { get; set; }
    public string? DogId { get; set; }
    public DateOnly? EventDate { get; set; }
    public int? PreRegSplashes { get; set; }
}
