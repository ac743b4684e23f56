/*
 * Client for the server's breed endpoints, with one method per call over an injected HttpClient.
 * GetGrid posts a filter model and reads a TelerikDataEnvelope of grid rows, throwing on any
 * status other than 200. Add, Update and Delete pass the response through ToApiResponse with a
 * string payload. GetById and GetDropdownAsync deserialize the body directly.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Breeds;
using Jaldezo.Shared.Models.Generic;
using System.Net;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.Breeds
{
    public class BreedService
    {
        private HttpClient _client;

        public BreedService(HttpClient client)
        {
            _client = client;
        }

        public async Task<TelerikDataEnvelope<BreedGridModel>> GetGrid(BreedGridFilterModel req)
        {
            var response = await _client.PostAsJsonAsync("api/Breeds/GetGrid", req);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<BreedGridModel>>();
            }

            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        public async Task<BreedEditModel> GetById(string id)
        {
            // GetFromJsonAsync throws HttpRequestException on a non-success status rather than
            // returning null.
            return await _client.GetFromJsonAsync<BreedEditModel>("api/Breeds/GetById?id=" + id);
        }

        public async Task<ApiResponse<string>> Add(BreedEditModel model)
        {
            var response = await _client.PostAsJsonAsync("api/Breeds/Add", model);

            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> Update(BreedEditModel model)
        {
            var response = await _client.PostAsJsonAsync("api/Breeds/Update", model);

            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> Delete(string id)
        {
            // Delete uses the HTTP DELETE verb and carries the id in the query string, not in a
            // body.
            var response = await _client.DeleteAsync("api/Breeds/Delete?id=" + id);

            return await response.ToApiResponse<string>();
        }

        public async Task<List<DropdownItem>> GetDropdownAsync()
        {
            return await _client.GetFromJsonAsync<List<DropdownItem>>("api/Breeds/GetDropdown");
        }
    }
}
