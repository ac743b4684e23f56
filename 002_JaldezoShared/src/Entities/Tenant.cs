/*
 * Tenant entity with a generated string key, a required name of at most 200 characters, and two
 * user collections that start as empty sets.
 */
using System.ComponentModel.DataAnnotations;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Entities.Base;
using Jaldezo.Shared.Models.Tenants;

namespace Jaldezo.Shared.Entities;

public class Tenant : IBaseEntity<string>
{
	[Key]
	[Required]
	public string Id { get; set; } = Guid.NewGuid().ToString();

	// IBaseEntity
	[Required]
	public DateTime DateCreatedUtc { get; set; }

	public DateTime? DateDeletedUtc { get; set; }
	public bool IsActive { get; set; }

	[Required]
	[MaxLength(200)]
	public string Name { get; set; }

	public string StripeCustomerId { get; set; }

	public ICollection<ApplicationUser> ApplicationUsers { get; set; } = new HashSet<ApplicationUser>();

	public ICollection<TenantUser> TenantUsers { get; set; } = new HashSet<TenantUser>();

	/// <summary>
	/// Copies only Id, Name and IsActive from the edit model; the dates, StripeCustomerId and both
	/// collections keep their current values.
	/// </summary>
	public void ApplyChangesFrom(TenantEditModel model)
	{
		Id       = model.Id;
		Name     = model.Name;
		IsActive = model.IsActive;
	}
}
