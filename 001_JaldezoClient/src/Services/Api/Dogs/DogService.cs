/*
 * Covers the Dogs endpoints: grid reads, single-dog CRUD, saving and loading a grid filter,
 * registration, the current user's dog cards, and merging dogs. Every method is one request on the
 * injected HttpClient. Error handling differs from method to method. GetGrid throws unless the
 * status is 200, MergeDogsAsync throws on any non-success status, and the GetFromJsonAsync reads
 * throw on non-success statuses. The remaining writes return what ToApiResponse builds.
 * SaveFilterAsync and GetFilterAsync carry no id of their own.
 */
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.Generic;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net;
using System;
using Jaldezo.Client.Extensions;

namespace Jaldezo.Client.Services.Api.Dogs
{
    public class DogService
    {
        private HttpClient _http;

        public DogService(HttpClient client)
        {
            _http = client;
        }

        public async Task<TelerikDataEnvelope<DogGridModel>> GetGrid(DogGridFilterModel req)
        {
            var res = await _http.PostAsJsonAsync("api/Dogs/GetGrid", req);

            // Only status 200 returns data, so a 204 or any other code throws.
            if (res.StatusCode == HttpStatusCode.OK)
            {
                return await res.Content.ReadFromJsonAsync<TelerikDataEnvelope<DogGridModel>>();
            }

            throw new Exception($"The service returned with status {res.StatusCode}");
        }

        public async Task<DogEditModel> GetById(string id)
        {
            var res = await _http.GetFromJsonAsync<DogEditModel>("api/Dogs/GetById?id=" + id);
            return res;
        }

        public async Task<ApiResponse<string>> Add(DogEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/Dogs/Add", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> SaveFilterAsync(DogGridFilterModel model)
        {
            // The filter goes up as the JSON body, and nothing in the request names whose filter
            // it is.
            var res = await (await _http.PostAsJsonAsync("api/Dogs/SaveFilter", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<DogGridFilterModel> GetFilterAsync()
        {
            var res = await _http.GetFromJsonAsync<DogGridFilterModel>("api/Dogs/GetFilter");
            return res;
        }

        public async Task<ApiResponse<string>> Update(DogEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/Dogs/Update", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> Delete(string id)
        {
            var res = await (await _http.DeleteAsync("api/Dogs/Delete?id=" + id)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> Register(DogRegistrationModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/Dogs/Register", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<List<DogCardViewModel>> GetUserDogs()
        {
            // No user id is passed in the path or the query string.
            var res = await _http.GetFromJsonAsync<List<DogCardViewModel>>("api/Dogs/GetUserDogs");
            return res;
        }

        /// <summary>
        /// The response is not returned; any non-success status throws with the status in the
        /// message.
        /// </summary>
        public async Task MergeDogsAsync(MergeDogsModel model)
        {
            var res = await _http.PostAsJsonAsync("api/Dogs/MergeDogs", model);

            // Unlike GetGrid, any 2xx status counts as success here, 204 included.
            if (!res.IsSuccessStatusCode)
            {
                throw new Exception($"The service returned with status {res.StatusCode}");
            }
        }
    }
}
