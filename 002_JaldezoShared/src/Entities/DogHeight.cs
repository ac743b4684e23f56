using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// Height measured for a dog at an event; JudgeId is empty when the judge was not certified.
/// </summary>
public class DogHeight : IBaseEntity<string>
{
	// IBaseEntity
	public string Id       { get; set; }
	public bool   IsActive { get; set; }

	public decimal Height  { get; set; }
	public string  DogId   { get; set; }
	public string  JudgeId { get; set; }
	public string  EventId { get; set; }
}
