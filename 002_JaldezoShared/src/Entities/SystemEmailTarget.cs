/*
 * Entity for one recipient of a system email, holding the address, names and facility name, and
 * linked to its parent SystemEmail through SystemEmailId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GenericRepository.CoreInterfaces;
using Microsoft.EntityFrameworkCore;

namespace Jaldezo.Shared.Entities;

public class SystemEmailTarget : ISaveable<string>, ISaveableCreate
{
	/// <summary>
	/// Id has no initializer, so it stays null until set.
	/// </summary>
	[Key]
	public string Id { get; set; }

	public DateTime DateCreatedUtc { get; set; }

	public string EmailAddress { get; set; }

	public string FirstName { get; set; }

	public string LastName { get; set; }

	public string FacilityName { get; set; }

	public string SystemEmailId { get; set; }

	public virtual SystemEmail SystemEmail { get; set; }
}
