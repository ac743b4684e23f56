// Stand-in for the Jaldezo backend, which is not in this code base: api/Titles.
using Jaldezo.Shared.Models.Titles;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>api/Titles: GetGrid, GetById, Add, Update, Delete (and GetDropdown by title name).</summary>
public static class TitlesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        // Grid columns Legs = TitleLegs, DivisionSplashType = the splash type of the division the title names.
        Resource<TitleGridModel, TitleEditModel>(api, "Titles", nameField: "TitleName",
            toGrid: (store, row) =>
            {
                var title = DataStore.As<TitleGridModel>(row);
                title.Legs = title.TitleLegs;
                title.DivisionSplashType = store.All("Divisions")
                    .Where(d => Text(d["Name"]) == title.Division)
                    .Select(d => DataStore.As<Jaldezo.Shared.Models.Divisions.DivisionGridModel>(d).Type)
                    .FirstOrDefault();
                return title;
            });
    }
}
