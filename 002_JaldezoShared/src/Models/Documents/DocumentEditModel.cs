/*
 * Document form model; Name is required and limited to 500 characters, and the search excerpt is
 * limited to 200.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.Documents;

public class DocumentEditModel
{
	public string? Id { get; set; }
	[Required]
	[StringLength(500)]
	public string Name { get; set; }
	public string? OriginalFileName { get; set; }
	public string? FileServiceId { get; set; }
	public string? Url { get; set; }

	public bool IsActive { get; set; } = true;
	
	[StringLength(200)]
	public string? ContentForSearchResult { get; set; }

	/// <summary>
	/// Only Id, IsActive, Name and FileServiceId reach the entity; OriginalFileName, Url and
	/// ContentForSearchResult stay on the model.
	/// </summary>
	public Document ToEntity()
	{
		return new Document()
		{
			Id = Id,
			IsActive = IsActive,
			Name = Name,
			FileServiceId = FileServiceId
		};
	}
}
