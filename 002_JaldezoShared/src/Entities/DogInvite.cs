/*
 * Records a dog's nationals invite, with the reason, the invite it belongs to and the date it was
 * granted.
 */
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// Nationals invite granted to a dog.
/// </summary>
public class DogInvite : IBaseEntity<string>
{
	// IBaseEntity
	public string Id       { get; set; }
	public bool   IsActive { get; set; }

	public string               DogId       { get; set; }
	public NationalInviteReason Reason      { get; set; }
	public string               InviteId    { get; set; }
	public DateTime             DateInvited { get; set; }
}
