/*
 * Client calls for title records on the api/Titles routes, in the same shape as the season
 * service. GetGrid throws on anything but 200 and GetById throws on a non-success code. Add,
 * Update and Delete return ToApiResponse results.
 */
using System.Net.Http.Json;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Titles;
using Exception = System.Exception;

namespace Jaldezo.Client.Services.Api.Titles;

public class TitleService
{
    private readonly HttpClient _client;

    public TitleService(HttpClient client)
    {
        _client = client;
    }
    
    /// <summary>
    /// The thrown exception carries only the status code, not the response body.
    /// </summary>
    public async Task<TelerikDataEnvelope<TitleGridModel>> GetGrid(TitleGridFilterModel req)
    {
        var response = await _client.PostAsJsonAsync("api/Titles/GetGrid", req);
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<TitleGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    public async Task<TitleEditModel> GetById(string id)
    {
        return await _client.GetFromJsonAsync<TitleEditModel>($"api/Titles/GetById?id={id}");
    }

    public async Task<ApiResponse<string>> Add(TitleEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/Titles/Add", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Update(TitleEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/Titles/Update", model);
        return await response.ToApiResponse<string>();
    }

    /// <summary>
    /// The id travels in the query string of a DELETE request, so no body is sent.
    /// </summary>
    public async Task<ApiResponse<string>> Delete(string id)
    {
        var response = await _client.DeleteAsync($"api/Titles/Delete?id={id}");
        return await response.ToApiResponse<string>();
    }
}
