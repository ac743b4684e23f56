// Stand-in for Havit.Blazor (not served by any registry here): builds Bootstrap class lists from the option enums.
namespace Havit.Blazor.Components.Web.Bootstrap;

internal static class CssClasses
{
    public static string Join(params string[] classes) => string.Join(" ", classes.Where(c => !string.IsNullOrWhiteSpace(c)));

    public static string CssName(this ThemeColor color) => color.ToString().ToLowerInvariant();

    public static string ButtonClass(ThemeColor? color, bool? outline, ButtonSize? size, ThemeColor fallback = ThemeColor.Secondary) =>
        Join("btn", (outline == true ? "btn-outline-" : "btn-") + (color ?? fallback).CssName(), size == ButtonSize.Small ? "btn-sm" : null);
}
