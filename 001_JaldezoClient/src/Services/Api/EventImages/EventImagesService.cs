/*
 * Client for the event image endpoints: listing an event's images, reading one, adding, updating,
 * reordering and deleting. Reads return null when the body is JSON null and throw on error
 * statuses through GetFromJsonAsync. Writes go through ToApiResponse, except the reorder call,
 * which returns the raw reply.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Shared.Models.EventImages;
using Jaldezo.Shared.Models.Events;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.EventImages
{
    public class EventImagesService
    {
        private readonly HttpClient _httpClient;

        public EventImagesService(HttpClient client)
        {
            _httpClient = client;
        }

        public async Task<List<EventImageGridModel>?> GetImagesForEventAsync(string eventId)
        {
            return await _httpClient.GetFromJsonAsync<List<EventImageGridModel>>($"api/EventImages/GetImagesForEvent?eventId={eventId}");
        }

        public async Task<EventImageEditModel?> GetByIdAsync(string id)
        {
            return await _httpClient.GetFromJsonAsync<EventImageEditModel>($"api/EventImages/GetById?id={id}");
        }
        
        public async Task<ApiResponse<string>> AddAsync(EventImageEditModel model)
        {
            var response = await _httpClient.PostAsJsonAsync("api/EventImages/Add", model);

            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> UpdateAsync(EventImageEditModel model)
        {
            var response = await _httpClient.PostAsJsonAsync("api/EventImages/Update", model);

            return await response.ToApiResponse<string>();
        }

        /// <summary>
        /// The whole list is posted in one request as a JSON array, which keeps the order the
        /// caller placed the items in. The raw response is returned for the caller to check and
        /// dispose.
        /// </summary>
        public async Task<HttpResponseMessage> UpdateImagesOrderAsync(List<EventImageGridModel> models)
        {
            return await _httpClient.PostAsJsonAsync("api/EventImages/UpdateImagesOrder", models);
        }

        public async Task<ApiResponse<string>> DeleteAsync(string id)
        {
            var response = await _httpClient.DeleteAsync($"api/EventImages/Delete?id={id}");

            return await response.ToApiResponse<string>();
        }
    }
}
