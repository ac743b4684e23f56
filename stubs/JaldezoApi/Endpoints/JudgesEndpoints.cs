// Stand-in for the Jaldezo backend, which is not in this code base: api/Judges.
using Jaldezo.Shared.Models.Judges;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Judges: GetGrid, GetById, Add, Update, Delete. (The client's Judges/GetDropdown is a POST with a
/// DataSourceRequestExtra and answers a DropdownDataEnvelope: it is still to be written, like the
/// facility filter of the grid.)
/// </summary>
public static class JudgesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        // The edit model's JudgeTypeIds are the grid model's Types.
        var judges = Resource<JudgeGridModel, JudgeEditModel>(api, "Judges",
            beforeSave: (_, row) => row["Types"] = row["JudgeTypeIds"]?.DeepClone());

        // The active judges, by name (e-mail recipients).
        judges.MapGet("GetJudges", (DataStore store) =>
            ApiResults.Json(store.All<JudgeGridModel>("Judges").Where(j => j.IsActive).OrderBy(j => j.Name).ToList()));
    }
}
