// Stand-in for GoogleMapsComponents (not served by any registry here): points, bounds and options of a map.
namespace GoogleMapsComponents.Maps;

public class LatLngLiteral
{
    public LatLngLiteral()
    {
    }

    public LatLngLiteral(double lat, double lng) => (Lat, Lng) = (lat, lng);

    public double Lat { get; set; }
    public double Lng { get; set; }
}

public class LatLngBoundsLiteral
{
    /// <summary>Bounds around one point, or the box of two corners.</summary>
    public LatLngBoundsLiteral(LatLngLiteral north, LatLngLiteral south = null)
    {
        North = South = north.Lat;
        East = West = north.Lng;
        if (south != null)
        {
            Extend(south);
        }
    }

    internal double North { get; private set; }
    internal double South { get; private set; }
    internal double East { get; private set; }
    internal double West { get; private set; }

    /// <summary>Widens the bounds to take in the point (creating them when null).</summary>
    public static void CreateOrExtend(ref LatLngBoundsLiteral bounds, LatLngLiteral point)
    {
        if (bounds == null)
        {
            bounds = new LatLngBoundsLiteral(point);
        }
        else
        {
            bounds.Extend(point);
        }
    }

    private void Extend(LatLngLiteral point)
    {
        North = Math.Max(North, point.Lat);
        South = Math.Min(South, point.Lat);
        East = Math.Max(East, point.Lng);
        West = Math.Min(West, point.Lng);
    }
}

/// <summary>A bounds object of the map script; nothing is asked of it here.</summary>
public class LatLngBounds
{
    public static Task<LatLngBounds> CreateAsync(Microsoft.JSInterop.IJSRuntime jsRuntime) => Task.FromResult(new LatLngBounds());
}

public enum MapTypeId
{
    Roadmap
}

public class MapOptions
{
    public int? Zoom { get; set; }
    public LatLngLiteral Center { get; set; }
    public MapTypeId? MapTypeId { get; set; }
}
