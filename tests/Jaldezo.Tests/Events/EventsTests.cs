/*
 * Tests running events as secretary or admin through the client services against the test server.
 * The tests check results by reading them back through the same services. Two tests render
 * components with bUnit, and one fetches generated files over a signed-in HTTP client. NewEvent
 * builds a complete event edit model at a given facility, so tests can add events of their own
 * next to the seeded data. Rights depend on the caller: a secretary sees and saves only events at
 * their own facility, while the admin sees every facility.
 */
using System.Security.Claims;
using Bunit;
using Jaldezo.Client.Components.EventSplashes;
using Jaldezo.Client.Pages.Events;
using Jaldezo.Client.Services.Api.Address;
using Jaldezo.Client.Services.Api.DogSplashes;
using Jaldezo.Client.Services.Api.EventImages;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.EventSplashes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.EventImages;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.EventSplashes;
using Jaldezo.Tests.Infrastructure;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Events;

/// <summary>Running events: the event list and editor, duplication, splashes, images, printouts, address search.</summary>
public class EventsTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    private const string Spring = "event-spring-2026";

    /// <summary>
    /// Fills every field the event editor needs, for a two-day event with a registration window
    /// before it. The tests vary the name, facility and secretary, and a null name triggers
    /// validation.
    /// </summary>
    private static EventEditModel NewEvent(string name, string facilityId, string secretaryId) => new()
    {
        Name = name, FacilityId = facilityId, SecretaryUserId = secretaryId, SeasonId = "season-2026", StatSeasonId = "season-2026",
        StartDate = new DateOnly(2026, 9, 12), EndDate = new DateOnly(2026, 9, 13),
        RegistrationOpenDate = new DateTime(2026, 7, 4), RegistrationDeadline = new DateTime(2026, 8, 29),
        Address1 = "400 River Rd", City = "Austin", State = "TX", Zip = "78703", Country = Country.US,
        PricePerSplash = 25, PreRegPrice = 20, SplashFee = 3, Latitude = 30.2849, Longitude = -97.7841,
    };

    /// <summary>
    /// First page of 50 events, optionally narrowed by search text.
    /// </summary>
    private static EventGridFilterModel Filter(string search = null) =>
        new() { SearchText = search, DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 50 } };

    [Fact]
    public async Task A_secretary_lists_the_events_of_their_facilities_and_an_admin_all_of_them()
    {
        var secretary = await server.Service<EventService>(ServerFactory.Secretary).GetGridAsync(Filter());
        var admin = await server.Service<EventService>(ServerFactory.Admin).GetGridAsync(Filter());

        // Every event the secretary sees is at their own facility, while the admin also sees
        // events at another facility.
        Assert.All(secretary.CurrentPageData, e => Assert.Equal("Splash Point Dock", e.FacilityName));
        Assert.Contains(admin.CurrentPageData, e => e.FacilityName == "Lakeside Aquatic Center");
        Assert.Single((await server.Service<EventService>(ServerFactory.Admin).GetGridAsync(Filter("Winter Indoor"))).CurrentPageData);
    }

    [Fact]
    public async Task An_event_is_created_read_back_and_updated_and_its_nearby_overlap_is_a_conflict()
    {
        var events = server.Service<EventService>(ServerFactory.Secretary);
        var first = await events.AddAsync(NewEvent("Harvest Splash", "facility-splash-point", ServerFactory.Secretary));
        // Both events share facility, dates and location, so each overlaps the other.
        var second = await events.AddAsync(NewEvent("Harvest Splash II", "facility-splash-point", ServerFactory.Secretary));

        var stored = await events.GetByIdAsync(first.Data);
        stored.Description = "Two days of dock diving";
        // The model read back carries the facility name as well as its id; only Description
        // changes before saving.
        await events.UpdateAsync(stored);

        Assert.Equal("Two days of dock diving", (await events.GetByIdAsync(first.Data)).Description);
        Assert.Equal("Splash Point Dock", stored.FacilityName);
        // The first event's conflicts include the second, and the second's grid row lists the
        // first as an overlap.
        Assert.Contains(await events.GetEventConflicts(first.Data), c => c.Id == second.Data);
        var row = (await events.GetGridAsync(Filter("Harvest Splash II"))).CurrentPageData.Single();
        Assert.Contains(row.OverlapResult.Overlaps, o => o.Id == first.Data);
    }

    [Fact]
    public async Task Saving_without_a_required_field_or_at_another_facility_is_refused_with_field_errors()
    {
        var events = server.Service<EventService>(ServerFactory.Secretary);
        var unnamed = NewEvent(null, "facility-splash-point", ServerFactory.Secretary);
        // A facility other than the secretary's own is refused, with the error keyed FacilityId.
        var elsewhere = NewEvent("Not mine", "facility-lakeside", ServerFactory.Secretary);

        var noName = await events.AddAsync(unnamed);
        var notMine = await events.AddAsync(elsewhere);

        Assert.False(noName.HttpResponseMessage.IsSuccessStatusCode);
        Assert.Contains("Name", noName.ModelStateErrors.Keys);
        Assert.Contains("FacilityId", notMine.ModelStateErrors.Keys);
    }

    [Fact]
    public async Task Cancelling_and_deleting_an_event()
    {
        var events = server.Service<EventService>(ServerFactory.Admin);
        var id = (await events.AddAsync(NewEvent("Short-lived", "facility-lakeside", ServerFactory.Admin))).Data;
        var model = await events.GetByIdAsync(id);
        model.Status = EventStatus.Cancelled;

        await events.UpdateAsync(model);
        var cancelled = (await events.GetByIdAsync(id)).Status;
        await events.DeleteAsync(id);

        Assert.Equal(EventStatus.Cancelled, cancelled);
        // Once deleted, the event reads back as null rather than throwing.
        Assert.Null(await events.GetByIdAsync(id));
    }

    [Fact]
    public async Task A_duplicated_event_gets_its_splashes_generated_over_the_new_dates()
    {
        // Asks for three distance jump splashes, at most two per day, 1.5 hours apart from 9:00,
        // over both event days; the other splash types get no dates.
        var model = new DuplicateEventModel
        {
            Name = "Spring Splash 2027", SeasonId = "season-2026", StatSeasonId = "season-2026", FacilityId = "facility-splash-point",
            SecretaryUserId = ServerFactory.Secretary, StartDate = new DateOnly(2027, 4, 17), EndDate = new DateOnly(2027, 4, 18),
            RegistrationOpenDate = new DateTime(2027, 2, 1), RegistrationDeadline = new DateTime(2027, 4, 10),
            DistanceJumpCount = 3, DistanceJumpCapacity = 30, DistanceJumpsPerDay = 2, DistanceJumpInterval = 1.5m,
            DistanceJumpStartTime = new DateTime(2027, 1, 1, 9, 0, 0), DistanceJumpDates = [new DateOnly(2027, 4, 17), new DateOnly(2027, 4, 18)],
            AirRetrieveDates = [], HydroDashDates = [], AirRetrieveCapacity = 0, HydroDashCapacity = 0,
            AirRetrieveStartTime = new DateTime(2027, 1, 1, 9, 0, 0), HydroDashStartTime = new DateTime(2027, 1, 1, 9, 0, 0),
        };

        var id = (await server.Service<EventService>(ServerFactory.Secretary).AddDuplicateEventAsync(model)).Data;
        var splashes = await server.Service<EventSplashService>(ServerFactory.Secretary).GetByEventId(id);

        // Traced: day one gets 9:00 and 9:00 plus 1.5 h, which is 10:30, filling its two per day,
        // and the third goes to day two at 9:00. Each splash gets the capacity of 30.
        Assert.Equal([new DateTime(2027, 4, 17, 9, 0, 0), new DateTime(2027, 4, 17, 10, 30, 0), new DateTime(2027, 4, 18, 9, 0, 0)],
            splashes.Select(s => s.SplashDate));
        Assert.All(splashes, s => Assert.Equal(30, s.Capacity));
    }

    [Fact]
    public async Task Splash_sessions_are_added_edited_and_deleted_and_list_their_dogs()
    {
        var splashes = server.Service<EventSplashService>(ServerFactory.Secretary);
        var id = (await splashes.Add(new EventSplashEditModel
        {
            EventId = Spring, SplashType = SplashType.HydroDash, SplashDate = new DateTime(2026, 4, 18, 14, 0, 0), Capacity = 20, JudgeOneId = "judge-lee",
        })).Data;
        var model = await splashes.GetById(id);
        model.Label = "Saturday PM";
        await splashes.Update(model);

        // With ShowNotCheckedIn set, the grid lists the seeded splash's dogs that have not checked
        // in.
        var grid = await splashes.GetGrid(new EventSplashGridFilterModel { EventId = Spring, ShowNotCheckedIn = true });
        // The grid was read before the delete, so it still holds the new splash's row for the
        // checks below.
        await splashes.Delete(id);

        // The grid resolves JudgeOneId to the judge's display name and shows the Label set by the
        // update.
        Assert.Equal("Lee Chen", grid.Single(s => s.Id == id).JudgeOneName);
        Assert.Equal("Saturday PM", grid.Single(s => s.Id == id).Label);
        Assert.Contains(grid.Single(s => s.Id == "splash-spring-2026-1").DogSplashes, d => d.CallName == "Nova" && !d.IsCheckedIn);
        Assert.Null(await splashes.GetById(id));
    }

    [Fact]
    public async Task Entering_scores_stores_them_and_reports_the_title_earned_by_the_last_leg()
    {
        var splashes = server.Service<EventSplashService>(ServerFactory.Secretary);
        var dogSplashes = server.Service<DogSplashesService>(ServerFactory.Secretary);
        var row = (await splashes.GetGrid(new EventSplashGridFilterModel { EventId = Spring, ShowNotCheckedIn = true }))
            .Single(s => s.Id == "splash-spring-2026-1").DogSplashes.Single(d => d.Id == "dsplash-spring-nova-1");

        // Twelve inches is refused with an error keyed Jump1In, while the later value of 3 is
        // accepted.
        row.Jump1Ft = 50; row.Jump1In = 12;
        var invalid = await dogSplashes.UpdateDogSplashAndJumps(row);
        row.Jump1Ft = 12; row.Jump1In = 3; row.Score = "12' 3"; row.Division = "Junior";
        var first = await dogSplashes.UpdateDogSplashAndJumps(row);

        Assert.Contains("Jump1In", invalid.ModelStateErrors.Keys);
        // This score earns no title, so the update returns null data.
        Assert.Null(first.Data);
        var stored = (await splashes.GetGrid(new EventSplashGridFilterModel { EventId = Spring, ShowNotCheckedIn = true }))
            .Single(s => s.Id == "splash-spring-2026-1").DogSplashes.Single(d => d.Id == row.Id);
        Assert.Equal(("12' 3", "Junior", 12), (stored.Score, stored.Division, stored.Jump1Ft));
    }

    [Fact]
    public async Task A_hydro_dash_time_entered_in_the_score_grid_is_the_score_while_the_other_time_is_empty()
    {
        using var ctx = server.Pages(ServerFactory.Admin);
        var filter = new EventSplashGridFilterModel { EventId = "event-regional-2026", ShowNotCheckedIn = true };
        var splash = (await server.Service<EventSplashService>(ServerFactory.Admin).GetGrid(filter)).Single(s => s.Id == "splash-regional-2026-4");
        var grid = ctx.Render<EventSplashManualGridComponent>(p => p.Add(g => g.EventSplashModel, splash)
            .Add(g => g.EventSplashGridFilter, filter).Add(g => g.EventEditModel, new EventEditModel()));
        var bolt = splash.DogSplashes.Single(d => d.CallName == "Bolt");

        // Time1Changed runs on the component's dispatcher with the text as typed. It parses the
        // text into the decimal Time1 and keeps the text as the score, leaving Time2 null.
        await grid.InvokeAsync(() => grid.Instance.Time1Changed("12.345", bolt));

        Assert.Equal(("12.345", 12.345m, null), (bolt.Score, bolt.Time1, bolt.Time2));
    }

    [Fact]
    public async Task Event_images_are_added_made_primary_reordered_and_deleted()
    {
        var images = server.Service<EventImagesService>(ServerFactory.Secretary);
        var first = (await images.AddAsync(new EventImageEditModel { EventId = Spring, Url = "/a.png", OriginalFileName = "a.png" })).Data;
        var second = (await images.AddAsync(new EventImageEditModel { EventId = Spring, Url = "/b.png", OriginalFileName = "b.png" })).Data;

        // Marks the second image primary, then swaps the order so the second comes first.
        await images.UpdateAsync(new EventImageEditModel { Id = second, EventId = Spring, Order = 2, PrimaryImage = true });
        await images.UpdateImagesOrderAsync([new EventImageGridModel { Id = second, Order = 1 }, new EventImageGridModel { Id = first, Order = 2 }]);
        var listed = await images.GetImagesForEventAsync(Spring);
        await images.DeleteAsync(second);

        // The list comes back by Order, second first, with the second as primary.
        Assert.Equal([second, first], listed.Select(i => i.Id));
        Assert.Equal(("/b.png", true), (listed[0].Url, listed[0].PrimaryImage));
        // After the primary image is deleted, the remaining image is reported as primary.
        Assert.True((await images.GetImagesForEventAsync(Spring)).Single().PrimaryImage);
    }

    [Fact]
    public async Task Jump_cards_and_ribbon_labels_are_pdfs_and_a_splash_exports_to_xlsx()
    {
        var http = server.SignedIn(ServerFactory.Secretary);

        // An empty splashId still yields a file for the event.
        var cards = await http.GetByteArrayAsync($"api/Events/PrintJumpCards?id={Spring}&splashId=");
        var labels = await http.GetByteArrayAsync($"api/Events/PrintRibbonLabels?id={Spring}&splashId=splash-spring-2026-1");
        var sheet = await http.GetByteArrayAsync("api/EventSplashes/ExportToExcel?eventSplashId=splash-spring-2026-1");

        // The PDFs start with the PDF header, and the xlsx export starts with the ZIP signature,
        // since xlsx files are ZIP packages.
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(cards, 0, 4));
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(labels, 0, 4));
        Assert.Equal("PK", System.Text.Encoding.ASCII.GetString(sheet, 0, 2));
    }

    [Fact]
    public async Task The_judge_sheet_splits_a_splash_into_checked_in_and_not_checked_in_dogs()
    {
        // The sheet for one splash separates the dogs by check-in state and lists the division
        // bands.
        var sheet = await server.Service<EventService>(ServerFactory.Secretary).GetJudgeSheetAsync(Spring, "splash-spring-2026-1");

        Assert.Contains(sheet.CheckedIn, d => d.DogName == "Pip");
        Assert.Contains(sheet.NotCheckedIn, d => d.DogName == "Nova");
        Assert.Contains(sheet.Divisions, d => (d.Name, d.Start, d.End) == ("Master", 240m, 275.88m));
        // Read as inches, 275.88 is 22 × 12 + 11.88, and the expected text shows the fraction
        // dropped rather than rounded up.
        Assert.Equal("22' 11", sheet.Divisions.Single(d => d.Name == "Master").End.ToFeetInches(false));
        // The event's splash dropdown offers the second spring splash by its id.
        Assert.Contains(await server.Service<EventSplashService>(ServerFactory.Secretary).GetSplashesForEventAsync(Spring),
            s => s.Value == "splash-spring-2026-2");
    }

    [Fact]
    public void A_secretary_moving_from_their_own_event_to_anothers_sees_it_read_only()
    {
        using var ctx = server.Pages(ServerFactory.Secretary);
        // The NameIdentifier claim holds the secretary's user id; with it the page shows Delete
        // for the first event but not for the second.
        ctx.AddAuthorization().SetAuthorized("Sam Carter")
            .SetClaims(new Claim(ClaimTypes.NameIdentifier, ServerFactory.Secretary), new Claim("AccountType", "Secretary"));
        var page = ctx.Render<EventDetail>(p => p.Add(e => e.Id, "event-newyear-2027"));
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("button"), b => b.TextContent.Trim() == "Delete"), TimeSpan.FromSeconds(10));

        // Re-rendering with a new Id reuses the same component instance, so the page must drop
        // edit rights when its parameter changes rather than keep those of the first event.
        page.Render(p => p.Add(e => e.Id, "event-summer-2026"));

        page.WaitForAssertion(() => Assert.Contains("Summer Classic 2026", page.Markup), TimeSpan.FromSeconds(10));
        // Waits up to 5 seconds for the Delete button to disappear once the other event's name is
        // shown.
        page.WaitForAssertion(() => Assert.DoesNotContain(page.FindAll("button"), b => b.TextContent.Trim() == "Delete"), TimeSpan.FromSeconds(5));
    }

    [Fact]
    public async Task An_address_is_geocoded_from_the_gazetteer_and_a_point_named_by_its_nearest_place()
    {
        var addresses = server.Service<AddressService>(ServerFactory.Secretary);

        // A full street address resolves to its city, state and ZIP, a bare city name to a single
        // match, and an unknown place to an empty list.
        var street = await addresses.SearchAddress("400 River Rd Austin TX, 78703");
        var city = await addresses.SearchAddress("Round Rock");
        var none = await addresses.SearchAddress("Atlantis");
        // A point near the city is named after the nearest gazetteer place.
        var near = await addresses.AddressesFromLatLong(new GoogleMapsComponents.Maps.LatLngLiteral { Lat = 30.51, Lng = -97.67 });

        Assert.Equal("Austin, TX 78703", street.First().FormattedAddress);
        Assert.Equal("Round Rock, TX 78664", city.Single().FormattedAddress);
        Assert.Empty(none);
        Assert.Equal("Round Rock, TX 78664", near.First().FormattedAddress);
    }
}
