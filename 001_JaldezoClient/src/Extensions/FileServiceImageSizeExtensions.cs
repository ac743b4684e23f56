/*
 * Builds names for sized image variants by putting an ImageSizes name in front of a file name. For
 * absolute http or https URLs, the prefix goes on the last path segment.
 */
namespace Jaldezo.Client.Extensions;

public static class FileServiceImageSizeExtensions
{
    public static string ToFileServiceSize(this string url, ImageSizes imageSize)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return url;
        }

        if (url.StartsWith("http://") || url.StartsWith("https://"))
        {
            // Example: Small turns a URL ending in "/img/cat.png" into one ending in
            // "/img/Smallcat.png".
            url = url.Replace(GetFileName(url), $"{imageSize}{GetFileName(url)}");
        }

        return url;
    }

    private static string GetFileName(string url)
    {
        return url[(url.LastIndexOf('/') + 1)..];
    }
    public static string GetImageSizeFileName(this string fileName, ImageSizes size)
    {
        return fileName.Replace(fileName, $"{size}{fileName}");
    }

    public enum ImageSizes
    {
        ExtraSmall,
        Small,
        Medium
    }
}
