/*
 * Calls the DogImages endpoints through one injected HttpClient, one request per method. Reads use
 * GetFromJsonAsync, which throws on a non-success status. Add, update and delete pass the response
 * to ToApiResponse. The reorder call instead returns the raw response for the caller to inspect.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Helpers;
using Jaldezo.Shared.Models.DogImages;
using Jaldezo.Shared.Models.Generic;
using System;
using System.Collections.Generic;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.DogImages
{
    public class DogImagesService
    {
        private HttpClient _http;

        public DogImagesService(HttpClient client)
        {
            _http = client;
        }

        public async Task<List<DogImageEditModel>> GetImagesForDogAsync(string dogId)
        {
            // Ids here go in the path, not a query string: dog "7" requests
            // api/DogImages/GetImagesForDog/7.
            var res = await _http.GetFromJsonAsync<List<DogImageEditModel>>("api/DogImages/GetImagesForDog/" + dogId);
            return res;
        }

        public async Task<DogImageEditModel> GetByIdAsync(string id)
        {
            var res = await _http.GetFromJsonAsync<DogImageEditModel>("api/DogImages/GetById/" + id);
            return res;
        }

        public async Task<ApiResponse<string>> AddAsync(DogImageEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/DogImages/Add", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> UpdateAsync(DogImageEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/DogImages/Update", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<HttpResponseMessage> UpdateImagesOrderAsync(List<DogImageEditModel> models)
        {
            // The message is returned without any status check, so the caller owns it and must
            // test IsSuccessStatusCode itself.
            var res = await _http.PostAsJsonAsync("api/DogImages/UpdateImagesOrder", models);
            return res;
        }

        public async Task<ApiResponse<string>> DeleteAsync(string id)
        {
            var res = await (await _http.DeleteAsync("api/DogImages/Delete/" + id)).ToApiResponse<string>();
            return res;
        }
    }
}
