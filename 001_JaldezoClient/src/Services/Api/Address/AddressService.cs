/*
 * Calls the server's address endpoints. One is a text search sent as an escaped query value, and
 * the other is a reverse lookup that posts a map coordinate. Both return lists of
 * AddressLocationModel.
 */
using GoogleMapsComponents.Maps;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Address;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.Address;

public class AddressService
{
    private HttpClient _client;

    public AddressService(HttpClient client, ILogger<AddressService> logger)
    {
        _client = client;
    }

    public async Task<List<AddressLocationModel>> SearchAddress(string address)
    {
        return await _client.GetFromJsonAsync<List<AddressLocationModel>>("api/Address/SearchAddress?address=" + Uri.EscapeDataString(address ?? string.Empty));
    }

    public async Task<List<AddressLocationModel>> AddressesFromLatLong(LatLngLiteral model)
    {
        var response = await _client.PostAsJsonAsync("api/Address/AddressesFromLatLong", model);

        // Only the Data part of the ApiResponse is returned, and the rest of that object is
        // dropped here.
        return (await response.ToApiResponse<List<AddressLocationModel>>()).Data;
    }
}
