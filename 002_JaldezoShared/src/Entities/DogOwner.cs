using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// Link between a dog and one of its owners or handlers.
/// </summary>
public class DogOwner : IBaseEntity<string>
{
	// IBaseEntity
	public string Id { get; set; }

	public string       DogId     { get; set; }
	public DogOwnerType OwnerType { get; set; }
}
