/*
 * Drives the administrators' dog workflows from end to end. Each test takes client API services
 * signed in as a role from ServerFactory and calls them against the in-process server. It then
 * checks both the answers and the rows in the server's DataStore, which the api alias reaches in
 * the server assembly. Two tests also render Blazor pages with bUnit against the same server and
 * wait for their markup. xUnit builds one ServerFactory for the whole class, so every test shares
 * its server and store. Where another test's writes could shift a count, the expected value is
 * computed from the store or bounded instead of fixed.
 */
extern alias api;
using System.Net;
using Bunit;
using System.Text.Json.Nodes;
using Bunit;
using Jaldezo.Client.Pages.Dogs;
using Jaldezo.Client.Services.Api.ClassChanges;
using Jaldezo.Client.Services.Api.DogHeights;
using Jaldezo.Client.Services.Api.DogInvites;
using Jaldezo.Client.Services.Api.DogOwners;
using Jaldezo.Client.Services.Api.DogRegistrations;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Client.Services.Api.DogTitles;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Judges;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.ClassChanges;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.DogInvites;
using Jaldezo.Shared.Models.DogOwners;
using Jaldezo.Shared.Models.DogRegistrations;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Tests.Infrastructure;
using api::JaldezoApi.Store;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Dogs;

/// <summary>The administrators' dog jobs, through the client's services against the in-process server.</summary>
public class AdminDogsTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// A client service of type T that acts as the fixture's Admin account, so each call reaches
    /// the server with admin rights.
    /// </summary>
    private T Admin<T>() => server.Service<T>(ServerFactory.Admin);
    /// <summary>
    /// The server's own store, taken from its service container, lets a test seed rows with Add or
    /// read back what the API saved without going through the API.
    /// </summary>
    private DataStore Store => server.Services.GetRequiredService<DataStore>();
    /// <summary>
    /// Expression-bodied, so every read builds a new first-page request of 25 rows, and no test can
    /// change the request another test uses.
    /// </summary>
    private static DataSourceRequest Page => new() { Page = 1, PageSize = 25 };

    [Fact]
    public async Task Dogs_list_searches_by_name_or_number_and_keeps_each_users_filter()
    {
        // Adds a dog with Banned status so the rendered list must show it, which proves the page
        // lists banned dogs too.
        var dogs = Admin<DogService>();
        await dogs.Add(new DogEditModel { CallName = "Outcast", Sex = "M", BreedId = "breed-lab", DogStatus = DogStatus.Banned });
        using var ctx = server.Pages(ServerFactory.Admin);
        ctx.AddAuthorization().SetAuthorized("Morgan Reyes").SetPolicies("Tenant Admin");
        var page = ctx.Render<Jaldezo.Client.Pages.Dogs.DogsPage>();
        // The page loads its grid asynchronously, so the assertion is retried for up to ten
        // seconds until the markup holds the new dog.
        page.WaitForAssertion(() => Assert.Contains("Outcast", page.Markup), TimeSpan.FromSeconds(10));

        // "1002" must match Nova alone by number, while "brooks" must match dogs through their
        // owner's name, giving both Nova and Rocket.
        var byNumber = await dogs.GetGrid(new DogGridFilterModel { SearchText = "1002", DataSourceRequest = Page });
        var byOwner = await dogs.GetGrid(new DogGridFilterModel { SearchText = "brooks", DataSourceRequest = Page });
        // Stores the admin's own saved grid filter, read back below for the admin and for a
        // different account.
        await dogs.SaveFilterAsync(new DogGridFilterModel { SearchText = "pip", DataSourceRequest = Page });

        Assert.Equal(["Nova"], byNumber.CurrentPageData.Select(d => d.CallName));
        // Order() sorts the names because the grid's own order is not what the test checks.
        Assert.Equal(["Nova", "Rocket"], byOwner.CurrentPageData.Select(d => d.CallName).Order());
        Assert.True(byOwner.CurrentPageData.Single(d => d.CallName == "Rocket").VerifiedHeight);
        Assert.Equal("pip", (await dogs.GetFilterAsync()).SearchText);
        // A SystemAdmin has saved nothing, so null here shows the saved filter is kept per user
        // and not shared.
        Assert.Null(await server.Service<DogService>(ServerFactory.SystemAdmin).GetFilterAsync());
    }

    [Fact]
    public async Task A_dog_is_created_with_the_next_number_edited_and_deleted_and_a_missing_name_is_refused()
    {
        var dogs = Admin<DogService>();

        // Add answers a failed validation as a result, not an exception, so the missing CallName
        // can be checked through its status and ModelStateErrors.
        var invalid = await dogs.Add(new DogEditModel { Sex = "F", BreedId = "breed-lab" });
        // Data on a successful Add is the new dog's id, used for every later call.
        var id = (await dogs.Add(new DogEditModel { CallName = "Ripple", Sex = "F", BreedId = "breed-lab" })).Data;
        var created = await dogs.GetById(id);
        created.CallName = "Ripple II";
        await dogs.Update(created);
        var renamed = await dogs.GetById(id);
        await dogs.Delete(id);

        Assert.Equal(HttpStatusCode.BadRequest, invalid.HttpResponseMessage.StatusCode);
        Assert.Contains("CallName", invalid.ModelStateErrors.Keys);
        // A lower bound, not an exact number, because other tests in this class also add dogs and
        // take numbers in whatever order xUnit runs them.
        Assert.True(created.JaldezoId > 1004);
        Assert.Equal("Ripple II", renamed.CallName);
        // After Delete, GetById answers null instead of failing.
        Assert.Null(await dogs.GetById(id));
    }

    [Fact]
    public async Task Heights_are_verified_by_a_certified_judge_and_only_height_judges_are_offered()
    {
        var heights = Admin<DogHeightService>();

        // The judge dropdown for heights must offer only judges certified for heights, and Pat
        // Morgan is the only one expected.
        var judges = await Admin<JudgeService>().GetHeightJudgesDropdownAsync(new DataSourceRequestExtra { PageSize = 50 });
        await heights.Add(new DogHeightEditModel { DogId = "dog-bolt", IsActive = true, Height = 21.5m, JudgeId = "judge-pat", EventId = "event-summer-2026" });
        // Same dog and event but no JudgeId, and this add must be refused with a JudgeId error.
        var missingJudge = await heights.Add(new DogHeightEditModel { DogId = "dog-bolt", Height = 21.5m, EventId = "event-summer-2026" });
        var grid = await heights.GetGrid(new DogHeightGridFilterModel { DogId = "dog-bolt", DataSourceRequest = Page });
        var events = await Admin<EventService>().GetDropdownAsync(new DataSourceRequestExtra { PageSize = 50 });

        Assert.Equal(["Pat Morgan"], judges.Data.Select(j => j.Name));
        Assert.Contains("JudgeId", missingJudge.ModelStateErrors.Keys);
        // The grid resolves the stored judge and event ids to names and marks the judged height as
        // verified.
        Assert.Contains(grid.CurrentPageData, h => h.Verified && h.JudgeName == "Pat Morgan" && h.EventName == "Summer Classic 2026");
        // Total counts every event in the store, not only the page, so a PageSize of 50 still
        // gives the full count.
        Assert.Equal(Store.All("Events").Count, events.Total);
    }

    [Fact]
    public async Task Registrations_answer_their_id_and_list_under_the_dog()
    {
        var registrations = Admin<DogRegistrationService>();

        // Add answers the saved registration itself, so its Id can be matched with the grid row.
        var added = await registrations.Add(new DogRegistrationEditModel { DogId = "dog-nova", RegistrationNumber = "CKC-77", RegistrationType = RegistrationType.CKC });
        var grid = await registrations.GetGrid(new DogRegistrationGridFilterModel { DogId = "dog-nova", DataSourceRequest = Page });

        Assert.False(added.Data.BreedHasChanged);
        Assert.Equal(added.Data.Id, grid.CurrentPageData.Single().Id);
        // Single() needs exactly one registration for Nova. The edit model never set IsActive, and
        // the grid must report the new one inactive.
        Assert.False(grid.CurrentPageData.Single().IsActive);
    }

    [Fact]
    public async Task Qualifiers_and_invites_name_their_event_and_sending_an_invite_records_an_email()
    {
        // The division is given as "Novice", and the grid must give back that name together with
        // the event's name and season.
        await Admin<QualifierService>().Add(new() { DogId = "dog-nova", SplashType = SplashType.AirRetrieve, EventId = "event-spring-2026", DivisionId = "Novice", Reason = QualifierReason.Top3, DateEarned = new DateTime(2026, 4, 19) });
        await Admin<DogInviteService>().Add(new DogInviteEditModel { DogId = "dog-nova", SplashType = SplashType.AirRetrieve, InviteId = "event-summer-2026", Reason = NationalInviteReason.OpenShow, SendInvite = true });

        var qualifiers = await Admin<QualifierService>().GetGrid(new() { DogId = "dog-nova", DataSourceRequest = Page });
        var invites = await Admin<DogInviteService>().GetGrid(new DogInvitesFilterModel { DogId = "dog-nova", DataSourceRequest = Page });
        // Nova's main grid row is fetched by its number to check the flags the qualifier and
        // invite set on the dog.
        var nova = (await Admin<DogService>().GetGrid(new DogGridFilterModel { SearchText = "1002", DataSourceRequest = Page })).CurrentPageData.Single();

        // Compares event name, season and division name as one tuple, so a failure shows all three
        // values together.
        Assert.Equal(("Spring Splash 2026", 2026, "Novice"), (qualifiers.CurrentPageData.Single().EventName, qualifiers.CurrentPageData.Single().Season, qualifiers.CurrentPageData.Single().DivisionName));
        Assert.Equal("Summer Classic 2026", invites.CurrentPageData.Single().EventName);
        Assert.True(nova.QualifiedAirRetrieve && nova.NationalsInviteAirRetrieve);
        // Sending the invite must leave a SendGridEvents row addressed to the member with Nova in
        // the subject. The test reads that mail record straight from the store.
        Assert.Contains(Store.All("SendGridEvents"), e => e["Email"]?.ToString() == "member@mail.example" && e["Subject"].ToString().Contains("Nova"));
    }

    [Fact]
    public async Task An_owner_is_linked_to_the_account_with_that_email_and_the_invite_is_recorded()
    {
        var owners = Admin<DogOwnerService>();

        // Only DogId is given, so validation must list each missing owner field. The keys are
        // sorted for a fixed order.
        var missing = await owners.Add(new DogOwnerEditModel { DogId = "dog-bolt" });
        await owners.Add(new DogOwnerEditModel { DogId = "dog-bolt", FirstName = "Casey", LastName = "Brooks", Email = "member@mail.example", OwnerType = DogOwnerType.Handler, SendInvite = true });
        var grid = await owners.GetGrid(new DogOwnerGridFilterModel { DogId = "dog-bolt", DataSourceRequest = Page });
        // The member's own dog list must now include Bolt, which shows the owner was linked by
        // email to the member's account.
        var memberDogs = await server.Service<DogService>(ServerFactory.Member).GetUserDogs();

        Assert.Equal(["Email", "FirstName", "LastName", "PhoneNumber"], missing.ModelStateErrors.Keys.Order());
        Assert.Contains(grid.CurrentPageData, o => o.Name == "Casey Brooks" && o.OwnerType == DogOwnerType.Handler);
        Assert.Contains(memberDogs, d => d.CallName == "Bolt");
        Assert.Contains(Store.All("SendGridEvents"), e => e["Subject"]?.ToString() == "You have been added to Bolt");
        // SendInvite is a request flag and must not be stored on any owner row, including rows
        // from earlier tests.
        Assert.All(Store.All("DogOwners"), o => Assert.Null(o["SendInvite"]));
    }

    [Fact]
    public async Task Title_progress_counts_the_legs_jumped_in_each_division_and_the_certificate_names_dog_and_title()
    {
        var titles = await Admin<DogTitleService>().GetTitlesWithProgressAsync(new DogDivisionFilterModel { DogId = "dog-rocket" });
        // Fetches the certificate PDF as raw bytes through a signed-in admin HttpClient, and
        // PdfPig then reads its text.
        var pdf = await server.SignedIn(ServerFactory.Admin).GetByteArrayAsync("api/DogTitles/GetTitlePdf?id=dogtitle-rocket-dj");
        using var document = UglyToad.PdfPig.PdfDocument.Open(pdf);

        // DJ needs five legs and Rocket has five. DateAwarded.Value throws if no award date is
        // stored, so the title must also be awarded.
        Assert.Equal((5, 5, new DateOnly(2026, 4, 18)), titles.Where(t => t.Title == "DJ").Select(t => (t.RequiredLegs, t.CurrentLegs, t.DateAwarded.Value)).Single());
        // DS has two legs and no DateEarned, so a title counted in progress but not reached has a
        // null date.
        Assert.Equal((2, (DateOnly?)null), titles.Where(t => t.Title == "DS").Select(t => (t.CurrentLegs, t.DateEarned)).Single());
        Assert.Equal(1, document.NumberOfPages);
        var text = document.GetPage(1).Text;
        Assert.Contains("Rocket", text);
        Assert.Contains("Dock Junior", text);
        // The certificate text must carry the dog's name, the title's full name and the award date
        // in ISO form.
        Assert.Contains("2026-04-18", text);
    }

    [Fact]
    public void The_jump_history_tab_shows_a_hydro_dash_time_as_a_time()
    {
        using var ctx = server.Pages(ServerFactory.Admin);
        ctx.AddAuthorization().SetAuthorized("Morgan Reyes").SetPolicies("Tenant Admin");
        // Renders the detail page for Rocket with Id passed as its parameter, against the admin's
        // server session.
        var page = ctx.Render<DogDetail>(p => p.Add(d => d.Id, "dog-rocket"));
        // First() throws until the tabs have rendered, so the click is retried inside
        // WaitForAssertion until the Jump History button exists.
        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Trim() == "Jump History").Click(), TimeSpan.FromSeconds(10));

        // A hydro dash time must appear as a time with three decimals, such as 7.800.
        page.WaitForAssertion(() => Assert.Contains("7.800", page.Markup), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Combining_two_ids_moves_the_second_dogs_records_to_the_first_and_removes_it()
    {
        var dogs = Admin<DogService>();
        var keep = await dogs.Add(new DogEditModel { CallName = "Keeper", Sex = "M", BreedId = "breed-lab" });
        var remove = await dogs.Add(new DogEditModel { CallName = "Duplicate", Sex = "M", BreedId = "breed-lab" });
        // The height goes on the duplicate with JudgeNotCertified set and no JudgeId, unlike the
        // refused add in the heights test. The later Single() shows it was saved.
        await Admin<DogHeightService>().Add(new DogHeightEditModel { DogId = remove.Data, Height = 19m, JudgeNotCertified = true, EventId = "event-fall-2025" });
        // Merging is keyed by the public JaldezoId, not the record id, so both dogs are read back
        // to get their numbers.
        await dogs.MergeDogsAsync(new MergeDogsModel { JaldezoIdToKeep = (await dogs.GetById(keep.Data)).JaldezoId, JaldezoIdToRemove = (await dogs.GetById(remove.Data)).JaldezoId });

        Assert.Null(await dogs.GetById(remove.Data));
        // Keeper had no heights of its own, so exactly one height means the duplicate's record
        // moved across.
        Assert.Single(await Admin<DogHeightService>().GetDogHeights(keep.Data));
    }

    [Fact]
    public async Task Approving_a_class_change_gives_the_dog_its_new_class_and_denying_only_records_it()
    {
        var changes = Admin<ClassChangeService>();
        // Pending class changes are seeded straight into the store as JSON rows, because the test
        // only reviews them through the API.
        Store.Add("ClassChanges", new JsonObject { ["Id"] = "cc-nova", ["DogId"] = "dog-nova", ["DogName"] = "Nova", ["CurrentClass"] = "Open", ["OldHeight"] = 18.5, ["NewHeight"] = 15.0 });
        Store.Add("ClassChanges", new JsonObject { ["Id"] = "cc-bolt", ["DogId"] = "dog-bolt", ["DogName"] = "Bolt", ["CurrentClass"] = "Open", ["OldHeight"] = 21.0, ["NewHeight"] = 12.0 });

        var pending = await changes.GetPendingById("cc-nova");
        await changes.ApproveAsync("cc-nova");
        await changes.DenyAsync("cc-bolt");
        var reviewed = await changes.GetGrid(new ClassChangeGridFilterModel { DataSourceRequest = Page });

        // Single() requires Nova to have exactly one height record, 18.5, the same as the seeded
        // OldHeight.
        Assert.Equal(18.5m, pending.DogHeights.Single().Height);
        // Approving must move Nova to Lap, in line with the seeded new height of 15.0, while
        // denying leaves Bolt in Open.
        Assert.Equal("Lap", (await Admin<DogService>().GetById("dog-nova")).Class);
        Assert.Equal("Open", (await Admin<DogService>().GetById("dog-bolt")).Class);
        Assert.False(reviewed.CurrentPageData.Single(c => c.Id == "cc-bolt").Confirmed);
        // ReviewedBy must hold the admin account's name, and a denied change must be recorded with
        // Confirmed false.
        Assert.Equal("Morgan Reyes", reviewed.CurrentPageData.Single(c => c.Id == "cc-nova").ReviewedBy);
        // Once approved, the change is no longer pending, so GetPendingById answers null.
        Assert.Null(await changes.GetPendingById("cc-nova"));
    }

    [Fact]
    public async Task The_no_show_report_counts_each_owners_missed_events_and_splashes()
    {
        // Searching "Casey" must leave one owner row, whose counts are checked against the store.
        var grid = await Admin<EventRegistrationService>().GetEventNoShowGrid(new NoShowFilterModel { SearchText = "Casey", DataSourceRequest = Page });

        // Expected values are rebuilt from the member's registrations in the store that are marked
        // EventNoShow or NoShow. For example, two such rows at one event with 2 and 3
        // pre-registered splashes give a NoShowCount of 1 and MissedSplashes of 5.
        var noShows = Store.All("EventRegistrations").Where(r => r["UserId"]?.ToString() == ServerFactory.Member && (r["EventNoShow"]?.GetValue<bool>() == true || r["NoShow"]?.GetValue<bool>() == true)).ToList();
        var casey = grid.CurrentPageData.Single();
        Assert.Equal(noShows.Select(r => r["EventId"].ToString()).Distinct().Count(), casey.NoShowCount);
        Assert.Equal(noShows.Sum(r => r["PreRegSplashes"]?.GetValue<int>() ?? 0), casey.MissedSplashes);
        Assert.Contains("Nova", casey.DogNames);
    }

    [Fact]
    public async Task The_dropped_splashes_report_sums_each_owners_dropped_splashes()
    {
        var grid = await Admin<EventRegistrationService>().GetDroppedSplashesGrid(new NoShowFilterModel { DataSourceRequest = Page });

        // The expected result uses every registration with dropped splashes, from any user.
        var dropped = Store.All("EventRegistrations").Where(r => (r["DroppedSplashes"]?.GetValue<int>() ?? 0) > 0).ToList();
        // One grid row per distinct user is expected. For example, user A dropping 2 and 3 on two
        // registrations and user B dropping 1 gives rows for A and B, with 6 in total.
        Assert.Equal(dropped.Select(r => r["UserId"]?.ToString()).Distinct().Order(), grid.CurrentPageData.Select(r => r.UserId).Order());
        Assert.Equal(dropped.Sum(r => r["DroppedSplashes"].GetValue<int>()), grid.CurrentPageData.Sum(r => r.DroppedSplashes));
    }
}
