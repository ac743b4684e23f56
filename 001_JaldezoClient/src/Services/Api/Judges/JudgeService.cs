/*
 * Client for the Judges API, with three failure styles. GetGrid throws unless the status is
 * exactly 200. The two dropdown methods fall back to an empty envelope on any non-success status.
 * The GetFromJsonAsync readers throw on non-success. Add, Update, Delete and
 * UpdateJudgesForFacility return the reply converted by ToApiResponse. The facility pair reads the
 * judges linked to one facility and posts changes to them.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Judges;

namespace Jaldezo.Client.Services.Api.Judges
{
    public class JudgeService
    {
        private readonly HttpClient _client;

        public JudgeService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Any status other than 200 throws, including other 2xx codes.
        /// </summary>
        public async Task<TelerikDataEnvelope<JudgeGridModel>> GetGrid(JudgeGridFilterModel req)
        {
            var response = await _client.PostAsJsonAsync("api/Judges/GetGrid", req);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<JudgeGridModel>>();
            }

            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        /// <summary>
        /// Takes no arguments and throws on a non-success status through GetFromJsonAsync.
        /// </summary>
        public async Task<List<JudgeGridModel>> GetJudges()
        {
            return await _client.GetFromJsonAsync<List<JudgeGridModel>>($"api/Judges/GetJudges");
        }

        public async Task<JudgeEditModel> GetById(string id)
        {
            return await _client.GetFromJsonAsync<JudgeEditModel>($"api/Judges/GetById?id={id}");
        }

        public async Task<ApiResponse<string>> Add(JudgeEditModel model)
        {
            var result = await _client.PostAsJsonAsync("api/Judges/Add", model);
            return await result.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> Update(JudgeEditModel model)
        {
            var result = await _client.PostAsJsonAsync("api/Judges/Update", model);
            return await result.ToApiResponse<string>();
        }

        /// <summary>
        /// Sends HTTP DELETE with the id in the query string.
        /// </summary>
        public async Task<ApiResponse<string>> Delete(string id)
        {
            var result = await _client.DeleteAsync($"api/Judges/Delete?id={id}");
            return await result.ToApiResponse<string>();
        }

        /// <summary>
        /// The request is posted as the JSON body. On any non-success status a new, empty envelope
        /// comes back instead of an exception, so the dropdown just shows nothing.
        /// </summary>
        public async Task<DropdownDataEnvelope<DropdownItem>> GetHeightJudgesDropdownAsync(
            DataSourceRequestExtra request)
        {
            var response = await _client.PostAsJsonAsync("api/Judges/GetHeightJudgesDropdown", request);
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<DropdownDataEnvelope<DropdownItem>>();
            }
            else return new DropdownDataEnvelope<DropdownItem>();
        }

        /// <summary>
        /// Same fallback as the height-judges dropdown; only the endpoint differs.
        /// </summary>
        public async Task<DropdownDataEnvelope<DropdownItem>> GetDropdownAsync(DataSourceRequestExtra request)
        {
            var response = await _client.PostAsJsonAsync("api/Judges/GetDropdown", request);
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<DropdownDataEnvelope<DropdownItem>>();
            }
            else return new DropdownDataEnvelope<DropdownItem>();
        }

        /// <summary>
        /// The facilityId is inserted into the query string as given; a failed status throws.
        /// </summary>
        public async Task<List<JudgeGridModel>> GetJudgesForFacility(string facilityId)
        {
            return await _client.GetFromJsonAsync<List<JudgeGridModel>>($"api/Judges/GetJudgesForFacility?facilityId={facilityId}");
        }

        /// <summary>
        /// Unlike the facility read above, a failure here comes back through ApiResponse rather
        /// than as a thrown exception.
        /// </summary>
        public async Task<ApiResponse<string>> UpdateJudgesForFacility(AddJudgeToFacilityModel model)
        {
            var result = await _client.PostAsJsonAsync("api/Judges/UpdateJudgesForFacility", model);
            return await result.ToApiResponse<string>();
        }

        public async Task<List<DropdownItem>> GetJudgeTypesDropdown()
        {
            return await _client.GetFromJsonAsync<List<DropdownItem>>($"api/Judges/GetJudgeTypesDropdown");
        }
    }
}
