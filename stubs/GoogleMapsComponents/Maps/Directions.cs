// Stand-in for GoogleMapsComponents (not served by any registry here): driving directions; with no routing service here, Route finds no route (null).
using Microsoft.JSInterop;

namespace GoogleMapsComponents.Maps;

public enum TravelMode
{
    Driving
}

public class DirectionsWaypoint
{
}

public class DirectionsRequest
{
    public string Origin { get; set; }
    public string Destination { get; set; }
    public List<DirectionsWaypoint> Waypoints { get; set; }
    public TravelMode TravelMode { get; set; }
}

public class DirectionsRendererOptions
{
    public Map Map { get; set; }
}

public class DirectionsRenderer
{
    public static Task<DirectionsRenderer> CreateAsync(IJSRuntime jsRuntime, DirectionsRendererOptions options) => Task.FromResult(new DirectionsRenderer());

    /// <summary>No route can be found without the routing service: always null.</summary>
    public Task<DirectionsResult> Route(DirectionsRequest request) => Task.FromResult<DirectionsResult>(null);
}

public class DirectionsResult
{
    public IEnumerable<DirectionsRoute> Routes { get; init; } = [];
}

public class DirectionsRoute
{
    public IEnumerable<DirectionsLeg> Legs { get; init; } = [];
}

public class DirectionsLeg
{
    /// <summary>Metres.</summary>
    public Distance Distance { get; init; }
}

public class Distance
{
    public double Value { get; init; }
}
