/*
 * Client for the document endpoints over an injected HttpClient. Alongside the grid and create,
 * update and delete calls, it offers a download that returns the raw HttpResponseMessage and a
 * request to email a zip described by DocumentZipModel. It also has a search call that posts a
 * DocumentAzureSearchModel and accepts a cancellation token. The grid and search calls accept only
 * status 200 and throw otherwise.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Documents;
using Jaldezo.Shared.Models.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.Documents;

public class DocumentService
{
    private HttpClient _client;

    public DocumentService(HttpClient client, ILogger<DocumentService> logger)
    {
        _client = client;
    }

    public async Task<TelerikDataEnvelope<DocumentGridModel>> GetGrid(DocumentGridFilterModel filterModel)
    {
        var response = await _client.PostAsJsonAsync("api/Document/GetGrid", filterModel);

        if (response.StatusCode == HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<DocumentGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    public async Task<DocumentEditModel> GetById(string id)
    {
        return await _client.GetFromJsonAsync<DocumentEditModel>("api/Document/GetById?id=" + id);
    }

    public async Task<ApiResponse<string>> Add(DocumentEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/Document/Add", model);

        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Update(DocumentEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/Document/Update", model);

        return await response.ToApiResponse<string>();
    }

    public async Task<HttpResponseMessage> DownloadById(string id)
    {
        // The response is returned without any status check and without being disposed. The caller
        // must check the status, read the file content and dispose the message.
        return await _client.GetAsync("api/Document/DownloadById?id=" + id);
    }

    public async Task<ApiResponse<string>> Delete(string id)
    {
        var response = await _client.DeleteAsync("api/Document/Delete?id=" + id);

        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> EmailZip(DocumentZipModel model)
    {
        // The zip is not returned to the client; only a string result comes back through
        // ToApiResponse.
        var response = await _client.PostAsJsonAsync("api/Document/EmailZip", model);

        return await response.ToApiResponse<string>();
    }

    public async Task<List<DocumentEditModel>> GetAzureSearchResults(DocumentAzureSearchModel model, CancellationToken token = default)
    {
        // The token covers sending the request and receiving the response, but the body read below
        // is called without it.
        var response = await _client.PostAsJsonAsync("api/Document/GetAzureSearchResults", model, token);

        if (response.StatusCode == HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<List<DocumentEditModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }
}
