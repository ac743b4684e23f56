/*
 * One search index hit; content and metadata_storage_name keep the index field names exactly as
 * written.
 */
namespace Jaldezo.Shared.Models.Documents;

public class AzureIndexResult
{
	public string content { get; set; }
	public string metadata_storage_name { get; set; }
	public string DocumentId { get; set; }
	public string InvariantContent { get; set; }
}
