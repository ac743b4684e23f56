using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// Stored document; FileServiceId points at the file.
/// </summary>
public class Document : IBaseEntity<string>
{
	// IBaseEntity
	public string Id       { get; set; }
	public bool   IsActive { get; set; }

	[Required]
	[StringLength(500)]
	public string Name          { get; set; }
	public string FileServiceId { get; set; }
}
