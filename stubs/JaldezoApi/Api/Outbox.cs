// Stand-in for the Jaldezo backend, which is not in this code base: e-mail and text messages are recorded, never sent.
using JaldezoApi.Store;

namespace JaldezoApi.Api;

/// <summary>
/// Records an outgoing message: an e-mail through the <see cref="Mailer"/> (so the e-mail history shows it),
/// a text message in the store's "RecordedMessages" collection.
/// </summary>
public static class Outbox
{
    public static string Record(DataStore store, string to, string subject, string body, string kind = "Email") =>
        kind == "Email"
            ? Mailer.Send(store, null, subject, body, to)
            : store.Add("RecordedMessages", new { Kind = kind, To = to, Subject = subject, Body = body, DateCreatedUtc = DateTime.UtcNow });
}
