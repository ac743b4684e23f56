/*
 * Links a stored file, by id and URL, to a system email and keeps the file's original name.
 */
namespace Jaldezo.Shared.Models.Emails;

public class SystemEmailAttachmentEditModel
{
    public string? Id { get; set; }
    public string? FileId { get; set; }
    public string? Url { get; set; }
    public string? SystemEmailId { get; set; }
    public string? OriginalFileName { get; set; }
}
