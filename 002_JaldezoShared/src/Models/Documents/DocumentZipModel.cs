/*
 * Carries the list of document ids covered by one zip request.
 */
namespace Jaldezo.Shared.Models.Documents;

public class DocumentZipModel
{
	public List<string>  DocumentIds { get; set; }
}
