// Stand-in for the Jaldezo backend, which is not in this code base: api/SendGrid, the e-mail delivery history.
using Jaldezo.Shared.Models.Sendgrid;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/SendGrid, for Tenant Admins: the delivery events the <see cref="Mailer"/> recorded
/// (store collection "SendGridEvents").
/// </summary>
public static class SendGridEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var sendGrid = api.MapGroup("SendGrid").RequireAuthorization("Tenant Admin");

        // Searchable grid (Email, Subject, Initiated By, Message ID, event type).
        sendGrid.MapPost("GetEvents", async (HttpRequest request, DataStore store) =>
        {
            var (_, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            Mailer.SendDue(store);
            return Grid(store.All<SendGridEventViewModel>(Mailer.Events), filter);
        });

        // The events of one message, oldest first.
        sendGrid.MapGet("GetMessageEvents/{messageId}", (DataStore store, string messageId) =>
        {
            Mailer.SendDue(store);
            return ApiResults.Json(store.All<SendGridEventViewModel>(Mailer.Events)
                .Where(e => e.MessageId == messageId)
                .OrderBy(e => e.Timestamp)
                .ToList());
        });
    }
}
