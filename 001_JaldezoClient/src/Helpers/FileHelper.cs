/*
 * IsImage lower-cases the file extension and looks it up in the image list. FormatFileSize divides
 * by 1024 for each unit step.
 */
namespace Jaldezo.Client.Helpers;

public class FileHelper
{
    public static bool IsImage(string fileName)
    {
        var extensions = new List<string> { ".jpg", ".JPG", ".png", ".PNG", ".jpeg", ".JPEG", ".heic", ".HEIC", ".heif", ".HEIF" };
        if (fileName == null)
            return false;
        var extension = Path.GetExtension(fileName).ToLower();
        return extensions.Contains(extension);
    }

    public static string FormatFileSize(long length)
    {
        string[] sizes = { "B", "KB", "MB", "GB", "TB" };
        var order = 0;
        // Example: 5,242,880 is divided twice, to 5, giving "5 MB"; the division stops at TB.
        while (length >= 1024 && order < sizes.Length - 1)
        {
            order++;
            length /= 1024;
        }

        // Create the result string
        return $"{length:0.##} {sizes[order]}";
    }
}
