using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// Qualification a dog earned at an event.
/// </summary>
public class Qualifier : IBaseEntity<string>
{
	// IBaseEntity
	public string Id       { get; set; }
	public bool   IsActive { get; set; }

	public string          DogId    { get; set; }
	public QualifierReason Reason   { get; set; }
	public string          EventId  { get; set; }
	public string          SeasonId { get; set; }
}
