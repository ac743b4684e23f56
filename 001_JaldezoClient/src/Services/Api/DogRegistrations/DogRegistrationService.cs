/*
 * Client for the DogRegistrations endpoints, one HttpClient request per method. Unlike the other
 * services here, Add and Update expect a DogRegistrationResponseModel inside the ApiResponse,
 * while Delete still expects a string. Grid reads accept only status 200 and throw on anything
 * else.
 */
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.DogRegistrations;
using System.Net.Http.Json;
using Jaldezo.Client.Extensions;
using System;
using System.Net;

namespace Jaldezo.Client.Services.Api.DogRegistrations
{
    public class DogRegistrationService
    {
        private HttpClient _http;

        public DogRegistrationService(HttpClient client)
        {
            _http = client;
        }

        public async Task<TelerikDataEnvelope<DogRegistrationGridModel>> GetGrid(DogRegistrationGridFilterModel req)
        {
            var res = await _http.PostAsJsonAsync("api/DogRegistrations/GetGrid", req);

            // Any status other than 200, including other 2xx codes, falls through to the throw.
            if (res.StatusCode == HttpStatusCode.OK)
            {
                return await res.Content.ReadFromJsonAsync<TelerikDataEnvelope<DogRegistrationGridModel>>();
            }

            throw new Exception($"The service returned with status {res.StatusCode}");
        }

        public async Task<DogRegistrationEditModel> GetById(string id)
        {
            var res = await _http.GetFromJsonAsync<DogRegistrationEditModel>("api/DogRegistrations/GetById?id=" + id);
            return res;
        }

        public async Task<ApiResponse<DogRegistrationResponseModel>> Add(DogRegistrationEditModel model)
        {
            // The type argument tells ToApiResponse to read a DogRegistrationResponseModel, not
            // the string that the other write calls use.
            var res = await (await _http.PostAsJsonAsync("api/DogRegistrations/Add", model)).ToApiResponse<DogRegistrationResponseModel>();
            return res;
        }

        public async Task<ApiResponse<DogRegistrationResponseModel>> Update(DogRegistrationEditModel model)
        {
            var res = await (await _http.PostAsJsonAsync("api/DogRegistrations/Update", model)).ToApiResponse<DogRegistrationResponseModel>();
            return res;
        }

        public async Task<ApiResponse<string>> Delete(string id)
        {
            var res = await (await _http.DeleteAsync("api/DogRegistrations/Delete?id=" + id)).ToApiResponse<string>();
            return res;
        }
    }
}
