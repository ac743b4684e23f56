/*
 * Formats nullable decimal measurements as feet-and-inches text, or as a three-decimal number for
 * HydroDash. It also maps a value to a Lap or Open class using a threshold of 16. The nullable
 * overloads all lead into the non-nullable ToFeetInches, which joins ToFeetOnly and
 * ToInchRemainder.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Extensions;

public static class DecimalExtensions
{
    public static string? DisplayWithSplashType(this decimal? value, SplashType splashType,
        bool returnNullIfNull = false)
    {
        // When returnNullIfNull is false, a null value is treated as 0, so the default branch
        // yields 0' 0.
        if (value == null && returnNullIfNull)
            return null;

        var valueDecimal = value ?? 0;

        switch (splashType)
        {
            case SplashType.HydroDash:
                // For HydroDash a missing value gives null even when returnNullIfNull is false, so
                // 0.000 is never shown for it.
                if (!value.HasValue)
                    return null;
                return value.Value.ToString("0.000");
            default:
                return ToFeetInches(valueDecimal);
        }
    }

    public static string? ToFeetInches(this decimal? value, bool returnNullIfNull = false)
    {
        if (value == null && returnNullIfNull)
            return null;

        return ToFeetInches(value ?? 0);
    }

    public static string ToFeetInches(this decimal value)
    {
        return $"{ToFeetOnly(value)}' {ToInchRemainder(value)}";
    }

    public static string ToFeetOnly(this decimal? value)
    {
        if (!value.HasValue)
            return "";

        return ((int)value.Value / 12).ToString("0");
    }

    public static string ToInchRemainder(this decimal? value)
    {
        const int foot = 12;
        if (!value.HasValue)
            return "";

        // Casting to int drops the fraction as ToFeetOnly does, so 71.6 gives 11 and shows as 5' 11.
        return ((int)value.Value % foot).ToString("0");
    }

    public static string ToFeetInches(this int? value)
    {
        return ToFeetInches((decimal?)value, false);
    }

    public static string ToClassString(this decimal value)
    {
        // Values below 16 are Lap; 16 and anything above it are Open.
        if (value < 16)
            return "Lap";
        else
            return "Open";
    }

    public static string? ToClassString(this decimal? value)
    {
        if (!value.HasValue)
            return null;

        return ToClassString(value.Value);
    }
}
