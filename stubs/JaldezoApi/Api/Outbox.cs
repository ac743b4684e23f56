// Stand-in for Twilio, the outside text-message service: text messages are recorded, never sent.
using JaldezoApi.Store;

namespace JaldezoApi.Api;

/// <summary>Records an outgoing text message in the store's "RecordedMessages" collection (e-mail goes through Store/Mailer).</summary>
public static class Outbox
{
    public static string Record(DataStore store, string to, string subject, string body, string kind = "Text") =>
        store.Add("RecordedMessages", new { Kind = kind, To = to, Subject = subject, Body = body, DateCreatedUtc = DateTime.UtcNow });
}
