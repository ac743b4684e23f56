/*
 * Sends one file to the server's public upload route as multipart form data and returns the stored
 * file record through ToApiResponse.
 */
using System.Net.Http.Headers;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Helpers;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Client.Services.Api.Upload
{
    public class UploadService
    {
        private readonly HttpClient _client;
        private readonly ILogger<UploadService> _logger;

        public UploadService(HttpClient client, ILogger<UploadService> logger)
        {
            _client = client;
            _logger = logger;
        }

        public async Task<ApiResponse<UploadedFile>> UploadPublicFileAsync(DataUrlHelper dataUrlHelper)
        {
            // The extension is the text after the last slash of the content type. For example,
            // name photo with type image/png gives photo.png. A type with no slash makes
            // LastIndexOf return -1, so the whole type is used as the extension.
            var fileName = dataUrlHelper.OriginalFileName + "." +
                           dataUrlHelper.ContentType.Substring(dataUrlHelper.ContentType.LastIndexOf('/') + 1);
            
            var content = new MultipartFormDataContent();
            var streamContent = new StreamContent(dataUrlHelper.FileStream);
            streamContent.Headers.ContentType = MediaTypeHeaderValue.Parse(dataUrlHelper.ContentType);
            content.Add(streamContent, "file", fileName);

            var response = await _client.PostAsync($"api/File/UploadPublicFile", content);
            return await response.ToApiResponse<UploadedFile>();
        }
    }
}
