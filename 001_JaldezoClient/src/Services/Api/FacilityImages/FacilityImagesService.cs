/*
 * Wraps the FacilityImages API endpoints behind one shared HttpClient. Reads deserialize the JSON
 * body straight into the shared models, while add, update and delete convert the reply with
 * ToApiResponse. UpdateImagesOrderAsync is the exception and hands back the raw response.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.FacilityImages;

namespace Jaldezo.Client.Services.Api.FacilityImages
{
    public class FacilityImagesService
    {
        private readonly HttpClient _client;

        public FacilityImagesService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// GetFromJsonAsync throws HttpRequestException on a non-success status, so callers get an
        /// exception rather than an empty list. The facilityId is inserted into the query string as
        /// given, with no URL encoding.
        /// </summary>
        public async Task<List<FacilityImageGridModel>> GetImagesForFacilityAsync(string facilityId)
        {
            return await _client.GetFromJsonAsync<List<FacilityImageGridModel>>($"api/FacilityImages/GetImagesForFacility?facilityId={facilityId}");
        }

        public async Task<FacilityImageEditModel> GetByIdAsync(string id)
        {
            return await _client.GetFromJsonAsync<FacilityImageEditModel>($"api/FacilityImages/GetById?id={id}");
        }

        public async Task<ApiResponse<string>> AddAsync(FacilityImageEditModel model)
        {
            var result = await _client.PostAsJsonAsync("api/FacilityImages/Add", model);
            return await result.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> UpdateAsync(FacilityImageEditModel model)
        {
            var result = await _client.PostAsJsonAsync("api/FacilityImages/Update", model);
            return await result.ToApiResponse<string>();
        }

        /// <summary>
        /// The raw HttpResponseMessage is returned, so the caller must check the status itself. The
        /// whole list goes in a single POST.
        /// </summary>
        public async Task<HttpResponseMessage> UpdateImagesOrderAsync(List<FacilityImageGridModel> models)
        {
            var result = await _client.PostAsJsonAsync("api/FacilityImages/UpdateImagesOrder", models);
            return result;
        }

        /// <summary>
        /// Uses HTTP DELETE with the id in the query string rather than in the body.
        /// </summary>
        public async Task<ApiResponse<string>> DeleteAsync(string id)
        {
            var result = await _client.DeleteAsync($"api/FacilityImages/Delete?id={id}");
            return await result.ToApiResponse<string>();
        }
    }
}
