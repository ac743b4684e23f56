/*
 * Wraps the server's DogTitles endpoints for the client. Each method builds a relative URL, sends
 * either a JSON body or an id in the query string through one shared HttpClient, and maps the
 * reply. Grid and progress reads throw unless the status is exactly 200, and single reads rely on
 * GetFromJsonAsync throwing on non-success. Writes pass the raw reply to ToApiResponse, so how
 * failure is reported is decided there rather than here.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.DogTitles;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.Generic;
using System.Net;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.DogTitles
{
    public class DogTitleService
    {
        private readonly HttpClient _httpClient;

        /// <summary>
        /// The relative URLs below only resolve if the injected client has a BaseAddress; without
        /// one every call throws InvalidOperationException.
        /// </summary>
        public DogTitleService(HttpClient client)
        {
            _httpClient = client;
        }

        public async Task<TelerikDataEnvelope<DogTitleGridModel>> GetGrid(DogTitlesFilterModel req)
        {
            var response = await _httpClient.PostAsJsonAsync("api/DogTitles/GetGrid", req);
            // Only 200 OK passes this check, so a 201 or 204 also lands in the throw branch even
            // though both are success codes.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<DogTitleGridModel>>();
            }
            else
            {
                throw new Exception(
                    $"The service returned with status {response.StatusCode}");
            }
        }

        public async Task<DogEditModel> GetById(string id)
        {
            // A non-success status makes GetFromJsonAsync throw HttpRequestException, unlike the
            // writes below, which return a wrapped response instead of throwing.
            return await _httpClient.GetFromJsonAsync<DogEditModel>($"api/DogTitles/GetById?id={id}");
        }
        
        public async Task<ApiResponse<string>> Add(DogEditModel model)
        {
            var response = await _httpClient.PostAsJsonAsync("api/DogTitles/Add", model);

            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> Update(DogEditModel model)
        {
            var response = await _httpClient.PostAsJsonAsync("api/DogTitles/Update", model);

            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> Delete(string id)
        {
            var response = await _httpClient.DeleteAsync($"api/DogTitles/Delete?id={id}");

            return await response.ToApiResponse<string>();
        }

        /// <summary>
        /// Uses the same 200-only rule as GetGrid, but the body is deserialized as a flat list
        /// rather than a paged envelope.
        /// </summary>
        public async Task<List<DogTitleTableItemModel>> GetTitlesWithProgressAsync(DogDivisionFilterModel req)
        {
            var response = await _httpClient.PostAsJsonAsync("api/DogTitles/GetTitlesWithProgress", req);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<List<DogTitleTableItemModel>>();
            }
            else
            {
                throw new Exception(
                    $"The service returned with status {response.StatusCode}");
            }
        }
    }
}
