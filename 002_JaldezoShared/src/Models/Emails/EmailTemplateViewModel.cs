/*
 * Display shape of an email template: the editable fields plus the creator's id and name, the
 * creation date and the active state.
 */
namespace Jaldezo.Shared.Models.Emails;

public class EmailTemplateViewModel
{
    public string? Id { get; set; }
    public string Name { get; set; } = null!;
    public string Subject { get; set; } = null!;
    public string Body { get; set; } = null!;
    public string? ActionText { get; set; }
    public string? ActionUrl { get; set; }
    public string CreatedByUserId { get; set; } = null!;
    public string CreatedByUserName { get; set; } = null!;
    public DateTime? CreatedDate { get; set; }
    public bool IsActive { get; set; }
}
