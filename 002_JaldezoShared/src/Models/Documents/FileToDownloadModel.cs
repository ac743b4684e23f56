/*
 * A file for download: name, content type, and its bytes as a Base64 string.
 */
namespace Jaldezo.Shared.Models.Documents;

public class FileToDownloadModel
{
	public string FileName { get; set; }
	public string FileBytesBase64 { get; set; }
	public string ContentType { get; set; }
}
