/*
 * Wraps two GET calls to the impersonation endpoints on the injected HttpClient and reports each
 * outcome as a bool.
 */
namespace Jaldezo.Client.Services.Api.Users
{
    public class ImpersonationService
    {
        private HttpClient _client;

        public ImpersonationService(HttpClient client, ILogger<ImpersonationService> logger)
        {
            _client = client;
        }

        public async Task<bool> StartImpersonation(string userIdToImpersonate)
        {
            var response = await _client.GetAsync($"api/Impersonation/StartImpersonation?userIdToImpersonate={userIdToImpersonate}");
            // Any non-2xx status gives false, while a network failure is not caught here and
            // surfaces as an exception from GetAsync.
            return response?.IsSuccessStatusCode ?? false;
        }

        public async Task<bool> EndImpersonation()
        {
            var response = await _client.GetAsync($"api/Impersonation/EndImpersonation");
            return response?.IsSuccessStatusCode ?? false;
        }

    }
}
