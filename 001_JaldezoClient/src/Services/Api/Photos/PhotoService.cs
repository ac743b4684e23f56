/*
 * Client for the Photo API. GetGrid throws unless the status is exactly 200, and GetById throws on
 * a non-success status through GetFromJsonAsync. Add, Update, Delete and EmailZip wrap the reply
 * with ToApiResponse. DownloadById hands the raw HTTP response to the caller so the file content
 * can be read directly.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Jaldezo.Client.Extensions;
using Microsoft.Extensions.Logging;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Photos;

namespace Jaldezo.Client.Services.Api.Photos
{
    public class PhotoService
    {
        private readonly HttpClient _client;

        public PhotoService(HttpClient client, ILogger<PhotoService> logger)
        {
            _client = client;
        }

        /// <summary>
        /// The filter model is posted as JSON. Any status other than 200, including other 2xx
        /// codes, throws.
        /// </summary>
        public async Task<TelerikDataEnvelope<PhotoGridModel>> GetGrid(PhotoGridFilterModel filterModel)
        {
            var response = await _client.PostAsJsonAsync("api/Photo/GetGrid", filterModel);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<PhotoGridModel>>();
            }
            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        public async Task<PhotoEditModel> GetById(string id)
        {
            return await _client.GetFromJsonAsync<PhotoEditModel>($"api/Photo/GetById?id={id}");
        }

        public async Task<ApiResponse<string>> Add(PhotoEditModel model)
        {
            var result = await _client.PostAsJsonAsync("api/Photo/Add", model);
            return await result.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> Update(PhotoEditModel model)
        {
            var result = await _client.PostAsJsonAsync("api/Photo/Update", model);
            return await result.ToApiResponse<string>();
        }

        /// <summary>
        /// The status is not checked here. The caller owns the returned response, must check its
        /// status before reading the content, and should dispose it.
        /// </summary>
        public async Task<HttpResponseMessage> DownloadById(string id)
        {
            return await _client.GetAsync($"api/Photo/Photo?id={id}");
        }

        /// <summary>
        /// Sends HTTP DELETE with the id in the query string.
        /// </summary>
        public async Task<ApiResponse<string>> Delete(string id)
        {
            var result = await _client.DeleteAsync($"api/Photo/Delete?id={id}");
            return await result.ToApiResponse<string>();
        }

        /// <summary>
        /// Posts the zip request model once and returns the server's reply through ToApiResponse,
        /// like the other writes.
        /// </summary>
        public async Task<ApiResponse<string>> EmailZip(PhotoZipModel model)
        {
            var result = await _client.PostAsJsonAsync("api/Photo/EmailZip", model);
            return await result.ToApiResponse<string>();
        }
    }
}
