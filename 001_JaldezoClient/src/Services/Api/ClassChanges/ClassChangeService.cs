/*
 * Client for the class change endpoints, covering both recorded changes and pending ones that
 * await a decision. The two grid methods post the same filter model type to different endpoints
 * and differ only in row type. GetPendingCountAsync reads a bare integer. Approve and Deny are
 * sent as GET requests that carry only the id, and a pending change is fetched through its own
 * GetPendingById endpoint.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.ClassChanges;
using Jaldezo.Shared.Models.Generic;
using System.Net;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.ClassChanges
{
    public class ClassChangeService
    {
        private HttpClient _client;

        public ClassChangeService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Like GetPendingGrid, this accepts only status 200, and any other status raises an
        /// exception that includes the status name.
        /// </summary>
        public async Task<TelerikDataEnvelope<ClassChangeGridModel>> GetGrid(ClassChangeGridFilterModel req)
        {
            var response = await _client.PostAsJsonAsync("api/ClassChanges/GetGrid", req);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<ClassChangeGridModel>>();
            }

            throw new Exception($"The service returned with status {response.StatusCode}");
        }
        public async Task<TelerikDataEnvelope<PendingClassChangeGridModel>> GetPendingGrid(ClassChangeGridFilterModel req)
        {
            var response = await _client.PostAsJsonAsync("api/ClassChanges/GetPendingGrid", req);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<PendingClassChangeGridModel>>();
            }

            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        public async Task<int> GetPendingCountAsync()
        {
            // The body must be a bare JSON number such as 3. A non-success status makes
            // GetFromJsonAsync throw.
            return await _client.GetFromJsonAsync<int>("api/ClassChanges/GetPendingCount");
        }

        public async Task<ClassChangeEditModel> GetById(string id)
        {
            return await _client.GetFromJsonAsync<ClassChangeEditModel>("api/ClassChanges/GetById?id=" + id);
        }

        /// <summary>
        /// Reads from the pending endpoint but deserializes into the same ClassChangeEditModel type
        /// that GetById uses.
        /// </summary>
        public async Task<ClassChangeEditModel> GetPendingById(string id)
        {
            return await _client.GetFromJsonAsync<ClassChangeEditModel>("api/ClassChanges/GetPendingById?id=" + id);
        }

        /// <summary>
        /// The response body is not read; a non-success status throws, so the caller learns whether the
        /// request took effect.
        /// </summary>
        public async Task ApproveAsync(string id)
        {
            var response = await _client.GetAsync("api/ClassChanges/Approve?id=" + id);

            // Any 2xx status passes here, whereas the grid methods require exactly 200.
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception($"The service returned with status {response.StatusCode}");
            }
        }

        /// <summary>
        /// Mirrors ApproveAsync against the Deny endpoint. The caller must await it, or the
        /// exception for a failed status is never observed.
        /// </summary>
        public async Task DenyAsync(string id)
        {
            var response = await _client.GetAsync("api/ClassChanges/Deny?id=" + id);

            if (!response.IsSuccessStatusCode)
            {
                throw new Exception($"The service returned with status {response.StatusCode}");
            }
        }
    }
}
