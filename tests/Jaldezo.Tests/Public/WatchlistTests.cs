/*
 * Drives the watchlist API as different signed-in roles: watching, editing and unwatching an
 * event, watching a facility, deleting entries, and seeding a new watch from the user's last
 * options. Option models come from the PreviousWatched...Settings calls, are edited and sent back
 * through WatchEvent, which both adds a watch and, given a loaded model, updates it, as the first
 * test shows by keeping the same row id.
 */
using System.Net;
using Jaldezo.Client.Services.Api.Watchlists;
using Jaldezo.Shared.Models.Watchlists;
using Jaldezo.Tests.Infrastructure;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Public;

/// <summary>Watch / unwatch from the public pages (WatchlistOptionsConfirmModal) and /Watchlist.</summary>
public class WatchlistTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// First page of up to 25 rows, enough for the single rows the tests expect.
    /// </summary>
    private static readonly WatchlistEventGridFilterModel All = new() { DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 25 } };

    [Fact]
    public async Task A_member_watches_an_event_edits_its_options_and_unwatches_it()
    {
        var watchlists = server.Service<WatchlistService>(ServerFactory.Secretary);

        // Starting from the previous settings keeps the user's other notification choices; only
        // the event and Sms are changed.
        var options = await watchlists.PreviousWatchedEventSettings();
        options.EventId = "event-newyear-2027";
        options.Sms = false;
        Assert.True((await watchlists.WatchEvent(options)).Data);
        var row = Assert.Single((await watchlists.GetWatchedEventsGrid(All)).CurrentPageData);
        var saved = await watchlists.GetById(row.Id);
        saved.NotifyPriorToEventStart = false;
        // Sending the loaded model back updates that watch instead of adding a second one, as the
        // same Id below confirms.
        await watchlists.WatchEvent(saved);

        Assert.Equal(("New Year Splash 2027", "Splash Point Dock", false), (row.EventName, row.FacilityName, row.Sms));
        Assert.True(await watchlists.IsEventWatched("event-newyear-2027"));
        var edited = Assert.Single((await watchlists.GetWatchedEventsGrid(All)).CurrentPageData);
        Assert.Equal((row.Id, false), (edited.Id, edited.NotifyPriorToEventStart));
        // Unwatching is keyed by event id, not by the watchlist row id.
        Assert.True(await watchlists.UnwatchEvent("event-newyear-2027"));
        Assert.False(await watchlists.IsEventWatched("event-newyear-2027"));
    }

    [Fact]
    public async Task A_new_watch_starts_from_the_users_last_options_of_that_kind()
    {
        var watchlists = server.Service<WatchlistService>(ServerFactory.Member);

        var previous = await watchlists.PreviousWatchedFacilitySettings();
        var fresh = await server.Service<WatchlistService>(ServerFactory.Guest).PreviousWatchedEventSettings();

        // The seeded facility options carry no watchlist or facility id, so saving them creates a
        // new watch, while the Sms and Email choices are carried over.
        Assert.Equal((null, null, false, true), (previous.WatchlistId, previous.FacilityId, previous.Sms, previous.Email));
        // The guest's seeded event options have Sms, Email and NotifyOnUpdate all switched on.
        Assert.True(fresh.Sms && fresh.Email && fresh.NotifyOnUpdate);
    }

    [Fact]
    public async Task A_member_watches_a_facility_and_removes_entries_on_the_watchlist_page()
    {
        var watchlists = server.Service<WatchlistService>(ServerFactory.Admin);

        await watchlists.WatchFacility(new WatchlistOptionsModel { FacilityId = "facility-splash-point" });
        var row = Assert.Single((await watchlists.GetWatchedFacilitiesGrid(All)).CurrentPageData);
        // The watchlist page deletes by the row id from the grid.
        var deleted = await watchlists.Delete(row.Id);

        // NumberOfEvents counts the events at the watched facility.
        Assert.Equal(("Splash Point Dock", "Austin, TX", 4), (row.FacilityName, row.Location, row.NumberOfEvents));
        Assert.True(deleted.HttpResponseMessage.IsSuccessStatusCode);
        Assert.Empty((await watchlists.GetWatchedFacilitiesGrid(All)).CurrentPageData);
        Assert.False(await watchlists.IsFacilityWatched("facility-splash-point"));
    }

    [Fact]
    public async Task Others_entries_and_missing_targets_are_refused()
    {
        var guest = server.Service<WatchlistService>(ServerFactory.Guest);

        var othersDelete = await guest.Delete("watch-member-lakeside");
        var missing = await guest.WatchEvent(new WatchlistOptionsModel { EventId = "no-such-event" });

        // Deleting another user's entry answers NotFound, and reading it returns null, so it looks
        // absent rather than forbidden.
        Assert.Equal(HttpStatusCode.NotFound, othersDelete.HttpResponseMessage.StatusCode);
        Assert.Null(await guest.GetById("watch-member-lakeside"));
        // Watching an unknown event fails with a model-state error keyed on EventId.
        Assert.Contains("EventId", missing.ModelStateErrors.Keys);
        // The refused delete leaves the member's own watch in place.
        Assert.True(await server.Service<WatchlistService>(ServerFactory.Member).IsFacilityWatched("facility-lakeside"));
    }
}
