// Stand-in for the Jaldezo backend, which is not in this code base: api/Address (geocoding from a small gazetteer).
using System.Text.Json.Nodes;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Models.Address;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Address: the outside geocoding service replaced by the store's "Zipcodes" collection (rows of the
/// shared Zipcode entity: Code, City, State, Latitude, Longitude). Anonymous: the public maps ask.
/// </summary>
public static class AddressEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var address = api.MapGroup("Address").AllowAnonymous();

        // The places whose "City, State Code" contains every word typed (case-insensitive), by city.
        address.MapGet("SearchAddress", (DataStore store, string address = null) =>
        {
            var words = (address ?? "").Split([' ', ','], StringSplitOptions.RemoveEmptyEntries);
            return ApiResults.Json(Places(store)
                .Where(z => words.Length > 0 && words.All(w => Label(z).Contains(w, StringComparison.OrdinalIgnoreCase)))
                .OrderBy(Label)
                .Take(10)
                .Select(ToModel)
                .ToList());
        });

        // The place nearest to a point {Lat, Lng}.
        address.MapPost("AddressesFromLatLong", async (HttpRequest request, DataStore store) =>
        {
            var (point, error) = await ApiResults.ReadBody<JsonObject>(request);
            if (error != null)
            {
                return error;
            }

            var lat = point["lat"]?.GetValue<double>() ?? point["Lat"]?.GetValue<double>() ?? 0;
            var lng = point["lng"]?.GetValue<double>() ?? point["Lng"]?.GetValue<double>() ?? 0;
            return ApiResults.Json(Places(store)
                .OrderBy(z => Geo.Miles(lat, lng, (double)z.Latitude, (double)z.Longitude))
                .Take(1)
                .Select(ToModel)
                .ToList());
        });
    }

    private static IEnumerable<Zipcode> Places(DataStore store) =>
        store.All<Zipcode>("Zipcodes").Where(z => z.Latitude != null && z.Longitude != null);

    private static string Label(Zipcode z) => $"{z.City}, {z.State} {z.Code}";

    private static AddressLocationModel ToModel(Zipcode z) => new()
    {
        Latitude = (double)z.Latitude,
        Longitude = (double)z.Longitude,
        FormattedAddress = Label(z),
    };
}

/// <summary>Distances on the earth's surface.</summary>
public static class Geo
{
    /// <summary>The great-circle distance in miles between two points given in degrees.</summary>
    public static double Miles(double lat1, double lng1, double lat2, double lng2)
    {
        const double radiusMiles = 3958.8;
        double Rad(double degrees) => degrees * Math.PI / 180;
        var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2)
                + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lng2 - lng1) / 2), 2);
        return 2 * radiusMiles * Math.Asin(Math.Sqrt(a));
    }
}
