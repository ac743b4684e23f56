/*
 * Display form of a system email attachment: the edit model's fields plus the file size in bytes.
 */
namespace Jaldezo.Shared.Models.Emails;

public class SystemEmailAttachmentViewModel
{
    public string? Id { get; set; }
    public string? FileId { get; set; }
    public string? Url { get; set; }
    public string? SystemEmailId { get; set; }
    public string? OriginalFileName { get; set; }
    public long FileSizeInBytes { get; set; }       
}
