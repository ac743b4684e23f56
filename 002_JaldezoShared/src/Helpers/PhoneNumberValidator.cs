/*
 * Checks that a phone number has exactly ten digits once every non-digit character has been
 * removed.
 */
using System.Text.RegularExpressions;

namespace Jaldezo.Shared.Helpers;

public static class PhoneNumberValidator
{
    public static bool IsValidPhonenumber(string? inputPhone)
    {
        var result = true;

        if (string.IsNullOrEmpty(inputPhone))
        {
            result = false;
            return result;
        }

        if (SanitizePhoneNumber(inputPhone).Length != 10)
            result = false;

        return result;
    }

    public static string SanitizePhoneNumber(string? inputPhone)
    {
        // Null or empty input is returned unchanged.
        if (string.IsNullOrEmpty(inputPhone))
            return inputPhone;

        // Keeps only the ASCII digits, so "(555) 123-4567" becomes "5551234567".
        return Regex.Replace(inputPhone, @"[^0-9]", string.Empty);
    }
}
