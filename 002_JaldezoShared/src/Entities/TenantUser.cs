/*
 * Join row linking one ApplicationUser to one Tenant; both ids are required, and Id and
 * DateCreatedUtc fill themselves when the object is constructed.
 */
using System.ComponentModel.DataAnnotations;
using GenericRepository.CoreInterfaces;

namespace Jaldezo.Shared.Entities;

public class TenantUser : ISaveable<string>, ISaveableCreate
{
	[Key]
	[Required]
	public string Id { get; set; } = Guid.NewGuid().ToString();

	[Required]
	public string TenantId { get; set; }

	[Required]
	public string ApplicationUserId { get; set; }

	[Required]
	public DateTime DateCreatedUtc { get; set; } = DateTime.UtcNow;

	public ApplicationUser ApplicationUser { get; set; }
	public Tenant          Tenant          { get; set; }
}
