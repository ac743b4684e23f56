// Stand-in for Cropper.Blazor (not served by any registry here): turns an option enum into the string the cropper takes.
namespace Cropper.Blazor.Extensions;

public static class EnumExtensions
{
    public static string ToEnumString(this Enum value) => value.ToString().ToLowerInvariant();
}
