/*
 * Form model for a dog registration number. DogId and RegistrationNumber are required, and the
 * description is optional.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.DogRegistrations;

public class DogRegistrationEditModel
{
	public string Id { get; set; }
	public bool IsActive { get; set; }
	[Required]
	public string DogId { get; set; }
	[Required]
	[Display(Name = "Registration Number")]
	public string RegistrationNumber { get; set; }
	public string? RegistrationDescription { get; set; }
	public RegistrationType RegistrationType { get; set; }

	/// <summary>
	/// Every field is copied by the same name, including IsActive, which has no default and starts
	/// false.
	/// </summary>
	public DogRegistration ToEntity()
	{
		return new DogRegistration()
		{
			Id = Id,
			IsActive = IsActive,
			DogId = DogId,
			RegistrationNumber = RegistrationNumber,
			RegistrationDescription = RegistrationDescription,
			RegistrationType = RegistrationType,
		};
	}
}
