/*
 * Wraps the server's account type endpoints over an injected HttpClient, with one method per
 * endpoint. GetGrid posts a filter model and throws unless the status is exactly 200. Create,
 * Update and Delete pass the raw response to ToApiResponse. The lookups read the body through
 * GetFromJsonAsync, which throws on a non-success status.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.AccountTypes;
using Jaldezo.Shared.Models.Generic;
using System.Net;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.AccountTypes
{
    public class AccountTypeService
    {
        private HttpClient _client;

        public AccountTypeService(HttpClient client, ILogger<AccountTypeService> logger)
        {
            _client = client;
        }

        public async Task<TelerikDataEnvelope<AccountTypeGridViewModel>> GetGrid(AccountTypeGridFilterModel filterModel)
        {
            var response = await _client.PostAsJsonAsync("api/AccountType/GetGrid", filterModel);

            // Only 200 counts as success here. Any other status, including other 2xx codes such as
            // 204, falls through to the exception.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<AccountTypeGridViewModel>>();
            }

            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        /// <summary>
        /// Create and Update return ApiResponse with the edit model as payload, while Delete's
        /// payload is a string. In each case the conversion from HttpResponseMessage is done by the
        /// ToApiResponse extension.
        /// </summary>
        public async Task<ApiResponse<AccountTypeEditModel>> Create(AccountTypeEditModel model)
        {
            var response = await _client.PostAsJsonAsync("api/AccountType/Create", model);

            return await response.ToApiResponse<AccountTypeEditModel>();
        }

        public async Task<ApiResponse<AccountTypeEditModel>> Update(AccountTypeEditModel model)
        {
            var response = await _client.PostAsJsonAsync("api/AccountType/Update", model);

            return await response.ToApiResponse<AccountTypeEditModel>();
        }

        public async Task<AccountTypeEditModel> GetById(string id)
        {
            return await _client.GetFromJsonAsync<AccountTypeEditModel>("api/AccountType/GetById?id=" + id);
        }

        public async Task<AccountTypeEditModel> GetByName(string name)
        {
            // Uri.EscapeDataString escapes the name, so "A & B" is sent as A%20%26%20B and stays a
            // single query value. A null name is sent as an empty value.
            return await _client.GetFromJsonAsync<AccountTypeEditModel>("api/AccountType/GetByName?name=" + Uri.EscapeDataString(name ?? string.Empty));
        }

        public async Task<IEnumerable<DropdownItem>> GetSelector()
        {
            return await _client.GetFromJsonAsync<IEnumerable<DropdownItem>>("api/AccountType/GetSelector");
        }

        public async Task<ApiResponse<string>> Delete(string id)
        {
            var response = await _client.DeleteAsync("api/AccountType/Delete?id=" + id);

            return await response.ToApiResponse<string>();
        }
    }
}
