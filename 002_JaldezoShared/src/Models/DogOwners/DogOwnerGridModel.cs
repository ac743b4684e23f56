/*
 * Owner grid row: id, display name and owner type.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.DogOwners;

public class DogOwnerGridModel
{
	public string Id { get; set; }
	public string Name { get; set; }
	public DogOwnerType OwnerType { get; set; }
}
