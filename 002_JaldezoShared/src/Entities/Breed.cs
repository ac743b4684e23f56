using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// Dog breed with its abbreviation and optional AKC text and link.
/// </summary>
public class Breed : IBaseEntity<string>
{
	// IBaseEntity
	public string Id       { get; set; }
	public bool   IsActive { get; set; }

	[Required]
	public string BreedName      { get; set; }
	[Required]
	public string BreedAb        { get; set; }
	public string AkcDescription { get; set; }
	public string AkcUrl         { get; set; }
}
