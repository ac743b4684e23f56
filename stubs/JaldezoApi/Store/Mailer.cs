// Stand-in for SendGrid, the outside e-mail service: records each message it would send; nothing leaves the machine.
using System.Security.Claims;
using System.Text.Json.Nodes;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Sendgrid;
using SharedClaimType = Jaldezo.Shared.Constants.Authentication.ClaimType;

namespace JaldezoApi.Store;

/// <summary>One addressee of a message.</summary>
public record MailRecipient(string Email, string Name = null);

/// <summary>
/// Every e-mail the server sends goes through here. A message is recorded in the store's "MailMessages"
/// collection (Id = message id, Subject, Body, Recipients, Attachments, InitiatedBy..., Status "Sent",
/// "Scheduled" or "Canceled", SendAtUtc); when it goes out, one delivery event per recipient is added to
/// "SendGridEvents" (rows shaped as SendGridEventViewModel, EventType "Processed"), which the e-mail
/// history lists. A scheduled message goes out at the first call after its time (see <see cref="SendDue"/>).
/// </summary>
public static class Mailer
{
    public const string Messages = "MailMessages";
    public const string Events = "SendGridEvents";

    /// <summary>Sends a message now; returns its message id.</summary>
    /// <param name="sender">the signed-in user who caused the send (null: the system).</param>
    /// <param name="attachments">names or URLs of attached files, kept with the message.</param>
    public static string Send(DataStore store, ClaimsPrincipal sender, string subject, string body,
        IEnumerable<MailRecipient> to, IEnumerable<string> attachments = null)
    {
        var id = Record(store, sender, subject, body, to, attachments, "Sent", DateTime.UtcNow);
        AddEvents(store, store.Get(Messages, id));
        return id;
    }

    /// <summary>Sends a message now to addresses without names.</summary>
    public static string Send(DataStore store, ClaimsPrincipal sender, string subject, string body, params string[] to) =>
        Send(store, sender, subject, body, to.Select(email => new MailRecipient(email)));

    /// <summary>Schedules a message for a time (UTC); returns its batch id, which <see cref="Cancel"/> takes.</summary>
    public static string Schedule(DataStore store, ClaimsPrincipal sender, string subject, string body,
        IEnumerable<MailRecipient> to, DateTime sendAtUtc, IEnumerable<string> attachments = null) =>
        Record(store, sender, subject, body, to, attachments, "Scheduled", sendAtUtc);

    /// <summary>Cancels a scheduled message that has not gone out; false when there is none such.</summary>
    public static bool Cancel(DataStore store, string batchId)
    {
        SendDue(store);
        var message = store.Get(Messages, batchId);
        if (message == null || message["Status"]?.GetValue<string>() != "Scheduled")
        {
            return false;
        }
        return store.Update(Messages, new JsonObject { ["Id"] = batchId, ["Status"] = "Canceled" });
    }

    /// <summary>The status of a message: "Sent", "Scheduled", "Canceled", or null when there is none.</summary>
    public static string Status(DataStore store, string messageId)
    {
        SendDue(store);
        return store.Get(Messages, messageId)?["Status"]?.GetValue<string>();
    }

    /// <summary>Sends the scheduled messages whose time has come.</summary>
    public static void SendDue(DataStore store)
    {
        foreach (var message in store.All(Messages).Where(m => m["Status"]?.GetValue<string>() == "Scheduled"
                     && m["SendAtUtc"]?.GetValue<DateTime>() <= DateTime.UtcNow))
        {
            if (store.Update(Messages, new JsonObject { ["Id"] = DataStore.IdOf(message), ["Status"] = "Sent" }))
            {
                AddEvents(store, message);
            }
        }
    }

    private static string Record(DataStore store, ClaimsPrincipal sender, string subject, string body,
        IEnumerable<MailRecipient> to, IEnumerable<string> attachments, string status, DateTime sendAtUtc)
    {
        var recipients = new JsonArray();
        foreach (var recipient in to.Where(r => !string.IsNullOrWhiteSpace(r?.Email)).DistinctBy(r => r.Email.Trim().ToLowerInvariant()))
        {
            recipients.Add(new JsonObject { ["Email"] = recipient.Email.Trim(), ["Name"] = recipient.Name });
        }

        return store.Add(Messages, new JsonObject
        {
            ["DateCreatedUtc"] = DateTime.UtcNow,
            ["Subject"] = subject,
            ["Body"] = body,
            ["Recipients"] = recipients,
            ["Attachments"] = new JsonArray((attachments ?? []).Select(a => (JsonNode)a).ToArray()),
            ["InitiatedByUserId"] = sender?.GetId(),
            ["InitiatedByUserName"] = sender?.FindFirst(ClaimTypes.Name)?.Value,
            ["TenantId"] = sender?.FindFirst(SharedClaimType.TenantId)?.Value,
            ["Status"] = status,
            ["SendAtUtc"] = sendAtUtc,
        });
    }

    private static void AddEvents(DataStore store, JsonObject message)
    {
        var messageId = DataStore.IdOf(message);
        foreach (var recipient in message["Recipients"]!.AsArray())
        {
            store.Add(Events, new SendGridEventViewModel
            {
                DateCreatedUtc = DateTime.UtcNow,
                IsActive = true,
                TenantId = message["TenantId"]?.GetValue<string>(),
                Email = recipient!["Email"]!.GetValue<string>(),
                EventType = nameof(EventType.Processed),
                MessageId = messageId,
                InternalMessageId = messageId,
                Timestamp = message["SendAtUtc"]!.GetValue<DateTime>(),
                Subject = message["Subject"]?.GetValue<string>(),
                InitiatedByUserId = message["InitiatedByUserId"]?.GetValue<string>(),
                InitiatedByUserName = message["InitiatedByUserName"]?.GetValue<string>(),
            });
        }
    }
}
