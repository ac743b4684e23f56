/*
 * Text message entity holding sender, recipient and body, plus fields filled from a delivery
 * status callback such as direction, error code and message, From, To, service ids and status.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GenericRepository.CoreInterfaces;
using Microsoft.EntityFrameworkCore;

namespace Jaldezo.Shared.Entities;

public class TextMessage : ISaveable<string>, ISaveableCreate, ISaveableUserCreateTracking<string>
{
	// ISaveable
	[Key]
	[Required]
	public string Id { get; set; } = Guid.NewGuid().ToString();

	/// <summary>
	/// Id and DateCreatedUtc are assigned at construction, while the local-time fields are nullable
	/// and stay empty until set.
	/// </summary>
	[Required]
	public DateTime DateCreatedUtc                 { get; set; } = DateTime.UtcNow;
	public  DateTime? DateCreatedLocal { get; set; }

	/// <summary>
	/// CreatedById defaults to a fixed user id, so a message created without setting it is recorded
	/// as created by that user.
	/// </summary>
	[Required]
	[ForeignKey("CreatedBy")]
	public string CreatedById { get; set; } = "f5ace74b-0bb7-43a6-a016-705d787c4da1";

	public ApplicationUser CreatedBy { get; set; }

	public DateTime? DateSentLocal { get; set; }

	[Required]
	[ForeignKey("SentTo")]
	public string SentToId { get; set; }

	public ApplicationUser SentTo { get; set; }


	public string Body { get; set; }

	// STATUS CALLBACK DATA
	public DateTime? DateUpdatedLocal { get; set; }

	[MaxLength(20)]
	public string Direction { get; set; }

	public int? ErrorCode { get; set; }

	public string ErrorMessage { get; set; }

	[MaxLength(20)]
	public string From { get; set; }

	[MaxLength(50)]
	public string MessagingServiceSid { get; set; }

	[MaxLength(50)]
	public string Sid { get; set; }

	[MaxLength(20)]
	public string Status { get; set; }

	[MaxLength(20)]
	public string To { get; set; }
}
