/*
 * Pairs a registration id with a flag telling whether the breed has changed.
 */
namespace Jaldezo.Shared.Models.DogRegistrations;

public class DogRegistrationResponseModel
{
	public string Id { get; set; }
	public bool BreedHasChanged { get; set; }
}
