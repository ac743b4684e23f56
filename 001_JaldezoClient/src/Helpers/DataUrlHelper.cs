/*
 * Splits a base64 data URL into its content type and a MemoryStream of the decoded bytes;
 * "data:image/png;base64,..." gives the type "image/png".
 */
using System.Text.RegularExpressions;

namespace Jaldezo.Client.Helpers;

public class DataUrlHelper
{
    public string? ContentType { get; set; }
    public string? OriginalFileName { get; set; }
    public Stream? FileStream { get; set; }

    public void Parse(string dataUrl)
    {
        var match = Regex.Match(dataUrl, @"data:(?<type>.+?);base64,(?<data>.+)");

        if (match.Groups.Count < 3)
            throw new Exception("Invalid DataUrl format");

        ContentType = match.Groups["type"].Value;
        FileStream = new MemoryStream(Convert.FromBase64String(match.Groups["data"].Value));
    }
}
