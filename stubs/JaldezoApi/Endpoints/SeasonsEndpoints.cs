// Stand-in for the Jaldezo backend, which is not in this code base: api/Seasons.
using Jaldezo.Shared.Models.Seasons;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Seasons: GetGrid, GetById (anonymous: the public event page reads it), Add, Update, Delete, GetDropdown
/// (Name = the season year, which the client parses as a number; Value = id), GetCurrentSeason (anonymous: the
/// sidebar asks on every page), SetNewCurrentSeason.
/// </summary>
public static class SeasonsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        // Grid columns ChampionshipName, JrChampionshipEventName = the names of the season's championship events.
        var seasons = Resource<SeasonGridModel, SeasonEditModel>(api, "Seasons", nameField: "SeasonYear",
            toGrid: (store, row) =>
            {
                var season = DataStore.As<SeasonGridModel>(row);
                season.ChampionshipName = Text(store.Get("Events", Text(row["ChampionshipEventId"]))?["Name"]);
                season.JrChampionshipEventName = Text(store.Get("Events", Text(row["JrChampionshipEventId"]))?["Name"]);
                return season;
            },
            // A season saved as current is the only current one.
            beforeSave: (store, row) =>
            {
                if (row["CurrentSeason"]?.GetValue<bool>() == true)
                {
                    MakeCurrent(store, DataStore.IdOf(row));
                }
            },
            // The public event page reads the event's season for its qualifier minimums.
            anonymousGetById: true);

        // The season marked CurrentSeason, or JSON null.
        seasons.MapGet("GetCurrentSeason", (DataStore store) =>
                ApiResults.Json(store.All<SeasonEditModel>("Seasons").FirstOrDefault(s => s.CurrentSeason)))
            .AllowAnonymous();

        // A GET that changes state: marks that season current and every other not; answers the new current season.
        seasons.MapGet("SetNewCurrentSeason", (DataStore store, string seasonId = null) =>
        {
            var current = store.Get<SeasonEditModel>("Seasons", seasonId);
            if (current == null)
            {
                return ApiResults.NotFound("Season not found.");
            }

            MakeCurrent(store, seasonId);
            return ApiResults.Json(store.Get<SeasonEditModel>("Seasons", seasonId));
        });
    }

    /// <summary>Marks that season current and every other not (for a season not yet added, every stored one not).</summary>
    private static void MakeCurrent(DataStore store, string seasonId)
    {
        foreach (var season in store.All<SeasonEditModel>("Seasons"))
        {
            season.CurrentSeason = season.Id == seasonId;
            store.Update("Seasons", season);
        }
    }
}
