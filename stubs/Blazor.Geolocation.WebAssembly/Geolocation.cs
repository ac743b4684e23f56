// Stand-in for Blazor.Geolocation.WebAssembly (not served by any registry here): the browser's position, which is never known here.
using Microsoft.Extensions.DependencyInjection;

namespace Blazor.Geolocation.WebAssembly;

public class GeolocationCoordinates
{
    public double Latitude { get; init; }
    public double Longitude { get; init; }
}

public class GeolocationPosition
{
    public GeolocationCoordinates Coords { get; init; }
}

public interface IGeolocationService
{
    /// <summary>Calls onSuccess with the position once it is known; with no position available, it is never called.</summary>
    void GetCurrentPosition(Action<GeolocationPosition> onSuccess);
}

internal class NoPositionGeolocationService : IGeolocationService
{
    public void GetCurrentPosition(Action<GeolocationPosition> onSuccess)
    {
    }
}

public static class GeolocationServiceCollectionExtensions
{
    /// <summary>Registers IGeolocationService (which never knows a position).</summary>
    public static IServiceCollection AddGeolocationServices(this IServiceCollection services) =>
        services.AddScoped<IGeolocationService, NoPositionGeolocationService>();
}
