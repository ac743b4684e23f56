/*
 * Sends a dog's combined splash-and-jumps update to the DogSplashes endpoint. The request carries
 * a DogSplashGridModel, but the reply is read back as a DogTitleGridModel inside an ApiResponse.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.DogSplashes;
using Jaldezo.Shared.Models.DogTitles;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.DogSplashes
{
    public class DogSplashesService
    {
        private HttpClient _http;

        public DogSplashesService(HttpClient client)
        {
            _http = client;
        }

        public async Task<ApiResponse<DogTitleGridModel>> UpdateDogSplashAndJumps(DogSplashGridModel model)
        {
            var result = await (await _http.PostAsJsonAsync("api/DogSplashes/UpdateDogSplashAndJumps", model))
                .ToApiResponse<DogTitleGridModel>();
            return result;
        }
    }
}
