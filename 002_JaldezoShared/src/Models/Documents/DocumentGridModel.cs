/*
 * Document grid row; Id and Url default to empty strings, while the other text fields start null.
 */
namespace Jaldezo.Shared.Models.Documents;

public class DocumentGridModel
{
	public string Name { get; set; }
	public bool IsActive { get; set; }
	public string FileServiceId { get; set; }
	public string OriginalFileName { get; set; }
	public string Id { get; set; } = string.Empty;
	public string Url { get; set; } = string.Empty;
}
