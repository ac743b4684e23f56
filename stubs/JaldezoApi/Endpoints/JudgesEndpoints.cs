// Stand-in for the Jaldezo backend, which is not in this code base: api/Judges.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Models.Judges;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Judges: GetGrid (with the facility filter), GetById, Add, Update, Delete, GetJudgesForFacility,
/// UpdateJudgesForFacility. (The client's Judges/GetDropdown is a POST with a DataSourceRequestExtra and
/// answers a DropdownDataEnvelope: it is still to be written.)
/// </summary>
public static class JudgesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        // The edit model's JudgeTypeIds are the grid model's Types.
        // In a facility's Judges tab the grid lists the facility's judges, or every judge with ShowAllJudges.
        var judges = Resource<JudgeGridModel, JudgeEditModel>(api, "Judges",
            gridWhere: (body, row) => string.IsNullOrEmpty(Text(body["FacilityId"]))
                                      || body["ShowAllJudges"]?.GetValue<bool>() == true
                                      || FacilityIds(row).Contains(Text(body["FacilityId"])),
            beforeSave: (_, row) => row["Types"] = row["JudgeTypeIds"]?.DeepClone());

        // The judges whose FacilityIds hold the facility (the ticked rows of the facility's Judges tab).
        judges.MapGet("GetJudgesForFacility", (DataStore store, string facilityId = null) =>
            ApiResults.Json(store.All("Judges").Where(row => FacilityIds(row).Contains(facilityId))
                .Select(DataStore.As<JudgeGridModel>).ToList()));

        // Full replacement: exactly the posted judges hold the facility afterwards.
        judges.MapPost("UpdateJudgesForFacility", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<AddJudgeToFacilityModel>(request);
            if (error != null)
            {
                return error;
            }
            var chosen = model.JudgeIds ?? [];
            foreach (var row in store.All("Judges"))
            {
                var ids = FacilityIds(row).Where(id => id != model.FacilityId).ToList();
                if (chosen.Contains(DataStore.IdOf(row)))
                {
                    ids.Add(model.FacilityId);
                }
                store.Update("Judges", new JsonObject
                {
                    ["Id"] = DataStore.IdOf(row),
                    ["FacilityIds"] = new JsonArray(ids.Select(id => (JsonNode)id).ToArray()),
                });
            }
            return ApiResults.Id(model.FacilityId);
        });
    }

    private static List<string> FacilityIds(JsonObject row) =>
        (row["FacilityIds"]?.AsArray() ?? new JsonArray()).Select(Text).ToList();
}
