/*
 * Client calls for tenant records on the api/Tenant routes: a paged grid, fetch by id, add,
 * update, delete and a selector list. GetGrid accepts only a 200 response and throws otherwise,
 * while the write methods return whatever ToApiResponse makes of the response.
 */
using System.Collections.Generic;
using System.Net.Http.Json;
using Microsoft.Extensions.Logging;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Helpers;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Tenants;
using Jaldezo.Shared.Models.Users;
using Exception = System.Exception;

namespace Jaldezo.Client.Services.Api.Tenants;

public class TenantService
{
    private readonly HttpClient _client;

    public TenantService(HttpClient client, ILogger<TenantService> logger)
    {
        _client = client;
    }
    
    public async Task<TelerikDataEnvelope<TenantGridModel>> GetGrid(
        TenantGridFilterModel req)
    {
        var response = await _client.PostAsJsonAsync("api/Tenant/GetGrid", req);
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<TenantGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    public async Task<TenantEditModel> GetById(string id)
    {
        return await _client.GetFromJsonAsync<TenantEditModel>($"api/Tenant/GetById?id={id}");
    }

    public async Task<ApiResponse<string>> Add(TenantEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/Tenant/Add", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Update(TenantEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/Tenant/Update", model);
        return await response.ToApiResponse<string>();
    }

    /// <summary>
    /// Delete posts the full edit model to the Delete route rather than sending an id with the
    /// DELETE verb, so the caller must hold the loaded model.
    /// </summary>
    public async Task<ApiResponse<string>> Delete(TenantEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/Tenant/Delete", model);
        return await response.ToApiResponse<string>();
    }

    /// <summary>
    /// Reads the api/Tenant/GetSelector route and returns its dropdown items, throwing through
    /// GetFromJsonAsync on a non-success code.
    /// </summary>
    public async Task<IEnumerable<DropdownItem>> GetList()
    {
        return await _client.GetFromJsonAsync<IEnumerable<DropdownItem>>("api/Tenant/GetSelector");
    }
}
