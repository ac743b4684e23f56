/*
 * Form model for one dog height reading. DogId and EventId are required; Validate adds the
 * cross-field rules and ToEntity copies the values into a DogHeight.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.DogHeights;

public class DogHeightEditModel : IValidatableObject
{
	public string Id { get; set; }
	public bool IsActive { get; set; }
	public decimal Height { get; set; }
	[Required]
	public string DogId { get; set; }
	
	[Display(Name = "Judge")]
	public string? JudgeId { get; set; }
	
	[Required]
	[Display(Name = "Event")]
	public string EventId { get; set; }

	public bool JudgeNotCertified { get; set; } = false;

	public DogHeight ToEntity()
	{
		return new DogHeight()
		{
			Id = Id,
			IsActive = IsActive,
			Height = Height,
			DogId = DogId,
			JudgeId = JudgeId,
			EventId = EventId,
		};
	}

	public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
	{
		var results = new List<ValidationResult>();

		// A judge is needed unless the not-certified box is ticked; the error is attached to
		// JudgeId.
		if (!JudgeNotCertified && string.IsNullOrEmpty(JudgeId))
		{
			results.Add(new ValidationResult("Certified height judge is required, or check 'Not a Certified Height Judge'."
				, new[] {nameof(JudgeId)}));
		}

		// Validate changes the model here: a ticked box clears any chosen judge, so a later
		// ToEntity stores a null JudgeId.
		if (JudgeNotCertified)
		{
			JudgeId = null;
		}
		
		// Zero and negative heights are rejected; for example, 0 fails and 0.5 passes.
		if (Height <= 0)
		{
			results.Add(new ValidationResult("Height must be greater than 0.", new[] { nameof(Height) }));
		}

		return results;
	}
}
