/*
 * Client for the server's email area: reusable templates, system emails with their recipients and
 * attachments, and scheduled sends. Ids travel as path segments here, not as query strings. Grid
 * and facility queries throw on any status but 200, and plain GETs let GetFromJsonAsync throw on
 * non-success. Writes return the ToApiResponse wrapper, while SendTemplateTestEmail and
 * CopySystemEmail return the raw HttpResponseMessage and leave status checks and disposal to the
 * caller.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Services.Api;
using Jaldezo.Shared.Models.Emails;
using Jaldezo.Shared.Models.Generic;
using System.Net;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.EmailTemplates
{
    public class EmailTemplateService
    {
        private readonly HttpClient _httpClient;

        /// <summary>
        /// All calls share this one client, so headers or a base address set on it apply to every
        /// email request.
        /// </summary>
        public EmailTemplateService(HttpClient client)
        {
            _httpClient = client;
        }

        public async Task<TelerikDataEnvelope<EmailTemplateViewModel>> GetTemplatesGrid(EmailTemplateFilterModel filterModel)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Email/GetTemplatesGrid", filterModel);
            // Success means exactly 200 here; any other code, including other 2xx codes, falls
            // through to the exception below.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<EmailTemplateViewModel>>();
            }
            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        public async Task<IEnumerable<DropdownItem>> GetActiveEmailTemplateDropdowns()
        {
            // Returns whatever enumerable the deserializer builds; a JSON null body yields null
            // rather than an empty sequence.
            return await _httpClient.GetFromJsonAsync<IEnumerable<DropdownItem>>("api/Email/GetActiveEmailTemplateDropdowns");
        }
        
        public async Task<EmailTemplateEditModel> GetTemplateById(string id)
        {
            return await _httpClient.GetFromJsonAsync<EmailTemplateEditModel>($"api/Email/GetTemplateById/{id}");
        }

        public async Task<ApiResponse<string>> AddTemplate(EmailTemplateEditModel model)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Email/AddTemplate", model);

            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> UpdateTemplate(EmailTemplateEditModel model)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Email/UpdateTemplate", model);

            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> DeleteTemplate(string id)
        {
            var response = await _httpClient.DeleteAsync($"api/Email/DeleteTemplate/{id}");

            return await response.ToApiResponse<string>();
        }
        
        /// <summary>
        /// The reply is returned unread and undisposed, so the caller must check
        /// IsSuccessStatusCode itself; no exception is raised for a 4xx or 5xx status.
        /// </summary>
        public async Task<HttpResponseMessage> SendTemplateTestEmail(EmailTemplateTestEmailModel model)
        {
            return await _httpClient.PostAsJsonAsync("api/Email/SendTemplateTestEmail", model);
        }

        // SYSTEM EMAIL

        public async Task<ApiResponse<string>> CreateSystemEmail(SystemEmailEditModel model)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Email/CreateSystemEmail", model);

            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> UpdateSystemEmail(SystemEmailEditModel model)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Email/UpdateSystemEmail", model);

            return await response.ToApiResponse<string>();
        }

        /// <summary>
        /// Copying is triggered by a GET and, like the test send, hands back the raw response for
        /// the caller to inspect.
        /// </summary>
        public async Task<HttpResponseMessage> CopySystemEmail(string id)
        {
            return await _httpClient.GetAsync($"api/Email/CopySystemEmail/{id}");
        }
        
        public async Task<ApiResponse<string>> DeleteSystemEmail(string id)
        {
            var response = await _httpClient.DeleteAsync($"api/Email/DeleteSystemEmail/{id}");

            return await response.ToApiResponse<string>();
        }

        /// <summary>
        /// Cancellation is also sent as a GET. The wrapper is typed bool, so the payload is read as
        /// a JSON true or false rather than a string.
        /// </summary>
        public async Task<ApiResponse<bool>> CancelScheduledEmail(string batchId)
        {
            var response = await _httpClient.GetAsync($"api/Email/CancelScheduledEmail/{batchId}");

            return await response.ToApiResponse<bool>();
        }

        public async Task<TelerikDataEnvelope<SystemEmailViewModel>> GetSystemEmailsGrid(SystemEmailFilterModel filterModel)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Email/GetSystemEmailsGrid", filterModel);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<SystemEmailViewModel>>();
            }
            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        public async Task<SystemEmailEditModel> GetSystemEmailById(string id)
        {
            return await _httpClient.GetFromJsonAsync<SystemEmailEditModel>($"api/Email/GetSystemEmailById/{id}");
        }

        public async Task<List<SystemEmailTargetEditModel>> GetSecretaryEmails()
        {
            return await _httpClient.GetFromJsonAsync<List<SystemEmailTargetEditModel>>("api/Email/GetSecretaryEmails");
        }

        /// <summary>
        /// The id list is posted as a JSON array body, e.g. ["a","b"]; an empty list still makes
        /// the request and posts [].
        /// </summary>
        public async Task<List<SystemEmailTargetEditModel>> GetFacilityEmails(List<string> facilitiesIds)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Email/GetFacilityEmails", facilitiesIds);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<List<SystemEmailTargetEditModel>>();
            }
            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        /// <summary>
        /// The body must be a bare JSON number such as 42; anything else makes deserialization
        /// throw.
        /// </summary>
        public async Task<int> GetAllMemberEmailCount()
        {
            return await _httpClient.GetFromJsonAsync<int>("api/Email/GetAllMemberEmailCount");
        }

        /// <summary>
        /// Fetches the whole member address list in one reply, with no paging, unlike the grid
        /// calls.
        /// </summary>
        public async Task<List<SystemEmailTargetEditModel>> GetAllMemberEmails()
        {
            return await _httpClient.GetFromJsonAsync<List<SystemEmailTargetEditModel>>("api/Email/GetAllMemberEmails");
        }

        /// <summary>
        /// Attachments are added by model and removed by id, one call each, while
        /// GetAttachmentsBySystemEmailId reads back the list for one system email.
        /// </summary>
        public async Task<ApiResponse<string>> AddAttachment(SystemEmailAttachmentEditModel model)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Email/AddAttachment", model);

            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> DeleteAttachment(string id)
        {
            var response = await _httpClient.DeleteAsync($"api/Email/DeleteAttachment/{id}");

            return await response.ToApiResponse<string>();
        }
        
        public async Task<List<SystemEmailAttachmentViewModel>> GetAttachmentsBySystemEmailId(string id)
        {
            return await _httpClient.GetFromJsonAsync<List<SystemEmailAttachmentViewModel>>($"api/Email/GetAttachmentsBySystemEmailId/{id}");
        }
    }
}
