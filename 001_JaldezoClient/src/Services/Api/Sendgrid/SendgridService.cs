/*
 * Reads email delivery events from the server's SendGrid endpoints: a filtered, paged grid of
 * events, and the event list for a single message. Both methods decode the body only on a 200
 * response and otherwise throw an exception whose message holds the status code.
 */
using System.Net.Http.Json;
using Microsoft.Extensions.Logging;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Sendgrid;
using Jaldezo.Shared.Models.Users;
using Exception = System.Exception;

namespace Jaldezo.Client.Services.Api.Sendgrid;

public class SendgridService
{
    private readonly HttpClient _client;

    public SendgridService(HttpClient client, ILogger<Users.UserService> logger)
    {
        _client = client;
    }
    
    public async Task<TelerikDataEnvelope<SendGridEventViewModel>> GetEvents(
        SendgridEventsGridFilterModel filterModel)
    {
        var response = await _client.PostAsJsonAsync("api/SendGrid/GetEvents", filterModel);
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<SendGridEventViewModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }
    
    public async Task<List<SendGridEventViewModel>> GetMessageEvents(string messageId)
    {
        // The message id is a path segment here rather than a query value, so it becomes part of
        // the route itself.
        var response = await _client.GetAsync($"api/SendGrid/GetMessageEvents/{messageId}");
        
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<List<SendGridEventViewModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }
}
