/*
 * Sends one request per method to the DogOwners endpoints over the injected HttpClient and maps
 * the replies to owner models. Grid reads throw unless the status is exactly 200. GetById throws
 * on any non-success status through GetFromJsonAsync. The write calls return what ToApiResponse
 * makes of the response.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.DogOwners;
using Jaldezo.Shared.Models.Generic;
using System;
using System.Net;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.DogOwners
{
    public class DogOwnerService
    {
        private HttpClient _http;

        public DogOwnerService(HttpClient client)
        {
            _http = client;
        }

        public async Task<TelerikDataEnvelope<DogOwnerGridModel>> GetGrid(DogOwnerGridFilterModel req)
        {
            var res = await _http.PostAsJsonAsync("api/DogOwners/GetGrid", req);

            if (res.StatusCode == HttpStatusCode.OK)
            {
                return await res.Content.ReadFromJsonAsync<TelerikDataEnvelope<DogOwnerGridModel>>();
            }

            throw new Exception($"The service returned with status {res.StatusCode}");
        }

        public async Task<DogOwnerEditModel> GetById(string id)
        {
            // The id goes into the query string as given: "12" requests
            // api/DogOwners/GetById?id=12.
            var res = await _http.GetFromJsonAsync<DogOwnerEditModel>("api/DogOwners/GetById?id=" + id);
            return res;
        }

        public async Task<ApiResponse<string>> Add(DogOwnerEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/DogOwners/Add", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> Update(DogOwnerEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/DogOwners/Update", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> Delete(string id)
        {
            // Delete uses an HTTP DELETE with the id in the query string and sends no JSON body.
            var res = await (await _http.DeleteAsync("api/DogOwners/Delete?id=" + id)).ToApiResponse<string>();
            return res;
        }
    }
}
