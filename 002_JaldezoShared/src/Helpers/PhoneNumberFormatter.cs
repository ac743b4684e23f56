/*
 * Strips non-digits and formats the number as (###) ###-####; null input, or any failure such as a
 * string with no digits, returns null.
 */
namespace Jaldezo.Shared.Helpers;

public static class PhoneNumberFormatter
{
    public static string? FormatPhoneNumber(string? input)
    {
        try
        {
            if (input == null)
                return input;

            var cleaned = PhoneNumberValidator.SanitizePhoneNumber(input);
            return Convert.ToInt64(cleaned).ToString("(###) ###-####");
        }
        catch (Exception)
        {
            return null;
        }
    }
}
