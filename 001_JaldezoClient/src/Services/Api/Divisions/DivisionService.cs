/*
 * Client for the division endpoints over an injected HttpClient. Besides the paged grid, GetList
 * fetches a list of grid rows with no filter model. Two dropdown methods read item lists from
 * separate endpoints, one of them for titles. Add, Update and Delete return the response as
 * converted by ToApiResponse, with a string payload.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.Generic;
using System.Net;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.Divisions
{
    public class DivisionService
    {
        private HttpClient _client;

        public DivisionService(HttpClient client)
        {
            _client = client;
        }

        public async Task<TelerikDataEnvelope<DivisionGridModel>> GetGrid(DivisionGridFilterModel req)
        {
            var response = await _client.PostAsJsonAsync("api/Divisions/GetGrid", req);

            // Status 200 is the only accepted result. The exception message names the status, for
            // example "The service returned with status NotFound".
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<DivisionGridModel>>();
            }

            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        public async Task<List<DivisionGridModel>> GetList()
        {
            return await _client.GetFromJsonAsync<List<DivisionGridModel>>("api/Divisions/GetList");
        }

        public async Task<DivisionEditModel> GetById(string id)
        {
            return await _client.GetFromJsonAsync<DivisionEditModel>("api/Divisions/GetById?id=" + id);
        }

        /// <summary>
        /// Add and Update post the whole edit model as JSON, and the server's reply comes back
        /// through ToApiResponse.
        /// </summary>
        public async Task<ApiResponse<string>> Add(DivisionEditModel model)
        {
            var response = await _client.PostAsJsonAsync("api/Divisions/Add", model);

            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> Update(DivisionEditModel model)
        {
            var response = await _client.PostAsJsonAsync("api/Divisions/Update", model);

            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> Delete(string id)
        {
            var response = await _client.DeleteAsync("api/Divisions/Delete?id=" + id);

            return await response.ToApiResponse<string>();
        }

        public async Task<List<DropdownItem>> GetDropdownAsync()
        {
            return await _client.GetFromJsonAsync<List<DropdownItem>>("api/Divisions/GetDropdown");
        }

        /// <summary>
        /// Returns the same DropdownItem shape as GetDropdownAsync but reads it from the
        /// GetDropdownForTitle endpoint, so its items may differ.
        /// </summary>
        public async Task<List<DropdownItem>> GetDropdownForTitleAsync()
        {
            return await _client.GetFromJsonAsync<List<DropdownItem>>("api/Divisions/GetDropdownForTitle");
        }
    }
}
