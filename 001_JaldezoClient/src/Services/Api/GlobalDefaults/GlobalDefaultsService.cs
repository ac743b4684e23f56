/*
 * Reads and writes the global-defaults model through the API. The getter deserializes the JSON
 * body directly, and the update posts the model back and wraps the reply with ToApiResponse.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.GlobalDefaults;

namespace Jaldezo.Client.Services.Api.GlobalDefaults
{
    public class GlobalDefaultsService
    {
        private readonly HttpClient _client;

        public GlobalDefaultsService(HttpClient client)
        {
            _client = client;
        }

        public async Task<GlobalDefaultEditModel> GetGlobalDefaultsAsync()
        {
            // GetFromJsonAsync throws on a non-success status, so a failed load surfaces as an
            // exception, not a null model.
            return await _client.GetFromJsonAsync<GlobalDefaultEditModel>("api/GlobalDefaults/GetGlobalDefaults");
        }

        public async Task<ApiResponse<string>> UpdateGlobalDefaultsAsync(GlobalDefaultEditModel model)
        {
            var result = await _client.PostAsJsonAsync("api/GlobalDefaults/UpdateGlobalDefaults", model);
            return await result.ToApiResponse<string>();
        }
    }
}
