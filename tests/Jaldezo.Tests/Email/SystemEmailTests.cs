/*
 * Tests the manage, edit and history pages for system emails through EmailTemplateService and
 * SendgridService as the admin, and reaches the API project's data store through an extern alias.
 * Draft creates an email, which tests then read back and change with UpdateSystemEmail: they add
 * recipients or an attachment and set Sending or Scheduled. A final read shows whether the server
 * sent, scheduled, cancelled or refused the email. Sending is observed through History, which
 * searches recorded send events, so each email gets its own name and subject to keep searches from
 * matching other data in the shared fixture. The last tests check the recipient lists the edit
 * page draws from and the history search.
 */
extern alias api;
using System.Net;
using System.Net.Http.Headers;
using System.Text.Json.Nodes;
using api::JaldezoApi.Store;
using Jaldezo.Client.Services.Api.EmailTemplates;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Judges;
using Jaldezo.Client.Services.Api.Sendgrid;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Emails;
using Jaldezo.Shared.Models.Sendgrid;
using Jaldezo.Tests.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Email;

/// <summary>/email/manage, /email/edit and /email/history through the services the pages call.</summary>
public class SystemEmailTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// One page of 50 rows, large enough for these searches to see every match.
    /// </summary>
    private static DataSourceRequest Page() => new() { Page = 1, PageSize = 50 };

    private EmailTemplateService Emails => server.Service<EmailTemplateService>(ServerFactory.Admin);

    private async Task<List<SystemEmailViewModel>> Grid(string text) =>
        (await Emails.GetSystemEmailsGrid(new SystemEmailFilterModel { SearchText = text, DataSourceRequest = Page() })).CurrentPageData;

    private async Task<List<SendGridEventViewModel>> History(string text) =>
        (await server.Service<SendgridService>(ServerFactory.Admin).GetEvents(new SendgridEventsGridFilterModel { SearchText = text, DataSourceRequest = Page() })).CurrentPageData;

    /// <summary>
    /// Creates a draft whose subject is the name plus " subject", with one target per address
    /// given. With no addresses the draft has no recipients, which the sending-rules test relies
    /// on. The new id is returned after a 200 is asserted.
    /// </summary>
    private async Task<string> Draft(string name, params string[] recipients)
    {
        var created = await Emails.CreateSystemEmail(new SystemEmailEditModel
        {
            InternalName = name, Subject = name + " subject", Body = "Body", Status = SystemEmailStatus.Draft,
            EmailTargets = recipients.Select(r => new SystemEmailTargetEditModel { EmailAddress = r }).ToList()
        });
        Assert.Equal(HttpStatusCode.OK, created.HttpResponseMessage.StatusCode);
        return created.Data;
    }

    [Fact]
    public async Task An_email_is_copied_into_a_new_draft_and_deleted()
    {
        // The copy of the spring email keeps its two recipients and starts as a draft, and the
        // grid finds it by the copied name.
        await Emails.CopySystemEmail("system-email-spring");

        var copy = Assert.Single(await Grid("Copy of Spring"));
        Assert.Equal(SystemEmailStatus.Draft, copy.DisplayStatus);
        Assert.Equal(2, copy.RecipientCount);

        Assert.Equal(HttpStatusCode.OK, (await Emails.DeleteSystemEmail(copy.Id)).HttpResponseMessage.StatusCode);
        Assert.Empty(await Grid("Copy of Spring"));
        // Deleting the copy leaves the source email in place.
        Assert.Single(await Grid("Spring Splash reminder"));
    }

    [Fact]
    public async Task A_draft_gets_recipients_and_an_attachment_then_is_sent_to_each_recipient()
    {
        // One admin client is used so the judge, registration and email services all act as the
        // same user.
        var client = server.Client(ServerFactory.Admin);
        var emails = client.GetRequiredService<EmailTemplateService>();
        var id = await Draft("Judges and registrants");
        var email = await emails.GetSystemEmailById(id);
        email.EmailTargets.AddRange((await client.GetRequiredService<JudgeService>().GetJudges())
            .Select(j => new SystemEmailTargetEditModel { EmailAddress = j.Email, FirstName = j.Name }));
        // The spring event's registration owners are added after the judges; across both lists the
        // grid later counts four recipients.
        email.EmailTargets.AddRange(await client.GetRequiredService<EventRegistrationService>().GetEventRegistrationOwnerEmails("event-spring-2026"));
        Assert.Equal(HttpStatusCode.OK, (await emails.UpdateSystemEmail(email)).HttpResponseMessage.StatusCode);

        // The upload body is the six UTF-8 bytes of "agenda", posted as a multipart file field;
        // the JSON reply supplies the file id and url that the attachment records.
        var upload = new MultipartFormDataContent { { new ByteArrayContent("agenda"u8.ToArray()) { Headers = { ContentType = new MediaTypeHeaderValue("text/plain") } }, "file", "agenda.txt" } };
        var file = JsonNode.Parse(await (await server.SignedIn(ServerFactory.Admin).PostAsync("api/file/UploadPublicFile", upload)).Content.ReadAsStringAsync())!;
        await emails.AddAttachment(new SystemEmailAttachmentEditModel { Id = Guid.NewGuid().ToString(), FileId = (string)file["id"], Url = (string)file["url"], SystemEmailId = id, OriginalFileName = "agenda" });
        // The stored size, 6, matches the byte count of the uploaded text.
        Assert.Equal(6, Assert.Single(await emails.GetAttachmentsBySystemEmailId(id)).FileSizeInBytes);

        email = await emails.GetSystemEmailById(id);
        // Saving with status Sending is what sends the email; the read right after already reports
        // Sent and not editable.
        email.Status = SystemEmailStatus.Sending;
        Assert.Equal(HttpStatusCode.OK, (await emails.UpdateSystemEmail(email)).HttpResponseMessage.StatusCode);

        email = await emails.GetSystemEmailById(id);
        Assert.Equal(SystemEmailStatus.Sent, email.Status);
        Assert.False(email.IsEditable);
        var row = Assert.Single(await Grid("Judges and registrants"));
        // The grid row counts four recipients and one attachment.
        Assert.Equal((4, 1), (row.RecipientCount, row.AttachmentCount));
        // History is searched by the draft's subject, its name plus " subject", and the addresses
        // are sorted so send order does not matter.
        Assert.Equal(["lee.chen@mail.example", "member@mail.example", "pat.morgan@mail.example", "secretary@mail.example"],
            (await History("Judges and registrants subject")).Select(e => e.Email).Order());
    }

    [Fact]
    public async Task A_scheduled_email_waits_for_its_time_and_can_be_cancelled_until_then()
    {
        var id = await Draft("Later", "member@mail.example");
        var email = await Emails.GetSystemEmailById(id);
        email.Status = SystemEmailStatus.Scheduled;
        // Two days ahead keeps the scheduled time in the future, which a Scheduled update
        // requires, as the sending-rules test shows.
        email.SentDate = DateTime.Now.AddDays(2);
        Assert.Equal(HttpStatusCode.OK, (await Emails.UpdateSystemEmail(email)).HttpResponseMessage.StatusCode);

        email = await Emails.GetSystemEmailById(id);
        Assert.Equal(SystemEmailStatus.Scheduled, email.Status);
        Assert.True(email.IsCancellable);
        Assert.Empty(await History("Later subject"));

        // Cancelling by the batch id succeeds once, a second call on the same batch returns false,
        // and the email ends up Canceled.
        Assert.True((await Emails.CancelScheduledEmail(email.SendgridBatchId)).Data);
        Assert.False((await Emails.CancelScheduledEmail(email.SendgridBatchId)).Data);
        Assert.Equal(SystemEmailStatus.Canceled, (await Emails.GetSystemEmailById(id)).Status);

        // The seeded e-mail scheduled for 2027: once its time has come it is sent.
        server.Services.GetRequiredService<DataStore>().Update(Mailer.Messages, new JsonObject { ["Id"] = "mail-season-2027", ["SendAtUtc"] = DateTime.UtcNow.AddMinutes(-1) });
        // The seeded message's send time has been moved a minute into the past directly in the
        // data store, without the service's future-time check, and the next read must report the
        // seeded email Sent with one history event.
        Assert.Equal(SystemEmailStatus.Sent, (await Emails.GetSystemEmailById("system-email-season")).Status);
        Assert.Equal("member@mail.example", Assert.Single(await History("Welcome to the new Jaldezo season")).Email);
        // The cancelled email still has no history after the seeded one goes out.
        Assert.Empty(await History("Later subject"));
    }

    [Fact]
    public async Task Sending_needs_recipients_scheduling_a_future_time_and_only_drafts_change()
    {
        var id = await Draft("Empty");
        var email = await Emails.GetSystemEmailById(id);
        email.Status = SystemEmailStatus.Sending;
        // With no targets, a Sending update is refused with an error keyed EmailTargets.
        Assert.Contains("EmailTargets", (await Emails.UpdateSystemEmail(email)).ModelStateErrors.Keys);

        email.EmailTargets.Add(new SystemEmailTargetEditModel { EmailAddress = "guest@mail.example" });
        email.Status = SystemEmailStatus.Scheduled;
        // An hour in the past breaks the future-time rule for Scheduled and is reported under
        // SentDate.
        email.SentDate = DateTime.Now.AddHours(-1);
        Assert.Contains("SentDate", (await Emails.UpdateSystemEmail(email)).ModelStateErrors.Keys);

        // Every update here is refused, so the same model is reused with one more field changed
        // each time.
        email.InternalName = null;
        Assert.Contains("InternalName", (await Emails.UpdateSystemEmail(email)).ModelStateErrors.Keys);

        var sent = await Emails.GetSystemEmailById("system-email-spring");
        sent.Status = SystemEmailStatus.Sending;
        // The spring email has already been sent; asking to send it again is refused with 400, and
        // its history still holds only its two events.
        var again = await Emails.UpdateSystemEmail(sent);
        Assert.Equal(HttpStatusCode.BadRequest, again.HttpResponseMessage.StatusCode);
        Assert.Equal(2, (await History("Spring Splash 2026")).Count);
    }

    [Fact]
    public async Task Recipient_lists_are_computed_from_the_store()
    {
        var client = server.Client(ServerFactory.Admin);
        var emails = client.GetRequiredService<EmailTemplateService>();

        // There is exactly one secretary address, paired with its facility's name.
        var secretary = Assert.Single(await emails.GetSecretaryEmails());
        Assert.Equal(("secretary@mail.example", "Splash Point Dock"), (secretary.EmailAddress, secretary.FacilityName));
        // Two facility ids give two addresses, in the order asserted.
        Assert.Equal(["admin@mail.example", "secretary@mail.example"],
            (await emails.GetFacilityEmails(["facility-lakeside", "facility-splash-point"])).Select(t => t.EmailAddress));
        var users = await emails.GetAllMemberEmails();
        Assert.Equal(5, users.Count);
        // The count endpoint agrees with the length of the full member list, five here.
        Assert.Equal(users.Count, await emails.GetAllMemberEmailCount());
        // The inactive judge is left out.
        Assert.DoesNotContain(await client.GetRequiredService<JudgeService>().GetJudges(), j => j.Email == "robin.hayes@mail.example");
        // The event picker lists the events (as the page asks: an empty request), then the owners of
        // the registered dogs, once each.
        var events = await client.GetRequiredService<EventService>().GetDropdownAsync(new DataSourceRequestExtra(new DataSourceRequest()));
        Assert.Contains(events.Data, e => e.Value == "event-summer-2026");
        Assert.Equal(["member@mail.example", "secretary@mail.example"],
            (await client.GetRequiredService<EventRegistrationService>().GetEventRegistrationOwnerEmails("event-summer-2026")).Select(t => t.EmailAddress).Order());
    }

    [Fact]
    public async Task History_search_narrows_and_a_message_lists_its_events()
    {
        // Searching by the message id rather than a subject finds both events of the spring
        // message, each carrying that message's subject.
        var events = await History("mail-spring-2026");
        Assert.Equal(2, events.Count);
        Assert.All(events, e => Assert.Equal("Spring Splash 2026 opens soon", e.Subject));

        // GetMessageEvents lists the same message's events by id, and the addresses are sorted so
        // event order does not matter.
        var messageEvents = await server.Service<SendgridService>(ServerFactory.Admin).GetMessageEvents("mail-spring-2026");
        Assert.Equal(["member@mail.example", "secretary@mail.example"], messageEvents.Select(e => e.Email).Order());
    }
}
