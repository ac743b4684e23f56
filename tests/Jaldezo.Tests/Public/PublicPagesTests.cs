/*
 * Checks what an anonymous visitor can reach: the public event and facility grids with text, date
 * and distance filters, the address lookup, and the event, schedule and facility details. Every
 * client is built with a null user id, so SignedIn skips the sign-in request. The event page is
 * rendered with bunit and given an empty authorization state. Filter builds each grid request as
 * page 1 of 10, and the assertions compare returned ids, names or markup against the server's
 * prepared events and facilities.
 */
using Bunit;
using GoogleMapsComponents.Maps;
using Jaldezo.Client.Pages.Events;
using Jaldezo.Client.Services.Api.Address;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.EventSplashes;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Services.Api.Watchlists;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Address;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Tests.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Public;

/// <summary>/public/events, /public/event/{id}, /public/facilities, /public/facility/{id}: all read anonymously.</summary>
public class PublicPagesTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// A fixed point used as the search origin for the distance filters.
    /// </summary>
    private static readonly AddressLocationModel Dallas = new() { Latitude = 32.7876, Longitude = -96.7994 };

    /// <summary>
    /// Every argument is optional, so a bare Filter() asks for page 1 of 10 with no criteria.
    /// </summary>
    private static EventGridFilterModel Filter(AddressLocationModel address = null, string distance = null, string text = null,
        DateOnly? start = null, DateOnly? end = null) => new()
    {
        Address = address, Distance = distance, SearchText = text, StartDate = start, EndDate = end,
        DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 10 },
    };

    /// <summary>
    /// A null user id gives an anonymous client, which is what the public grid is tested with.
    /// </summary>
    private async Task<string[]> PublicEvents(EventGridFilterModel filter) =>
        (await server.Service<EventService>(null).GetPublicGrid(filter)).CurrentPageData.Select(e => e.Id).ToArray();

    [Fact]
    public async Task A_visitor_finds_public_events_by_text_dates_and_distance_from_an_address()
    {
        // A fixed "today" is passed as the start date, so the expected lists do not depend on the
        // real clock.
        var today = new DateOnly(2026, 12, 14);

        Assert.Equal(["event-winter-2026", "event-newyear-2027"], await PublicEvents(Filter(start: today)));
        Assert.Equal(["event-newyear-2027"], await PublicEvents(Filter(start: today, text: "new year")));
        Assert.Equal(["event-winter-2026"], await PublicEvents(Filter(start: today, end: new DateOnly(2026, 12, 31))));
        // Within 100 of the point nothing matches. Within 500 both events match, and each lies 150
        // to 250 away, between the two radii.
        Assert.Empty(await PublicEvents(Filter(Dallas, "100", start: today)));
        var near = (await server.Service<EventService>(null).GetPublicGrid(Filter(Dallas, "500", start: today))).CurrentPageData;
        Assert.Equal(2, near.Count);
        Assert.All(near, e => Assert.InRange(e.Distance, 150, 250));
    }

    [Fact]
    public async Task The_address_box_geocodes_typed_text_and_the_browser_position()
    {
        var address = server.Service<AddressService>(null);

        var found = await address.SearchAddress("round rock");
        // A browser position close to the Dallas point resolves first to the Dallas address.
        var nearest = await address.AddressesFromLatLong(new LatLngLiteral { Lat = 32.8, Lng = -96.8 });

        Assert.Equal("Round Rock, TX 78664", Assert.Single(found).FormattedAddress);
        // Text that matches nothing gives an empty list, not an error.
        Assert.Empty(await address.SearchAddress("Atlantis"));
        Assert.Equal("Dallas, TX 75201", nearest.First().FormattedAddress);
    }

    [Fact]
    public async Task A_visitor_reads_an_events_details_schedule_and_facility_and_is_neither_registered_nor_watching()
    {
        var client = server.Client(null);

        var e = await client.GetRequiredService<EventService>().GetByIdAsync("event-newyear-2027");
        var splashes = await client.GetRequiredService<EventSplashService>().GetByEventId(e.Id);
        var facility = await client.GetRequiredService<FacilityService>().GetById(e.FacilityId);

        Assert.Equal("New Year Splash 2027", e.Name);
        Assert.Equal("Splash Point waiver", Assert.Single(e.EventFacilityFiles).Name);
        Assert.Equal(["splash-newyear-2027-1", "splash-newyear-2027-2"], splashes.Select(s => s.Id));
        Assert.Equal("splashpoint@mail.example", facility.Email);
        // An anonymous visitor is reported as neither registered for the event nor watching it,
        // rather than refused.
        Assert.False(await client.GetRequiredService<EventRegistrationService>().IsRegisteredForEventAsync(e.Id));
        Assert.False(await client.GetRequiredService<WatchlistService>().IsEventWatched(e.Id));
        // An unknown event id gives null.
        Assert.Null(await client.GetRequiredService<EventService>().GetByIdAsync("no-such-event"));
    }

    [Fact]
    public void An_unknown_event_shows_an_empty_event_page()
    {
        using var ctx = server.Pages(null);
        ctx.AddAuthorization();

        // The id matches no event, yet the page must still render its static pricing text.
        var page = ctx.Render<EventPublicPage>(p => p.Add(e => e.EventId, "event-none"));

        page.WaitForAssertion(() => Assert.Contains("Price per splash for this event", page.Markup), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public void An_events_page_gives_its_day_of_show_splash_limit_and_a_championship_its_qualifying_jump_counts()
    {
        using var ctx = server.Pages(null);
        ctx.AddAuthorization();

        var regular = ctx.Render<EventPublicPage>(p => p.Add(e => e.EventId, "event-spring-2026"));
        var nationals = ctx.Render<EventPublicPage>(p => p.Add(e => e.EventId, "event-nationals-2026"));

        // Each page waits for its own text: a regular event shows its per-splash dog limit, and
        // the championship shows its qualifying jump counts.
        regular.WaitForAssertion(() => Assert.Contains("40 dogs per Splash (Distance Jump)", regular.Markup), TimeSpan.FromSeconds(10));
        nationals.WaitForAssertion(() => Assert.Contains("(6 for Distance Jump or 4 for Air Retrieve)", nationals.Markup), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task A_visitor_finds_facilities_by_distance_and_sees_a_facilitys_events()
    {
        var client = server.Client(null);
        var facilities = client.GetRequiredService<FacilityService>();

        var all = await facilities.GetPublicGrid(Filter());
        // A 100 radius around the Dallas point excludes both facilities, so the page comes back
        // empty.
        var nearDallas = await facilities.GetPublicGrid(Filter(Dallas, "100"));
        var events = await client.GetRequiredService<EventService>().GetByFacilityId("facility-lakeside");

        Assert.Equal(["Lakeside Aquatic Center", "Splash Point Dock"], all.CurrentPageData.Select(f => f.Name));
        Assert.Equal(LocationType.Indoor, all.CurrentPageData[0].LocationType);
        Assert.Empty(nearDallas.CurrentPageData);
        // The facility's events are expected in exactly this order.
        Assert.Equal(["event-winter-2026", "event-regional-2026", "event-summer-2026"], events.Select(e => e.Id));
    }
}
