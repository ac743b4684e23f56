// Stand-in for Mindscape.Raygun4Net (error reporting, not served by any registry here): writes each report to the log instead of sending it.
namespace Mindscape.Raygun4Net;

public class RaygunSettings
{
    public string ApiKey { get; set; }
}

public class RaygunClient
{
    private readonly string _apiKey;

    public RaygunClient(string apiKey)
    {
        _apiKey = apiKey;
    }

    public void SendInBackground(Exception exception)
    {
        Console.Error.WriteLine($"[Raygun stand-in, key {(string.IsNullOrEmpty(_apiKey) ? "none" : "set")}] {exception}");
    }
}
