// Stand-in for the Jaldezo backend, which is not in this code base: api/Judges.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Judges;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Judges: GetGrid (with a facility: only its judges unless ShowAllJudges), GetById, Add, Update,
/// Delete, GetJudgeTypesDropdown, GetJudgesForFacility, UpdateJudgesForFacility. A judge row keeps the
/// facilities it works at in FacilityIds. (The POST GetDropdown of the splash judge pickers is mapped in
/// EventsEditorEndpoints, GetHeightJudgesDropdown in DogRecordsEndpoints.)
/// </summary>
public static class JudgesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        // The edit model's JudgeTypeIds are the grid model's Types.
        var judges = Resource<JudgeGridModel, JudgeEditModel>(api, "Judges",
            gridWhere: (body, row) =>
            {
                var facilityId = Text(body["facilityId"] ?? body["FacilityId"]);
                var showAll = (body["showAllJudges"] ?? body["ShowAllJudges"])?.GetValue<bool>() == true;
                return string.IsNullOrEmpty(facilityId) || showAll || WorksAt(row, facilityId);
            },
            beforeSave: (_, row) => row["Types"] = row["JudgeTypeIds"]?.DeepClone());

        // The judge types are the constants of JudgeTypes; a type's id is its name.
        judges.MapGet("GetJudgeTypesDropdown", () =>
            ApiResults.Json(new[] { JudgeTypes.Height, JudgeTypes.Regular, JudgeTypes.Senior }
                .Select(type => new DropdownItem { Name = type, Value = type }).ToList()));

        judges.MapGet("GetJudgesForFacility", (DataStore store, string facilityId = null) =>
            ApiResults.Json(store.All("Judges").Where(row => WorksAt(row, facilityId))
                .Select(DataStore.As<JudgeGridModel>).ToList()));

        // Full replacement: the listed judges work at the facility, all others no longer do.
        judges.MapPost("UpdateJudgesForFacility", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<AddJudgeToFacilityModel>(request);
            if (error != null)
            {
                return error;
            }

            var judgeIds = model.JudgeIds ?? new List<string>();
            foreach (var judge in store.All<JudgeEditModel>("Judges"))
            {
                var facilityIds = (judge.FacilityIds ?? new List<string>()).Where(id => id != model.FacilityId).ToList();
                if (judgeIds.Contains(judge.Id))
                {
                    facilityIds.Add(model.FacilityId);
                }
                store.Update("Judges", new JsonObject { ["Id"] = judge.Id, ["FacilityIds"] = new JsonArray(facilityIds.Select(id => (JsonNode)id).ToArray()) });
            }
            return ApiResults.Id(model.FacilityId);
        });

        // The active judges, by name (e-mail recipients).
        judges.MapGet("GetJudges", (DataStore store) =>
            ApiResults.Json(store.All<JudgeGridModel>("Judges").Where(j => j.IsActive).OrderBy(j => j.Name).ToList()));
    }

    private static bool WorksAt(JsonObject row, string facilityId) =>
        !string.IsNullOrEmpty(facilityId) &&
        (row["FacilityIds"] as JsonArray ?? new JsonArray()).Any(id => Text(id) == facilityId);
}
