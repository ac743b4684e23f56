/*
 * Checks excuse-note review and deletion, and the per-user events-report filter. Each test calls
 * client services that sign in to the in-process server as a seeded user. Because IClassFixture
 * gives every test in the class one shared ServerFactory and store, changes such as denying
 * vetnote-rocket, deleting vetnote-bolt or saving a filter stay visible to the other tests here.
 */
using System.Net;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Client.Services.Api.VetNotes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.VetNotes;
using Jaldezo.Tests.Infrastructure;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Facilities;

/// <summary>/VetNotes (excuse-note review) and /Reports/Events.</summary>
public class ExcuseNotesAndReportTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// The expression-bodied property builds a new first-page, 25-row request on every read, so no
    /// two filter models share one.
    /// </summary>
    private static DataSourceRequest Page => new() { Page = 1, PageSize = 25 };

    [Fact]
    public async Task A_secretary_reviews_the_notes_of_their_events_and_the_review_is_kept()
    {
        var notes = server.Service<VetNoteService>(ServerFactory.Secretary);

        // IsSecretary = true limits the grid to the caller's events. The Admin's unscoped grid
        // just after it is the contrast that shows vetnote-bolt exists but is hidden from the
        // secretary.
        var mine = (await notes.GetGrid(new VetNoteGridFilterModel { IsSecretary = true, DataSourceRequest = Page })).CurrentPageData;
        var all = (await server.Service<VetNoteService>(ServerFactory.Admin).GetGrid(new VetNoteGridFilterModel { DataSourceRequest = Page })).CurrentPageData;
        // None of the dog, owner or event names asserted for the single result contains "grant",
        // so the search also matches some other field of the note.
        var searched = (await notes.GetGrid(new VetNoteGridFilterModel { IsSecretary = true, SearchText = "grant", DataSourceRequest = Page })).CurrentPageData;
        var note = await notes.GetById("vetnote-rocket");
        note.Status = VetNoteStatus.Denied;
        note.DenialReason = "The note is not signed.";
        await notes.Update(note);
        // Blanking DoctorName after the successful denial makes the second Update fail validation.
        // The re-read afterwards proves that the failed update kept the denial and the old doctor
        // name.
        note.DoctorName = "";
        var unnamed = await notes.Update(note);
        var kept = await notes.GetById("vetnote-rocket");

        // Assert.All also passes on an empty page, so this only proves vetnote-bolt is never
        // listed for the secretary.
        Assert.All(mine, n => Assert.DoesNotContain(n.Id, new[] { "vetnote-bolt" }));
        Assert.Contains(all, n => n.Id == "vetnote-bolt");
        Assert.Equal(("Rocket", "Casey Brooks", "Spring Splash 2026"), searched.Select(n => (n.DogName, n.UserName, n.EventName)).Single());
        Assert.Equal(HttpStatusCode.BadRequest, unnamed.HttpResponseMessage.StatusCode);
        Assert.Contains("DoctorName", unnamed.ModelStateErrors.Keys);
        Assert.Equal((VetNoteStatus.Denied, "The note is not signed.", "Dr. Alice Grant"), (kept.Status, kept.DenialReason, kept.DoctorName));
    }

    [Fact]
    public async Task Deleting_a_note_removes_it_and_the_profile_tab_lists_a_members_notes()
    {
        var notes = server.Service<VetNoteService>(ServerFactory.Admin);

        // Deleted as Admin. GetById on the removed id then answers null rather than throwing.
        await notes.Delete("vetnote-bolt");
        // The UserId filter is what the profile tab uses. The member still has other notes after
        // the deletion, while the guest has none.
        var ofMember = (await notes.GetGrid(new VetNoteGridFilterModel { UserId = ServerFactory.Member, DataSourceRequest = Page })).CurrentPageData;
        var ofGuest = (await notes.GetGrid(new VetNoteGridFilterModel { UserId = ServerFactory.Guest, DataSourceRequest = Page })).CurrentPageData;

        Assert.Null(await notes.GetById("vetnote-bolt"));
        Assert.NotEmpty(ofMember);
        Assert.DoesNotContain(ofMember, n => n.Id == "vetnote-bolt");
        Assert.Empty(ofGuest);
    }

    [Fact]
    public async Task The_events_report_filter_is_saved_per_user_and_narrows_the_report()
    {
        var users = server.Service<UserService>(ServerFactory.Admin);
        var events = server.Service<EventService>(ServerFactory.Admin);

        // Read before anything is saved, so an Admin with no stored filter gets null.
        var none = await users.GetEventReportFilter();
        // Only a facility and a start date are saved. The model read back is given a page request
        // before it drives the report grid.
        await users.SaveEventReportFilter(new EventReportGridFilterModel { FacilityId = "facility-lakeside", StartDate = new DateTime(2026, 7, 1) });
        var saved = await users.GetEventReportFilter();
        saved.DataSourceRequest = Page;
        var report = (await events.GetReportGridAsync(saved)).CurrentPageData;
        var everything = (await events.GetReportGridAsync(new EventReportGridFilterModel { DataSourceRequest = Page })).CurrentPageData;

        Assert.Null(none);
        // A second user still reads null after the Admin's save, which shows the filter is stored
        // per user.
        Assert.Null(await server.Service<UserService>(ServerFactory.Secretary).GetEventReportFilter());
        Assert.NotEmpty(report);
        // The saved start date is compared with each row's EndDate, so an event that started
        // earlier but ends on or after that day still passes.
        Assert.All(report, e => Assert.True(e.FacilityName == "Lakeside Aquatic Center" && e.EndDate >= new DateOnly(2026, 7, 1)));
        Assert.True(everything.Count > report.Count);
        Assert.Contains(everything, e => e.SeasonYear == 2025 && e.SecretaryName == "Sam Carter");
        Assert.Contains(everything, e => e.Name == "Summer Classic 2026" && e.Splashes == 4);
    }
}
