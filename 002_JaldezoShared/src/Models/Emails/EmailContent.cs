/*
 * Holds an email's body string, a plain-text alternative and an optional map of custom string
 * arguments.
 */
namespace Jaldezo.Shared.Models.Emails;

public class EmailContent
{
    public EmailContent() : base()
    {            
    }

    public string? EmailString { get; set; }
    public string? PlainTextContent { get; set; }
    public Dictionary<string, string>? CustomArgs { get; set; }
}
