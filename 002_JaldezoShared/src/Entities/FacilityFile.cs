using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// Only referenced by other entities' navigation properties; Id is the key their foreign keys name.
/// </summary>
public class FacilityFile : IBaseEntity<string>
{
	// IBaseEntity
	public string Id { get; set; }
}
