/*
 * Calls the Features API and keeps the injected FeaturesStateContainer's feature dictionary in
 * step with the server. GetGrid throws on any status other than 200. Update refreshes the
 * container after posting, so anything reading it afterwards sees the server's current flags.
 * UpdateFeaturesContainer swallows any failure and stores an empty dictionary, so the container is
 * never left holding the previous dictionary after a failed refresh.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.StateContainers;
using Jaldezo.Shared.Models.Features;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Client.Services.Api.Features
{
    public class FeatureService
    {
        private readonly HttpClient _client;

        /// <summary>
        /// Shared state written by UpdateFeaturesContainer; this service replaces its Features
        /// dictionary on every refresh.
        /// </summary>
        private readonly FeaturesStateContainer _featuresStateContainer;

        public FeatureService(HttpClient client, FeaturesStateContainer featuresStateContainer)
        {
            _client = client;
            _featuresStateContainer = featuresStateContainer;
        }

        public async Task<TelerikDataEnvelope<FeatureGridModel>> GetGrid(FeatureGridFilterModel req)
        {
            var response = await _client.PostAsJsonAsync("api/Features/GetGrid", req);
            // Only exactly 200 counts as success, so a 204 or any other 2xx also reaches the throw
            // below.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<FeatureGridModel>>();
            }

            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        public async Task<FeatureEditModel> GetById(string id)
        {
            return await _client.GetFromJsonAsync<FeatureEditModel>($"api/Features/GetById?id={id}");
        }

        public async Task<ApiResponse<string>> Add(FeatureEditModel model)
        {
            var result = await _client.PostAsJsonAsync("api/Features/Add", model);
            return await result.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> Update(FeatureEditModel model)
        {
            var response = await _client.PostAsJsonAsync("api/Features/Update", model);
            // The refresh runs after the post whatever its outcome, and before the response is
            // converted. A failed update therefore still reloads the dictionary.
            await UpdateFeaturesContainer();
            return await response.ToApiResponse<string>();
        }

        /// <summary>
        /// Any exception, including a failed request or bad JSON, ends with an empty dictionary.
        /// Every key lookup then finds nothing instead of using old values.
        /// </summary>
        public async Task UpdateFeaturesContainer()
        {
            try
            {
                _featuresStateContainer.Features = await _client.GetFromJsonAsync<System.Collections.Generic.Dictionary<string,bool>>($"api/Features/GetDictionary");
            }
            catch (Exception)
            {
                _featuresStateContainer.Features = new System.Collections.Generic.Dictionary<string, bool>();
            }
        }
    }
}
