using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// Stored photo; FileServiceId points at the file.
/// </summary>
public class Photo : IBaseEntity<string>
{
	// IBaseEntity
	public string Id { get; set; }

	public string FileServiceId { get; set; }
}
