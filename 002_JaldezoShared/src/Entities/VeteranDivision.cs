/*
 * Plain division entity with title, class and type text, two nullable start/end pairs (one float,
 * one decimal) and a nullable Order; it has no methods.
 */
using System.ComponentModel.DataAnnotations;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

public class VeteranDivision : IBaseEntity<string>
{
	public string    Id             { get; set; }
	public DateTime  DateCreatedUtc { get; set; }
	public DateTime? DateDeletedUtc { get; set; }
	public bool      IsActive       { get; set; }
	public string    Title          { get; set; }
	public string    Class          { get; set; }
	public string Type { get; set; }
	/// <summary>
	/// Each bound is nullable on its own, so a row may set one end of a pair without the other.
	/// </summary>
	public float? StartIn { get; set; }
	public float? EndIn { get; set; }
	public decimal? StartSeconds { get; set; }
	public decimal? EndSeconds { get; set; }
	public int?  Order          { get; set; }
	public int   OLD_DivisionId { get; set; }
}
