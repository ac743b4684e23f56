using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// Division of one jump type; Start and End bound its measurement range and may be absent.
/// </summary>
public class Division : IBaseEntity<string>
{
	// IBaseEntity
	public string Id       { get; set; }
	public bool   IsActive { get; set; }

	[Required]
	public string     Name  { get; set; }
	[Required]
	public string     Class { get; set; }
	public SplashType Type  { get; set; }
	public decimal?   Start { get; set; }
	public decimal?   End   { get; set; }
	public int?       Order { get; set; }
}
