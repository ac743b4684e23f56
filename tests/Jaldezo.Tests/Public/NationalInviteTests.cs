/*
 * Exercises the admin national-invite flow through the client services: the per-division top-10
 * list for Open Distance splashes, saving those invites, and the top-25-percent list and its save.
 * The first test reads the top-10 rows and the existing-invite flag before saving, then saves and
 * reads them again, so its assertions compare the state on both sides of the save. Both tests
 * share one server through IClassFixture, so invites saved by one test stay in that server for
 * later reads.
 */
using Jaldezo.Client.Services.Api.DogInvites;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.SplashJumps;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.DogInvites;
using Jaldezo.Shared.Models.NationalInvites;
using Jaldezo.Tests.Infrastructure;
using Xunit;

namespace Jaldezo.Tests.Public;

/// <summary>/NationalInviteTop10 and /NationalInviteTop25 (Admin).</summary>
public class NationalInviteTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// Fixes class and splash type to Open and Distance, the same values as the filter passed to
    /// the save below, so the reads and the save cover the same rows.
    /// </summary>
    private Task<List<NationalInviteTop10Model>> Top10(string divisionId) =>
        server.Service<SplashJumpService>(ServerFactory.Admin).GetSplashesForNationalInviteTop10Async(
            new NationalInviteSplashesFilter { SplashType = SplashType.Distance, Class = "Open", DivisionId = divisionId });

    [Fact]
    public async Task The_division_top_10_invites_ranked_dogs_with_the_seasons_minimum_of_splashes()
    {
        var invites = server.Service<DogInviteService>(ServerFactory.Admin);
        var filter = new NationalInviteSplashesFilter { SplashType = SplashType.Distance, Class = "Open" };

        var championship = await server.Service<EventService>(ServerFactory.Admin).GetChampionshipForCurrentYear();
        var elite = Assert.Single(await Top10("division-elite"));
        var senior = Assert.Single(await Top10("division-senior"));
        // Read before the save so the test can show the flag going from false to true once the
        // save has run.
        var before = (await invites.HasExistingTop10InvitesAsync(filter)).Data;
        // The save returns the number of invites it created, as a string, in Data.
        var saved = await invites.SaveTop10InvitesAsync(filter);
        var boltInvites = await invites.GetGrid(new DogInvitesFilterModel { DogId = "dog-bolt", DataSourceRequest = new() { Page = 1, PageSize = 10 } });
        // Picks Bolt's invite whose reason is Top10 out of the grid and loads the full record to
        // check the stored division.
        var boltInvite = await invites.GetById(boltInvites.CurrentPageData.Single(i => i.Reason == NationalInviteReason.Top10).Id);

        Assert.Equal("event-nationals-2026", championship.Id); // the season's ChampionshipEventId
        // Bolt has six splashes and is flagged for an invite while Nova has five and is not, so
        // the season minimum lies above five and at most six.
        Assert.Equal(("Bolt", 1, 6, 290.8m, true), (elite.CallName, elite.Rank, elite.Count, elite.HighScoreAverage, elite.WillGetNationalInvite));
        Assert.Equal(("Nova", 5, false), (senior.CallName, senior.Count, senior.WillGetNationalInvite));
        Assert.False(before);
        Assert.Equal("1", saved.Data); // Rocket (Master) was already invited this season
        Assert.Equal("Elite", boltInvite.DivisionId); // by name, as the dog page's invite editor selects it
        Assert.True((await invites.HasExistingTop10InvitesAsync(filter)).Data);
        // Once saved, the master row reports an existing invite and the elite row no longer
        // expects one, because Bolt now holds it.
        Assert.True(Assert.Single(await Top10("division-master")).HasNationalInvite);
        Assert.False(Assert.Single(await Top10("division-elite")).WillGetNationalInvite);
    }

    [Fact]
    public async Task The_top_25_percent_lists_regional_results_and_saves_the_ticked_dogs_once()
    {
        var jumps = server.Service<SplashJumpService>(ServerFactory.Admin);
        var filter = new NationalInviteSplashesFilter { SplashType = SplashType.Distance, Class = "Open" };
        // The list mixes a real dog with an unknown id; the first save reports 1, so the unknown
        // id adds nothing to the count.
        var save = new SaveTop25DogInvites
        {
            DogIds = ["dog-nova", "no-such-dog"], DivisionId = "division-senior", SplashType = SplashType.Distance, EventId = "event-nationals-2026",
        };

        var rows = await jumps.GetSplashesForNationalInviteTop25Async(filter);
        var first = await server.Service<DogInviteService>(ServerFactory.Admin).SaveTop25InvitesAsync(save);
        // Repeating the identical save reports 0, showing an already invited dog is not invited
        // twice.
        var second = await server.Service<DogInviteService>(ServerFactory.Admin).SaveTop25InvitesAsync(save);
        var nova = (await jumps.GetSplashesForNationalInviteTop25Async(filter)).Single(r => r.CallName == "Nova");

        // These rows carry division ids, while the stored invite above records the division by
        // name.
        Assert.Equal([("Bolt", "division-elite"), ("Nova", "division-senior"), ("Rocket", "division-master")],
            rows.OrderBy(r => r.CallName).Select(r => (r.CallName, r.Division)));
        Assert.Equal(("1", "0"), (first.Data, second.Data));
        Assert.True(nova.InvitedByTop25 && nova.HasNationalInvite);
    }
}
