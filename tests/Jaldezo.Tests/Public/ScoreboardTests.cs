/*
 * Covers the scoreboards a member sees: the event list filtered by season and event type, the
 * per-event scoreboard split into divisions, capturing placements as national invites, and the
 * qualifier scoreboard. Most tests call the client services directly; one renders the
 * ScoreboardEvents page with bUnit and renders it again with a new route parameter. The Scoreboard
 * helper fixes the event to one regional event, so the division, hydro-dash and invite checks all
 * read the same splashes.
 */
using Bunit;
using Jaldezo.Client.Pages.Scoreboards;
using Jaldezo.Client.Services.Api.Divisions;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.SplashJumps;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Helpers;
using Jaldezo.Shared.Models.Scoreboard;
using Jaldezo.Tests.Infrastructure;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Public;

/// <summary>/scoreboard/{type}, /scoreboard/event/{id}/{type}, /scoreboard/qualifier/event/{id}.</summary>
public class ScoreboardTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// Member-level read of one regional event's scoreboard for a given splash type and class.
    /// </summary>
    private Task<List<ScoreboardEventScoreModel>> Scoreboard(SplashType type, string dogClass) =>
        server.Service<SplashJumpService>(ServerFactory.Member).GetSplashesForScoreboardAsync(
            new ScoreboardSplashesFilter { EventId = "event-regional-2026", SplashType = type, Class = dogClass });

    [Theory]
    [InlineData("1", "season-2026", "event-summer-2026")]
    [InlineData("3", "season-2026", "event-regional-2026")]
    [InlineData("5", "season-2026", "event-nationals-2026")]
    [InlineData("3", "season-2025", null)]
    public async Task The_scoreboard_list_shows_a_seasons_events_of_the_menus_type(string stringType, string seasonId, string expected)
    {
        // The menu passes the type as a string; it is parsed to an int and cast to EventType, as
        // the page receives it.
        var type = (EventType)int.Parse(stringType);

        var grid = await server.Service<EventService>(ServerFactory.Member).GetScoreboardGridAsync(new ScoreboardEventFilterModel
        {
            SeasonId = seasonId, EventType = type, DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 25 },
        });

        // A null expectation means an empty page, otherwise exactly the one event id.
        Assert.Equal(expected == null ? [] : [expected], grid.CurrentPageData.Select(e => e.Id));
        // Ties the string "1" to EventType.Qualifier and rules it out for the other rows.
        Assert.Equal(stringType == "1", type == EventType.Qualifier);
    }

    [Fact]
    public void Choosing_another_type_in_the_menu_lists_that_types_events()
    {
        using var ctx = server.Pages(ServerFactory.Member);
        // Signs the rendered page in with the Member policy so its authorization checks pass.
        ctx.AddAuthorization().SetAuthorized("Casey Brooks").SetPolicies("Member");
        var page = ctx.Render<ScoreboardEvents>(p => p.Add(s => s.StringType, "1"));
        // The events load asynchronously, so the assertion is retried for up to ten seconds.
        page.WaitForAssertion(() => Assert.Contains("Summer Classic 2026", page.Markup), TimeSpan.FromSeconds(10));

        // Re-rendering with a new StringType only passes if the page reloads its events when the
        // parameter changes; otherwise the wait below times out.
        page.Render(p => p.Add(s => s.StringType, "3"));

        page.WaitForAssertion(() => Assert.Contains("Central Texas Regional 2026", page.Markup), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task An_event_scoreboard_places_each_dog_in_the_division_of_its_top_score()
    {
        // GetRegionalScoreboard needs the full division list to place each row.
        var divisions = await server.Service<DivisionService>(ServerFactory.Member).GetList();

        var open = await Scoreboard(SplashType.Distance, "Open");
        var lap = await Scoreboard(SplashType.Distance, "Lap");
        var hydro = await Scoreboard(SplashType.HydroDash, "Open");
        var elite = ScoreboardHelper.GetRegionalScoreboard(open, "Open", SplashType.Distance, divisions, "division-elite");

        // Rows arrive with division names rather than ids, in the order shown.
        Assert.Equal([("Bolt", "Elite"), ("Rocket", "Master"), ("Nova", "Senior")], open.Select(r => (r.CallName, r.Division)));
        var bolt = Assert.Single(elite);
        // TopScore is above both Score1 and Score2, so it is not taken from those two fields
        // alone.
        Assert.Equal((289.2m, 283.2m, 292.8m), (bolt.Score1, bolt.Score2, bolt.TopScore));
        Assert.Equal(("Pip", "Lap Junior"), (Assert.Single(lap).CallName, lap[0].Division));
        Assert.Equal(["Bolt", "Rocket"], ScoreboardHelper.GetRegionalScoreboard(hydro, "Open", SplashType.HydroDash, divisions, "division-hydro-dash")
            .OrderBy(r => r.Rank).Select(r => r.CallName));
        // A class with no splashes at the event yields an empty list rather than null.
        Assert.Empty(await Scoreboard(SplashType.Distance, "Veteran"));
    }

    [Fact]
    public async Task Saving_national_invites_invites_each_divisions_placed_dogs_once()
    {
        var events = server.Service<EventService>(ServerFactory.Admin);

        await events.CapturePlacementsAsync("event-regional-2026", "Open", SplashType.Distance);
        // Repeats the same capture as a raw GET; the reply "0" means no further invites were
        // created.
        var again = await server.SignedIn(ServerFactory.Admin).GetStringAsync(
            "api/Events/CapturePlacements?eventId=event-regional-2026&selectedClass=Open&splashType=Distance");

        Assert.All(await Scoreboard(SplashType.Distance, "Open"), r => Assert.True(r.HasNationalInvite));
        Assert.Equal("0", again);
        // Hydro-dash rows are untouched, so the capture is limited to the splash type it was
        // given.
        Assert.All(await Scoreboard(SplashType.HydroDash, "Open"), r => Assert.False(r.HasNationalInvite));
    }

    [Fact]
    public async Task A_qualifier_scoreboard_lists_each_scored_splash_with_the_dogs_season_qualification()
    {
        var rows = await server.Service<SplashJumpService>(ServerFactory.Member).GetSplashesForQualifierScoreboardAsync(
            new ScoreboardSplashesFilter { EventId = "event-summer-2026", SplashType = SplashType.Distance, Class = "Open" });

        // The qualifier scoreboard keeps one row per scored splash, so Rocket appears three times,
        // in ascending order of score.
        Assert.Equal(3, rows.Count(r => r.CallName == "Rocket"));
        Assert.True(rows.First(r => r.CallName == "Rocket").QualifiedDistanceJump);
        Assert.False(rows.First(r => r.CallName == "Nova").QualifiedDistanceJump);
        Assert.Equal([241.2m, 249.6m, 254.4m], rows.Where(r => r.CallName == "Rocket").Select(r => r.TopScore.Value));
    }
}
