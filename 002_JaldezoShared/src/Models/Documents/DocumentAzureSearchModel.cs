/*
 * A document search request: the text to look for and the maximum number of hits.
 */
namespace Jaldezo.Shared.Models.Documents;

public class DocumentAzureSearchModel
{
	public string SearchText { get; set; }
	public int Limit { get; set; }
}
