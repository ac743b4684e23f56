/*
 * Wraps the server's season endpoints for the client. Each method sends one HTTP request through
 * the shared HttpClient, whose base address the relative api/Seasons paths depend on, and returns
 * the decoded body. GetGrid throws on any status other than 200, and the GetFromJsonAsync calls
 * throw on a non-success code. Add, Update and Delete hand the response to ToApiResponse whatever
 * its status.
 */
using System.Net.Http.Json;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Seasons;
using Exception = System.Exception;

namespace Jaldezo.Client.Services.Api.Seasons;

public class SeasonService
{
    private readonly HttpClient _client;

    public SeasonService(HttpClient client)
    {
        _client = client;
    }
    
    public async Task<TelerikDataEnvelope<SeasonGridModel>> GetGrid(SeasonGridFilterModel req)
    {
        var response = await _client.PostAsJsonAsync("api/Seasons/GetGrid", req);
        // Only 200 counts as success here, so any other status reaches the throw below, including
        // other 2xx codes such as 201 or 204.
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<SeasonGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    public async Task<SeasonEditModel> GetById(string id)
    {
        return await _client.GetFromJsonAsync<SeasonEditModel>($"api/Seasons/GetById?id={id}");
    }

    public async Task<ApiResponse<string>> Add(SeasonEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/Seasons/Add", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Update(SeasonEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/Seasons/Update", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Delete(string id)
    {
        var response = await _client.DeleteAsync($"api/Seasons/Delete?id={id}");
        return await response.ToApiResponse<string>();
    }

    /// <summary>
    /// This is sent as a GET carrying the id in the query string, and the season the server sends
    /// back is returned decoded.
    /// </summary>
    public async Task<SeasonEditModel> SetNewCurrentSeason(string seasonId)
    {
        return await _client.GetFromJsonAsync<SeasonEditModel>($"api/Seasons/SetNewCurrentSeason?seasonId={seasonId}");
    }
    
    public async Task<List<DropdownItem>> GetDropdownAsync()
    {
        return await _client.GetFromJsonAsync<List<DropdownItem>>($"api/Seasons/GetDropdown");
    }

    public async Task<SeasonEditModel> GetCurrentSeason()
    {
        return await _client.GetFromJsonAsync<SeasonEditModel>($"api/Seasons/GetCurrentSeason");
    }
}
