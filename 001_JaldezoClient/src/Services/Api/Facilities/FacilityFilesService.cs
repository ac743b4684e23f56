/*
 * Client wrapper for the FacilityFiles API, covering grid paging, fetching a single file, add,
 * update, delete, and a request to email files as a zip. All calls share the injected HttpClient.
 * The grid read throws on any status other than 200, and GetById throws through GetFromJsonAsync
 * on failure. The write calls return an ApiResponse<string> built by ToApiResponse.
 */
using Jaldezo.Shared.Models.Facilities;
using System.Net.Http.Json;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Photos;

namespace Jaldezo.Client.Services.Api.Facilities;

public class FacilityFilesService
{
    private readonly HttpClient _httpClient;

    public FacilityFilesService(HttpClient client)
    {
        _httpClient = client;
    }

    /// <summary>
    /// Any status other than exactly 200, including other 2xx codes, raises an Exception naming the
    /// status.
    /// </summary>
    public async Task<TelerikDataEnvelope<FacilityFileGridModel>> GetGrid(FacilityFileGridFilterModel req)
    {
        var response = await _httpClient.PostAsJsonAsync("api/FacilityFiles/GetGrid", req);

        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<FacilityFileGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    public async Task<FacilityFileEditModel> GetById(string id)
    {
        return await _httpClient.GetFromJsonAsync<FacilityFileEditModel>("api/FacilityFiles/GetById?id=" + id);
    }

    public async Task<ApiResponse<string>> Add(FacilityFileEditModel model)
    {
        var response = await _httpClient.PostAsJsonAsync("api/FacilityFiles/Add", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Update(FacilityFileEditModel model)
    {
        var response = await _httpClient.PostAsJsonAsync("api/FacilityFiles/Update", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Delete(string id)
    {
        var response = await _httpClient.DeleteAsync("api/FacilityFiles/Delete?id=" + id);
        return await response.ToApiResponse<string>();
    }
    /// <summary>
    /// Posts a PhotoZipModel and reads the reply only into an ApiResponse&lt;string&gt; through
    /// ToApiResponse.
    /// </summary>
    public async Task<ApiResponse<string>> EmailZip(PhotoZipModel model)
    {
        var response = await _httpClient.PostAsJsonAsync("api/FacilityFiles/EmailZip", model);
        return await response.ToApiResponse<string>();
    }
}
