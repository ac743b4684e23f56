/*
 * Wraps the Qualifiers endpoints with one HttpClient call per method. These are a filtered grid
 * read that accepts only status 200, GetById through GetFromJsonAsync, and add, update and delete
 * whose responses go through ToApiResponse. No state besides the client is kept, so the calls may
 * come in any order.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Qualifiers;
using System;
using System.Net;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.DogInvites
{
    public class QualifierService
    {
        private HttpClient _http;

        public QualifierService(HttpClient client)
        {
            _http = client;
        }

        public async Task<TelerikDataEnvelope<QualifierGridModel>> GetGrid(QualifiersFilterModel req)
        {
            // The filter is sent as a JSON body, so grid queries use POST even though they only
            // read.
            var res = await _http.PostAsJsonAsync("api/Qualifiers/GetGrid", req);

            if (res.StatusCode == HttpStatusCode.OK)
            {
                return await res.Content.ReadFromJsonAsync<TelerikDataEnvelope<QualifierGridModel>>();
            }

            throw new Exception($"The service returned with status {res.StatusCode}");
        }

        public async Task<QualifierEditModel> GetById(string id)
        {
            // GetFromJsonAsync throws HttpRequestException on a non-success status, so an error
            // status surfaces as an exception rather than as null.
            var res = await _http.GetFromJsonAsync<QualifierEditModel>("api/Qualifiers/GetById?id=" + id);
            return res;
        }

        public async Task<ApiResponse<string>> Add(QualifierEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/Qualifiers/Add", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> Update(QualifierEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/Qualifiers/Update", model)).ToApiResponse<string>();
            return res;
        }

        public async Task<ApiResponse<string>> Delete(string id)
        {
            var res = await (await _http.DeleteAsync("api/Qualifiers/Delete?id=" + id)).ToApiResponse<string>();
            return res;
        }
    }
}
