/*
 * Client calls for splash jump records. It covers a list grid, score lists for the regular and
 * qualifier scoreboards, top-25 and top-10 national invite lists, and fetch, add, update and
 * delete by id. Every list query posts its filter as JSON and decodes the body only on a 200
 * response, throwing otherwise. GetById throws through GetFromJsonAsync on a non-success code, and
 * the write methods pass the response to ToApiResponse regardless of status.
 */
using System.Collections.Generic;
using System.Net.Http.Json;
using Exception = System.Exception;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.NationalInvites;
using Jaldezo.Shared.Models.Scoreboard;
using Jaldezo.Shared.Models.SplashJumps;

namespace Jaldezo.Client.Services.Api.SplashJumps;

public class SplashJumpService
{
    private readonly HttpClient _client;

    public SplashJumpService(HttpClient client)
    {
        _client = client;
    }
    
    /// <summary>
    /// Unlike the grid methods of the other services in this document, this one decodes a plain
    /// list rather than a TelerikDataEnvelope.
    /// </summary>
    public async Task<List<SplashJumpGridModel>> GetGrid(
        SplashJumpGridFilterModel req)
    {
        var response = await _client.PostAsJsonAsync("api/SplashJumps/GetGrid", req);
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<List<SplashJumpGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }
    
        
    /// <summary>
    /// Posts the same ScoreboardSplashesFilter type as GetSplashesForScoreboardAsync, but to the
    /// qualifier route, and decodes a different score model.
    /// </summary>
    public async Task<List<ScoreboardQualifierEventScoreModel>> GetSplashesForQualifierScoreboardAsync(
        ScoreboardSplashesFilter req)
    {
        var response = await _client.PostAsJsonAsync("api/SplashJumps/GetSplashesForQualifierScoreboard", req);
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<List<ScoreboardQualifierEventScoreModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    /// <summary>
    /// The top-25 and top-10 calls share the NationalInviteSplashesFilter type and differ only in
    /// route and result model.
    /// </summary>
    public async Task<List<NationalInviteTop25Model>> GetSplashesForNationalInviteTop25Async(
        NationalInviteSplashesFilter req)
    {
        var response = await _client.PostAsJsonAsync("api/SplashJumps/GetSplashesForTop25", req);
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<List<NationalInviteTop25Model>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }
    
    public async Task<List<NationalInviteTop10Model>> GetSplashesForNationalInviteTop10Async(
        NationalInviteSplashesFilter req)
    {
        var response = await _client.PostAsJsonAsync("api/SplashJumps/GetSplashesForTop10", req);
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<List<NationalInviteTop10Model>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }
    
    
    public async Task<List<ScoreboardEventScoreModel>> GetSplashesForScoreboardAsync(
        ScoreboardSplashesFilter req)
    {
        var response = await _client.PostAsJsonAsync("api/SplashJumps/GetSplashesForScoreboard", req);
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<List<ScoreboardEventScoreModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    /// <summary>
    /// A non-success status surfaces as an exception from GetFromJsonAsync, not as a null result.
    /// </summary>
    public async Task<SplashJumpEditModel> GetById(string id)
    {
        return await _client.GetFromJsonAsync<SplashJumpEditModel>($"api/SplashJumps/GetById?id={id}");
    }

    public async Task<ApiResponse<string>> Add(SplashJumpEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/SplashJumps/Add", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> Update(SplashJumpEditModel model)
    {
        var response = await _client.PostAsJsonAsync("api/SplashJumps/Update", model);
        return await response.ToApiResponse<string>();
    }

    /// <summary>
    /// Delete uses the HTTP DELETE verb with the id in the query string. TenantService and
    /// UserService instead post the whole edit model.
    /// </summary>
    public async Task<ApiResponse<string>> Delete(string id)
    {
        var response = await _client.DeleteAsync($"api/SplashJumps/Delete?id={id}");
        return await response.ToApiResponse<string>();
    }
}
