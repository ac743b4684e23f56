/*
 * Client wrapper for the Facilities API. It covers an admin grid, a public grid, create, read,
 * update and delete by id, a dropdown list, and lookups of facility ids for a secretary and of the
 * caller's own facilities. Each method makes one request on the injected HttpClient. Grid reads
 * throw on any status other than 200, and GetFromJsonAsync reads throw HttpRequestException on a
 * non-success status. Add, Update and Delete return an ApiResponse<string> from ToApiResponse.
 */
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Shared.Models.Events;
using System.Net.Http.Json;
using Jaldezo.Shared.Models.Dogs;
using GoogleMapsComponents.Maps;
using Jaldezo.Shared.Models.Generic;
using Telerik.Blazor.Components.Grid;
using Jaldezo.Client.Extensions;

namespace Jaldezo.Client.Services.Api.Facilities;

public class FacilityService
{
    private readonly HttpClient _httpClient;

    public FacilityService(HttpClient client)
    {
        _httpClient = client;
    }

    public async Task<TelerikDataEnvelope<FacilityGridModel>> GetGrid(FacilityGridFilterModel req)
    {
        var response = await _httpClient.PostAsJsonAsync("api/Facilities/GetGrid", req);

        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<FacilityGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    /// <summary>
    /// Takes an EventGridFilterModel rather than a facility filter, so the public facility grid is
    /// filtered with the same model type as the event grid.
    /// </summary>
    public async Task<TelerikDataEnvelope<FacilityPublicGridModel>> GetPublicGrid(EventGridFilterModel req)
    {
        var response = await _httpClient.PostAsJsonAsync("api/Facilities/GetPublicGrid", req);

        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<FacilityPublicGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    public async Task<FacilityEditModel> GetById(string id)
    {
        return await _httpClient.GetFromJsonAsync<FacilityEditModel>("api/Facilities/GetById?id=" + id);
    }

    public async Task<ApiResponse<string>> Add(FacilityEditModel model)
    {
        var response = await _httpClient.PostAsJsonAsync("api/Facilities/Add", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Update(FacilityEditModel model)
    {
        var response = await _httpClient.PostAsJsonAsync("api/Facilities/Update", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Delete(string id)
    {
        var response = await _httpClient.DeleteAsync("api/Facilities/Delete?id=" + id);
        return await response.ToApiResponse<string>();
    }

    public async Task<List<DropdownItem>> GetDropdown()
    {
        return await _httpClient.GetFromJsonAsync<List<DropdownItem>>("api/Facilities/GetDropdown");
    }

    /// <summary>
    /// With the default null, concatenation yields
    /// api/Facilities/GetFacilityIdsForSecretary?secretaryId= with an empty value; how that is
    /// treated is decided by the server.
    /// </summary>
    public async Task<List<string>> GetFacilityIdsForSecretary(string secretaryId = null)
    {
        return await _httpClient.GetFromJsonAsync<List<string>>("api/Facilities/GetFacilityIdsForSecretary?secretaryId=" + secretaryId);
    }
    /// <summary>
    /// No id is sent, so the server must determine which user's facilities to return from the
    /// request itself.
    /// </summary>
    public async Task<List<FacilityPublicGridModel>> GetMyFacilities()
    {
        return await _httpClient.GetFromJsonAsync<List<FacilityPublicGridModel>>("api/Facilities/GetMyFacilities");
    }
}
