/*
 * Form model for creating or editing an email template. Name, subject and body are required, and
 * ToEntity converts the form into an EmailTemplate entity.
 */
using System.ComponentModel.DataAnnotations;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.Emails;

public class EmailTemplateEditModel
{
    public string? Id { get; set; }
    [Required(ErrorMessage = "Name is required")]
    public string Name { get; set; } = null!;
    [Required(ErrorMessage = "Subject is required")]
    public string Subject { get; set; } = null!;
    [Required(ErrorMessage = "Body is required")]
    public string Body { get; set; } = null!;
    public string? ActionText { get; set; }
    public string? ActionUrl { get; set; }
    public bool IsActive { get; set; }

    /// <summary>
    /// IsActive is not copied, so the new entity keeps its own default for that field. Id passes
    /// through as is, and null is allowed for a template not yet saved.
    /// </summary>
    public EmailTemplate ToEntity()
    {
        return new EmailTemplate
        {
            Id = Id,
            Name = Name,
            Subject = Subject,
            Body = Body,
            ActionText = ActionText,
            ActionUrl = ActionUrl
        };
    }
};
