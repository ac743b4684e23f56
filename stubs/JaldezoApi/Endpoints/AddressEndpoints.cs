// Stand-in for the Jaldezo backend, which is not in this code base: api/Address, answered from a small gazetteer.
using System.Text.RegularExpressions;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Models.Address;
using JaldezoApi.Api;
using JaldezoApi.Store;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Address: geocoding without an outside service. The store's "Zipcodes" collection (the shared
/// Zipcode entity: Code, City, State, Latitude, Longitude) is the gazetteer.
/// <list type="bullet">
/// <item>GET SearchAddress?address= — the places the text names, best first: a postal code in the text,
/// then city and state both in the text, then "City, ST Code" containing the text (at most 10).</item>
/// <item>POST AddressesFromLatLong {Lat, Lng} — the places nearest to the point (at most 5).</item>
/// </list>
/// </summary>
public static partial class AddressEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var address = api.MapGroup("Address");

        address.MapGet("SearchAddress", (DataStore store, string address = null) =>
            ApiResults.Json(Search(store.All<Zipcode>("Zipcodes"), address))).AllowAnonymous();

        address.MapPost("AddressesFromLatLong", async (HttpRequest request, DataStore store) =>
        {
            var (point, error) = await ApiResults.ReadBody<LatLng>(request);
            if (error != null)
            {
                return error;
            }
            return ApiResults.Json(store.All<Zipcode>("Zipcodes")
                .Where(z => z.Latitude != null && z.Longitude != null)
                .OrderBy(z => EventsEditorEndpoints.Miles(point.Lat, point.Lng, (double)z.Latitude, (double)z.Longitude))
                .Take(5).Select(ToModel).ToList());
        }).AllowAnonymous();
    }

    /// <summary>The body of AddressesFromLatLong (GoogleMapsComponents' LatLngLiteral).</summary>
    public record LatLng(double Lat, double Lng);

    public static List<AddressLocationModel> Search(List<Zipcode> places, string text)
    {
        text = Spaces().Replace(text ?? "", " ").Trim().Trim(',').Trim();
        if (text.Length == 0)
        {
            return new List<AddressLocationModel>();
        }

        var words = Words().Matches(text.ToUpperInvariant()).Select(m => m.Value).ToHashSet();
        var compact = text.Replace(" ", "");
        int Rank(Zipcode z)
        {
            if (compact.Contains(z.Code.Replace(" ", ""), StringComparison.OrdinalIgnoreCase))
            {
                return 3;
            }
            if (text.Contains(z.City, StringComparison.OrdinalIgnoreCase) && words.Contains(z.State.ToUpperInvariant()))
            {
                return 2;
            }
            return Formatted(z).Contains(text, StringComparison.OrdinalIgnoreCase) ? 1 : 0;
        }

        return places.Where(z => z.Latitude != null && z.Longitude != null)
            .Select(z => (Place: z, Rank: Rank(z)))
            .Where(p => p.Rank > 0)
            .OrderByDescending(p => p.Rank).ThenBy(p => Formatted(p.Place))
            .Take(10).Select(p => ToModel(p.Place)).ToList();
    }

    private static string Formatted(Zipcode z) => $"{z.City}, {z.State} {z.Code}";

    private static AddressLocationModel ToModel(Zipcode z) => new()
    {
        Latitude = (double)z.Latitude,
        Longitude = (double)z.Longitude,
        FormattedAddress = Formatted(z),
    };

    [GeneratedRegex(@"\s+")]
    private static partial Regex Spaces();

    [GeneratedRegex(@"[A-Z0-9]+")]
    private static partial Regex Words();
}
