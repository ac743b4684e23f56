// Stand-in for the Jaldezo backend, which is not in this code base: api/Titles.
using Jaldezo.Shared.Models.Titles;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>api/Titles: GetGrid, GetById, Add, Update, Delete (and GetDropdown by title name).</summary>
public static class TitlesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        Resource<TitleGridModel, TitleEditModel>(api, "Titles", nameField: "TitleName");
    }
}
