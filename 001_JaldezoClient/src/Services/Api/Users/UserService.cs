/*
 * Client calls for user accounts: the grid, fetch, add, update and delete, handler and secretary
 * dropdowns, password reset and activation messages, permissions, and a saved event report filter.
 * The methods handle failure in different ways. GetGrid throws on anything but 200, the
 * GetFromJsonAsync calls throw on non-success codes, and the handlers dropdown returns an empty
 * envelope. The write methods go through ToApiResponse, while ResetPassword, UserActivationText
 * and UpdateUserPermissions return the raw response for the caller to inspect.
 */
using System.Net.Http.Json;
using Microsoft.Extensions.Logging;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Helpers;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Permissions;
using Jaldezo.Shared.Models.Users;
using Exception = System.Exception;

namespace Jaldezo.Client.Services.Api.Users;

public class UserService
{
    private readonly HttpClient _client;

    public UserService(HttpClient client, ILogger<UserService> logger)
    {
        _client = client;
    }
    
    public async Task<TelerikDataEnvelope<UserGridModel>> GetGrid(
        UserGridFilterModel filterModel)
    {
        var response = await _client.PostAsJsonAsync("api/User/GetGrid", filterModel);
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<UserGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    public async Task<UserEditModel> GetById(string id)
    {
        return await _client.GetFromJsonAsync<UserEditModel>($"api/User/GetById?id={id}");
    }

    public async Task<ApiResponse<string>> Add(UserEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/User/Add", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Update(UserEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/User/Update", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<IEnumerable<DropdownItem>> GetSelector()
    {
        return await _client.GetFromJsonAsync<IEnumerable<DropdownItem>>("api/User/GetSelector");
    }

    public async Task<DropdownDataEnvelope<DropdownItem>> GetHandlersDropdownAsync(DataSourceRequestExtra request)
    {
        var response = await _client.PostAsJsonAsync("api/User/GetHandlersDropdown", request);

        // Any 2xx status is accepted here, unlike the 200-only checks elsewhere in this document.
        // A failure yields an empty envelope rather than an exception.
        if (response.IsSuccessStatusCode)
        {
            return await response.Content.ReadFromJsonAsync<DropdownDataEnvelope<DropdownItem>>();
        }

        return new DropdownDataEnvelope<DropdownItem>();
    }

    /// <summary>
    /// When currentSecretaryId is null, string interpolation inserts an empty string, so the
    /// request ends in currentSecretaryId= with no value.
    /// </summary>
    public async Task<List<DropdownItem>> GetSecretariesDropdown(string currentSecretaryId = null)
    {
        return await _client.GetFromJsonAsync<List<DropdownItem>>($"api/User/GetSecretariesDropdown?currentSecretaryId={currentSecretaryId}");
    }
    
    public async Task<HttpResponseMessage> ResetPassword(string userId)
    {
        return await _client.GetAsync($"api/IdentityExtensions/SendUserPasswordReset?userId={userId}");
    }
    
    public async Task<HttpResponseMessage> UserActivationText(string userId)
    {
        return await _client.GetAsync($"api/IdentityExtensions/SendUserActivationText?userId={userId}");
    }

    public async Task<ApiResponse<string>> Delete(UserEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/User/Delete", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<List<PermissionModel>> GetUserPermissions(string id)
    {
        return await _client.GetFromJsonAsync<List<PermissionModel>>($"api/User/GetUserPermissions?id={id}");
    }
    
    /// <summary>
    /// The permission strings form the JSON body and the user id travels in the query string. The
    /// caller receives the raw response and must check its status itself.
    /// </summary>
    public async Task<HttpResponseMessage> UpdateUserPermissions(List<string> perms, string userId)
    {
        return await _client.PostAsJsonAsync($"api/User/UpdateUserPermissions?userId={userId}", perms);
    }

    public async Task<ApiResponse<string>> SaveEventReportFilter(EventReportGridFilterModel filterModel)
    {
        var response = await _client.PostAsJsonAsync("api/User/SaveEventReportFilter", filterModel);
        return await response.ToApiResponse<string>();
    }

    public async Task<EventReportGridFilterModel?> GetEventReportFilter()
    {
        var response = await _client.GetAsync("api/User/GetEventReportFilter");
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            // The body is first read as text so that an empty 200 reply can be told apart from a
            // saved filter. Empty text returns null, and any other text is then deserialized.
            var resp = await response.Content.ReadAsStringAsync();
            if (resp.Length == 0)
            {
                return null;
            }
            return await response.Content.ReadFromJsonAsync<EventReportGridFilterModel>();
        }
        // A non-200 status throws with the response body text as the message. For example, a 204
        // reply is not 200, so it throws with an empty message.
        throw new Exception(await response.Content.ReadAsStringAsync());
    }
}
