/*
 * Wraps the EventSplashes API endpoints for the client. Each method makes one HTTP call on the
 * injected HttpClient and turns the reply into a model. The grid and filter reads check for status
 * 200 themselves and throw otherwise. The single-item and list reads rely on GetFromJsonAsync,
 * which throws HttpRequestException on a non-success status. The write and count calls pass the
 * raw response to ToApiResponse instead of throwing here. The class keeps no state besides the
 * client, so calls can be made in any order.
 */
using Jaldezo.Shared.Models.EventSplashes;
using System.Net.Http.Json;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Client.Extensions;

namespace Jaldezo.Client.Services.Api.EventSplashes;

public class EventSplashService
{
    /// <summary>
    /// Relative paths such as "api/EventSplashes/GetGrid" resolve against this client's
    /// BaseAddress, so that must be set wherever the client is configured.
    /// </summary>
    private readonly HttpClient _httpClient;

    public EventSplashService(HttpClient client)
    {
        _httpClient = client;
    }

    public async Task<List<EventSplashGridModel>> GetGrid(EventSplashGridFilterModel req)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventSplashes/GetGrid", req);

        // Only an exact 200 counts as success; a 204 or any other 2xx status also falls through to
        // the exception below.
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<List<EventSplashGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    public async Task<EventSplashEditModel> GetById(string id)
    {
        return await _httpClient.GetFromJsonAsync<EventSplashEditModel>("api/EventSplashes/GetById?id=" + id);
    }
    
    public async Task<List<EventSplashEditModel>> GetByEventId(string id)
    {
        return await _httpClient.GetFromJsonAsync<List<EventSplashEditModel>>("api/EventSplashes/GetByEventId?id=" + id);
    }

    public async Task<ApiResponse<string>> Add(EventSplashEditModel model)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventSplashes/Add", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Update(EventSplashEditModel model)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventSplashes/Update", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Delete(string id)
    {
        var response = await _httpClient.DeleteAsync("api/EventSplashes/Delete?id=" + id);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<int>> GetEventSplashCountByType(EventSplashCountModel model)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventSplashes/GetEventSplashCountByType", model);
        return await response.ToApiResponse<int>();
    }

    public async Task<ApiResponse<string>> SaveEventSplashFilter(EventSplashGridFilterModel filterModel)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventSplashes/SaveEventSplashFilter", filterModel);
        return await response.ToApiResponse<string>();
    }

    public async Task<EventSplashGridFilterModel?> GetEventSplashFilter()
    {
        var response = await _httpClient.GetAsync("api/EventSplashes/GetEventSplashFilter");

        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            var res = await response.Content.ReadAsStringAsync();
            // An empty 200 body means there is no filter to return; returning null here avoids
            // ReadFromJsonAsync throwing a JsonException on empty input.
            if (res.Length == 0)
            {
                return null;
            }
            
            return await response.Content.ReadFromJsonAsync<EventSplashGridFilterModel>();
        }

        // Unlike GetGrid, the exception message here is the response body text rather than the
        // status name.
        throw new Exception(await response.Content.ReadAsStringAsync());
    }

    public async Task<List<DropdownItem<string>>> GetSplashesForEventAsync(string id)
    {
        return await _httpClient.GetFromJsonAsync<List<DropdownItem<string>>>("api/EventSplashes/GetSplashesForEvent?id=" + id);
    }
}
