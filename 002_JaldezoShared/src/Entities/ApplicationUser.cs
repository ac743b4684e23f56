/*
 * Holds a tenant's user record: identity, contact, address, birthday, picture and moderation
 * fields. StringLength caps most text fields for validation.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// A user of one tenant; Name, UserName and the normalized fields are filled from the edit model.
/// </summary>
public class ApplicationUser : IBaseEntity<string>
{
	// IBaseEntity
	public string    Id             { get; set; }
	/// <summary>
	/// IsActive and DateDeletedUtc can be set separately; DateDeletedUtc is null when no deletion
	/// date is recorded.
	/// </summary>
	public bool      IsActive       { get; set; }
	public DateTime? DateDeletedUtc { get; set; }

	public string    TenantId            { get; set; }
	public DateTime? DateLastLoggedInUtc { get; set; }

	[StringLength(256)]
	public string Email              { get; set; }
	[StringLength(256)]
	public string NormalizedEmail    { get; set; }
	[StringLength(256)]
	public string UserName           { get; set; }
	[StringLength(256)]
	public string NormalizedUserName { get; set; }

	[StringLength(100)]
	public string FirstName { get; set; }
	[StringLength(100)]
	public string LastName  { get; set; }
	/// <summary>
	/// Name has no length cap, unlike FirstName and LastName.
	/// </summary>
	public string Name      { get; set; }

	[StringLength(200)]
	public string   Address  { get; set; }
	[StringLength(200)]
	public string   Address2 { get; set; }
	[StringLength(100)]
	public string   City     { get; set; }
	[StringLength(30)]
	public string   State    { get; set; }
	/// <summary>
	/// Country is nullable, so an address can leave it unset.
	/// </summary>
	public Country? Country  { get; set; }
	[StringLength(20)]
	public string   Zip      { get; set; }

	[StringLength(50)]
	public string    PhoneNumber       { get; set; }
	/// <summary>
	/// The birthday is a local date, unlike the UTC timestamps above.
	/// </summary>
	public DateTime? DateBirthdayLocal { get; set; }
	public string    ProfilePictureId  { get; set; }

	/// <summary>
	/// Suspended and Banned are separate flags; BanReason is free text of up to 500 characters.
	/// </summary>
	public bool   Suspended { get; set; }
	public bool   Banned    { get; set; }
	[StringLength(500)]
	public string BanReason { get; set; }
	public bool   NoPreReg  { get; set; }
	[StringLength(500)]
	public string UserNotes { get; set; }
}
