/*
 * Fetches the server's status model with one GET, throwing through GetFromJsonAsync if the
 * response code is not a success.
 */
using System.Net.Http.Json;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Client.Services.Api.Status;

public class StatusService
{
    private readonly HttpClient _client;

    public StatusService(HttpClient client)
    {
        _client = client;
    }

    public async Task<StatusModel> GetStatus()
    {
        return await _client.GetFromJsonAsync<StatusModel>("api/Status/Status");
    }
}
