// Stand-in for GoogleMapsComponents (not served by any registry here): a marker on a Map, with click listeners GoogleMap raises when its entry is clicked.
using Microsoft.JSInterop;

namespace GoogleMapsComponents.Maps;

public class MarkerOptions
{
    public LatLngLiteral Position { get; set; }
    public Map Map { get; set; }
    public string Title { get; set; }
}

/// <summary>Options of the newer marker kind; the same three members.</summary>
public class GoogleMarkerOptions : MarkerOptions
{
}

public class MouseEvent
{
    public LatLngLiteral LatLng { get; init; }

    public Task Stop() => Task.CompletedTask;
}

public class Marker
{
    private readonly List<(string EventName, Func<MouseEvent, Task> Handler)> _listeners = new();
    private Map _map;

    internal LatLngLiteral Position { get; private init; }
    internal string Title { get; private init; }

    public static async Task<Marker> CreateAsync(IJSRuntime jsRuntime, MarkerOptions options)
    {
        var marker = new Marker { Position = options.Position, Title = options.Title };
        await marker.SetMap(options.Map);
        return marker;
    }

    public Task<string> GetTitle() => Task.FromResult(Title);

    /// <summary>Moves the marker to the map, or takes it off with null.</summary>
    public Task SetMap(Map map)
    {
        _map?.Remove(this);
        _map = map;
        _map?.Add(this);
        return Task.CompletedTask;
    }

    public Task<IDisposable> AddListener<T>(string eventName, Func<T, Task> handler)
    {
        var listener = (eventName, (Func<MouseEvent, Task>)(e => handler((T)(object)e)));
        _listeners.Add(listener);
        return Task.FromResult<IDisposable>(new Removal(() => _listeners.Remove(listener)));
    }

    internal async Task ClickAsync()
    {
        var e = new MouseEvent { LatLng = Position };
        foreach (var (eventName, handler) in _listeners.ToList())
        {
            if (eventName == "click")
            {
                await handler(e);
            }
        }
    }

    private sealed class Removal(Action remove) : IDisposable
    {
        public void Dispose() => remove();
    }
}

/// <summary>Marker clustering of the map script; the code only keeps a field of it.</summary>
public class MarkerClustering
{
}
