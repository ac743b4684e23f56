/*
 * Wraps the server's DogHeights endpoints for the client, with each method sending one request
 * through the injected HttpClient and turning the reply into a model. The grid and list reads
 * check for status 200 themselves and throw otherwise. GetById relies on GetFromJsonAsync, and the
 * write calls hand the response to ToApiResponse. The methods share only the client, so they can
 * be called in any order.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Generic;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.DogHeights
{
    public class DogHeightService
    {
        /// <summary>
        /// Every path below is relative, so the injected client must have a BaseAddress set.
        /// </summary>
        private HttpClient _http;

        public DogHeightService(HttpClient client)
        {
            _http = client;
        }

        public async Task<TelerikDataEnvelope<DogHeightGridModel>> GetGrid(DogHeightGridFilterModel req)
        {
            var res = await _http.PostAsJsonAsync("api/DogHeights/GetGrid", req);

            // Only an exact 200 counts here, so a 204 or any other 2xx status falls through to the
            // throw below.
            if (res.StatusCode == HttpStatusCode.OK)
            {
                return await res.Content.ReadFromJsonAsync<TelerikDataEnvelope<DogHeightGridModel>>();
            }

            throw new Exception($"The service returned with status {res.StatusCode}");
        }

        public async Task<List<DogHeightGridModel>> GetDogHeights(string dogId)
        {
            // The dog id becomes the last path segment: "7" requests
            // api/DogHeights/GetDogHeights/7.
            var res = await _http.GetAsync("api/DogHeights/GetDogHeights/" + dogId);

            if (res.StatusCode == HttpStatusCode.OK)
            {
                return await res.Content.ReadFromJsonAsync<List<DogHeightGridModel>>();
            }

            throw new Exception($"The service returned with status {res.StatusCode}");
        }

        public async Task<DogHeightEditModel> GetById(string id)
        {
            var res = await _http.GetFromJsonAsync<DogHeightEditModel>("api/DogHeights/GetById?id=" + id);
            return res;
        }

        public async Task<ApiResponse<string>> Add(DogHeightEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/DogHeights/Add", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> Update(DogHeightEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/DogHeights/Update", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> Delete(string id)
        {
            var res = await (await _http.DeleteAsync("api/DogHeights/Delete?id=" + id)).ToApiResponse<string>();
            return res;
        }
    }
}
