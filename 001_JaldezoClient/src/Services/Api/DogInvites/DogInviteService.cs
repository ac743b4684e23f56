/*
 * Talks to the DogInvites endpoints: a filtered grid read, a dropdown list, single-invite CRUD,
 * and bulk saves of top-25 and top-10 invites. Every method makes one call on the shared
 * HttpClient. The grid read throws on anything but 200, and the GetFromJsonAsync reads throw on
 * non-success statuses. The remaining calls return whatever ToApiResponse builds from the
 * response. HasExistingTop10InvitesAsync and SaveTop10InvitesAsync take the same
 * NationalInviteSplashesFilter, so one filter object can drive both the check and the save.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.DogInvites;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.NationalInvites;
using System;
using System.Net;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.DogInvites
{
    public class DogInviteService
    {
        private HttpClient _http;

        public DogInviteService(HttpClient client)
        {
            _http = client;
        }

        public async Task<TelerikDataEnvelope<DogInvitesGridModel>> GetGrid(DogInvitesFilterModel req)
        {
            var res = await _http.PostAsJsonAsync("api/DogInvites/GetGrid", req);

            // A 204 or any other non-200 success is treated as a failure too.
            if (res.StatusCode == HttpStatusCode.OK)
            {
                return await res.Content.ReadFromJsonAsync<TelerikDataEnvelope<DogInvitesGridModel>>();
            }

            throw new Exception($"The service returned with status {res.StatusCode}");
        }

        public async Task<List<DropdownItem>> GetInviteDropdownAsync()
        {
            var res = await _http.GetFromJsonAsync<List<DropdownItem>>("api/DogInvites/GetInvitesDropdown");
            return res;
        }

        public async Task<DogInviteEditModel> GetById(string id)
        {
            var res = await _http.GetFromJsonAsync<DogInviteEditModel>("api/DogInvites/GetById?id=" + id);
            return res;
        }

        public async Task<ApiResponse<string>> Add(DogInviteEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/DogInvites/Add", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> Update(DogInviteEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/DogInvites/Update", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> Delete(string id)
        {
            var res = await (await _http.DeleteAsync("api/DogInvites/Delete?id=" + id)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> SaveTop25InvitesAsync(SaveTop25DogInvites model)
        {
            // Top-25 saves take their own SaveTop25DogInvites model, unlike the two top-10 calls
            // below.
            var res = await (await _http.PostAsJsonAsync("api/DogInvites/SaveTop25DogInvites", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> SaveTop10InvitesAsync(NationalInviteSplashesFilter model)
        {
            var res = await (await _http.PostAsJsonAsync("api/DogInvites/SaveTop10DogInvites", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<bool>> HasExistingTop10InvitesAsync(NationalInviteSplashesFilter model)
        {
            // This is a POST rather than a GET so the filter can travel in the body, and the bool
            // answer comes back wrapped by ToApiResponse.
            var res = await (await _http.PostAsJsonAsync("api/DogInvites/HasExistingTop10Invites", model)).ToApiResponse<bool>();
            return res;
        }
    }
}
