/*
 * Client for the vet note endpoints. It offers a grid query by POST and a single fetch by id. It
 * also offers add, update and delete calls, whose responses go through the ToApiResponse extension
 * as ApiResponse<string>.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.VetNotes;
using System.Net;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.VetNotes
{
    public class VetNoteService
    {
        private HttpClient _client;

        public VetNoteService(HttpClient client)
        {
            _client = client;
        }

        public async Task<TelerikDataEnvelope<VetNoteGridModel>> GetGrid(VetNoteGridFilterModel req)
        {
            var response = await _client.PostAsJsonAsync("api/VetNotes/GetGrid", req);

            // Only status 200 counts as success; any other status, even another 2xx such as 204,
            // throws with the status name in the message, e.g. "The service returned with status
            // NotFound".
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var list = await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<VetNoteGridModel>>();
                return list;
            }
            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        public async Task<VetNoteEditModel> GetById(string id)
        {
            // A non-success status throws here, because GetFromJsonAsync checks it before reading
            // the body.
            return await _client.GetFromJsonAsync<VetNoteEditModel>($"api/VetNotes/GetById?id={id}");
        }

        public async Task<ApiResponse<string>> Add(VetNoteEditModel model)
        {
            var result = await _client.PostAsJsonAsync("api/VetNotes/Add", model);
            return await result.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> Update(VetNoteEditModel model)
        {
            var result = await _client.PostAsJsonAsync("api/VetNotes/Update", model);
            return await result.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> Delete(string id)
        {
            // Uses HTTP DELETE with the id in the query string and wraps the result the same way
            // as Add and Update.
            var result = await _client.DeleteAsync($"api/VetNotes/Delete?id={id}");
            return await result.ToApiResponse<string>();
        }
    }
}
