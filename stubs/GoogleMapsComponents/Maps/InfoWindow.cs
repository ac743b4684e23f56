// Stand-in for GoogleMapsComponents (not served by any registry here): an info window; opened on a marker, GoogleMap shows its content under that marker.
using Microsoft.JSInterop;

namespace GoogleMapsComponents.Maps;

public class InfoWindowOptions
{
    /// <summary>HTML.</summary>
    public string Content { get; set; }
    public LatLngLiteral Position { get; set; }
}

public class InfoWindow
{
    internal InfoWindowOptions Options { get; private init; }

    public static Task<InfoWindow> CreateAsync(IJSRuntime jsRuntime, InfoWindowOptions options) => Task.FromResult(new InfoWindow { Options = options });

    public Task Open(Map map, Marker anchor)
    {
        map?.Open(this, anchor);
        return Task.CompletedTask;
    }
}
