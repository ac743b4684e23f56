/*
 * Registration grid row: number, optional description, type and active flag.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.DogRegistrations;

public class DogRegistrationGridModel
{
	public string Id { get; set; }
	public bool IsActive { get; set; }
	public string RegistrationNumber { get; set; }
	public string? RegistrationDescription { get; set; }
	public RegistrationType RegistrationType { get; set; }
}
