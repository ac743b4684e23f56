/*
 * Downloads the content at a URL with a new HttpClient and returns the response stream.
 */
namespace Jaldezo.Shared.Helpers;

public static class StreamHelper
{
    public static async Task<Stream> GetStreamFromUrl(string url)
    {
        using var client = new HttpClient();

        return await client.GetStreamAsync(url);
    }
}
