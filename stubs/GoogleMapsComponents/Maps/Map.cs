// Stand-in for GoogleMapsComponents (not served by any registry here): the map object behind GoogleMap; keeps centre, zoom, markers and the open info window.
using OneOf;
using GoogleMapsComponents.Maps.Coordinates;

namespace GoogleMapsComponents.Maps;

public class Map
{
    internal event Action Changed;

    internal LatLngLiteral Center { get; set; }
    internal int Zoom { get; set; }
    internal List<Marker> Markers { get; } = new();
    internal (InfoWindow Window, Marker Anchor)? OpenInfoWindow { get; private set; }

    internal void Add(Marker marker)
    {
        Markers.Add(marker);
        Changed?.Invoke();
    }

    internal void Remove(Marker marker)
    {
        Markers.Remove(marker);
        if (OpenInfoWindow?.Anchor == marker)
        {
            OpenInfoWindow = null;
        }
        Changed?.Invoke();
    }

    internal void Open(InfoWindow window, Marker anchor)
    {
        OpenInfoWindow = (window, anchor);
        Changed?.Invoke();
    }

    public Task<int> GetZoom() => Task.FromResult(Zoom);

    public Task SetZoom(int zoom)
    {
        Zoom = zoom;
        Changed?.Invoke();
        return Task.CompletedTask;
    }

    public Task SetCenter(LatLngLiteral center)
    {
        Center = center;
        Changed?.Invoke();
        return Task.CompletedTask;
    }

    public Task PanTo(LatLngLiteral center) => SetCenter(center);

    /// <summary>Centres on the bounds and zooms so that they fit (a single point gets the closest zoom, 20).</summary>
    public Task FitBounds(LatLngBoundsLiteral bounds, OneOf<int, Padding> padding)
    {
        var span = Math.Max(bounds.North - bounds.South, bounds.East - bounds.West);
        Zoom = span <= 0 ? 20 : Math.Clamp((int)Math.Floor(Math.Log2(360 / span)), 1, 20);
        return SetCenter(new LatLngLiteral((bounds.North + bounds.South) / 2, (bounds.East + bounds.West) / 2));
    }
}
