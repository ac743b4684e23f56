/*
 * Breed form model; BreedName and BreedAb are required, while the AKC description and URL are
 * optional.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.Breeds;

public class BreedEditModel
{
	public string? Id { get; set; }
	[Required]
	[Display(Name = "Breed Name")]
	public string BreedName { get; set; }
	[Required]
	[Display(Name = "Breed Ab")]
	public string BreedAb { get; set; }
	public string? AkcDescription { get; set; }
	public string? AkcUrl { get; set; }
	/// <summary>
	/// New breeds start active because of this default; ToEntity copies every field by the same
	/// name.
	/// </summary>
	public bool IsActive { get; set; } = true;

	public Breed ToEntity()
	{
		return new Breed
		{
			Id = Id,
			IsActive = IsActive,
			BreedName = BreedName,
			BreedAb = BreedAb,
			AkcDescription = AkcDescription,
			AkcUrl = AkcUrl
		};
	}
}
