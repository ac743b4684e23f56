/*
 * Pairs a destination address with a template edit model for sending a test email.
 */
namespace Jaldezo.Shared.Models.Emails;

public class EmailTemplateTestEmailModel
{
    public string EmailAddress { get; set; } = null!;
    public EmailTemplateEditModel EditModel { get; set; } = null!;
}
