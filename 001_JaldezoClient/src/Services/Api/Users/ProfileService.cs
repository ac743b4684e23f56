/*
 * Calls the profile endpoints on the injected HttpClient and keeps the shared
 * ProfileStateContainer in step. Update posts the edited model and then refetches the profile into
 * the container. UpdateProfileContainer can also be called on its own to refresh it.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Client.StateContainers;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Users;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.Users
{
    public class ProfileService
    {
        private HttpClient _client;
        private ProfileStateContainer _containerProfile;

        public ProfileService(
            HttpClient client,
            Microsoft.Extensions.Logging.ILogger<ProfileService> logger,
            ProfileStateContainer profileStateContainer)
        {
            _client = client;
            _containerProfile = profileStateContainer;
        }

        public async Task<UserEditModel> Get()
        {
            // GetFromJsonAsync throws on a non-success status, so callers of Get see an exception
            // for a failed request, not null.
            var response = await _client.GetFromJsonAsync<UserEditModel>($"api/Profile/GetProfile");

            return response;
        }

        public async Task<ApiResponse<string>> Update(UserEditModel model)
        {
            var response = await _client.PostAsJsonAsync("api/Profile/Update", model);
            // The refetch runs before the update response is read and whatever status the update
            // got, so the container holds the server's current profile either way.
            await UpdateProfileContainer();
            return await response.ToApiResponse<string>();
        }


        public async Task<HttpResponseMessage> ResetPassword()
        {
            // Returns the raw response and leaves it to the caller to interpret the status.
            var response = await _client.GetAsync($"api/IdentityExtensions/SendUserPasswordReset");
            return response;
        }

        public async Task UpdateProfileContainer()
        {
            try
            {
                _containerProfile.Profile = await _client.GetFromJsonAsync<UserEditModel>($"api/Profile/GetProfile");
            }
            catch (Exception)
            {
                _containerProfile.Profile = null;
            }
        }
    }
}
