/*
 * Builds a MailAddress to test the format. FormatException or ArgumentException, which null or
 * empty input raises, means invalid; any other exception propagates.
 */
using System.Net.Mail;

namespace Jaldezo.Shared.Helpers;

public static class EmailFormatHelper
{
    public static bool IsValid(string emailAddress)
    {
        try
        {			
            new MailAddress(emailAddress);
            return true;
        }
        catch (Exception f) when (f is FormatException or ArgumentException)
        {
            return false;
        }
    }
}
