/*
 * Form model for granting a national invite; SplashType, Reason and InviteId are required.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.DogInvites;

public class DogInviteEditModel
{
	public string Id { get; set; }
	public DateTime DateEarned { get; set; }
	
	[Required]
	public SplashType SplashType { get; set; }
	public string? DivisionId { get; set; }
	
	[Required]
	public NationalInviteReason Reason { get; set; }
	public bool SendInvite { get; set; }
	public string DogId { get; set; }
	[Required]
	public string InviteId { get; set; }

	/// <summary>
	/// IsActive is always true and DateEarned becomes DateInvited. SplashType, DivisionId and
	/// SendInvite are not copied into the entity.
	/// </summary>
	public DogInvite ToEntity()
	{
		return new DogInvite()
		{
			Id = Id,
			IsActive = true,
			DogId = DogId,
			Reason = Reason,
			InviteId = InviteId,
			DateInvited = DateEarned
		};
	}
}
