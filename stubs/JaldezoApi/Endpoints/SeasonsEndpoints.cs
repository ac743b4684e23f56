// Stand-in for the Jaldezo backend, which is not in this code base: api/Seasons.
using Jaldezo.Shared.Models.Seasons;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Seasons: GetGrid, GetById, Add, Update, Delete, GetDropdown (Name = the season year, which the
/// client parses as a number; Value = id), GetCurrentSeason (anonymous: the sidebar asks on every page).
/// </summary>
public static class SeasonsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var seasons = Resource<SeasonGridModel, SeasonEditModel>(api, "Seasons", nameField: "SeasonYear");

        // The season marked CurrentSeason, or JSON null.
        seasons.MapGet("GetCurrentSeason", (DataStore store) =>
                ApiResults.Json(store.All<SeasonEditModel>("Seasons").FirstOrDefault(s => s.CurrentSeason)))
            .AllowAnonymous();
    }
}
