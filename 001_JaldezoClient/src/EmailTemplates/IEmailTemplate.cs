/*
 * Declares the parameters an email template component takes: first and last name, a title, a
 * message, a logo URL, one action link's text and URL, and an email and phone for contact.
 */
using Microsoft.AspNetCore.Components;

namespace Jaldezo.Client.EmailTemplates;

public interface IEmailTemplate
{
    [Parameter]
    public string FirstName { get; set; }

    [Parameter]
    public string LastName { get; set; }

    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public string Message { get; set; }

    [Parameter]
    public string LogoUrl { get; set; }

    [Parameter]
    public string ActionText { get; set; }

    [Parameter]
    public string ActionUrl { get; set; }

    [Parameter]
    public string Email { get; set; }

    [Parameter]
    public string Phone { get; set; }
}
