/*
 * Owner form model for a dog. Validate checks name and contact fields, and ToEntity copies only
 * Id, DogId and OwnerType, so names, email and phone never reach the entity.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.DogOwners;

public class DogOwnerEditModel : IValidatableObject
{
	public string? Id { get; set; }
	public string? FirstName { get; set; }
	public string? LastName { get; set; }
	public string? OwnerName { get; set; }
	public string? Email { get; set; }
	public string? PhoneNumber { get; set; }
	public string DogId { get; set; }
	public bool SendInvite { get; set; }
	public DogOwnerType OwnerType { get; set; }

	public DogOwner ToEntity()
	{
		return new DogOwner()
		{
			Id = Id,
			DogId = DogId,
			OwnerType = OwnerType,
		};
	}

	public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
	{
		var results = new List<ValidationResult>();

		// The checks run only when Id is empty. A model with any non-empty Id passes with no
		// errors, even if every name and contact field is blank.
		if (string.IsNullOrEmpty(Id))
		{
			if (string.IsNullOrEmpty(FirstName))
			{
				results.Add(new ValidationResult("First name is required.", new[] { nameof(FirstName) }));
			}
			if (string.IsNullOrEmpty(LastName))
			{
				results.Add(new ValidationResult("Last name is required.", new[] { nameof(LastName) }));
			}
			// Either contact field is enough; the error names both fields so each input can show
			// it.
			if (string.IsNullOrEmpty(Email) && string.IsNullOrEmpty(PhoneNumber))
			{
				results.Add(new ValidationResult("Email or Phone number is required.", new[] { nameof(Email), nameof(PhoneNumber) }));
			}
		}

		return results;
	}
}
