// Stand-in for the Jaldezo backend, which is not in this code base: api/Features.
using Jaldezo.Shared.Models.Features;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Features: the feature flags (store collection "Features": Id, Name, IsEnabled): GetGrid, GetById,
/// Add, Update, GetDictionary.
/// </summary>
public static class FeaturesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var features = Resource<FeatureGridModel, FeatureEditModel>(api, "Features");

        // { "<name>": true } for each enabled feature; the client only tests which keys are there.
        // Anonymous: the sidebar asks on every page.
        features.MapGet("GetDictionary", (DataStore store) =>
                ApiResults.Json(store.All("Features")
                    .Where(row => row["IsEnabled"]?.GetValue<bool>() == true)
                    .Select(row => Text(row["Name"]))
                    .Where(name => !string.IsNullOrEmpty(name))
                    .Distinct()
                    .ToDictionary(name => name, _ => true)))
            .AllowAnonymous();
    }
}
