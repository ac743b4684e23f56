// Stand-in for the Jaldezo backend, which is not in this code base: api/EventSplashes.
using Agilx.Extensions;
using System.Text.Json;
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.DogSplashes;
using Jaldezo.Shared.Models.EventSplashes;
using Jaldezo.Shared.Models.Generic;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/EventSplashes (store collection "EventSplashes": the fields of EventSplashEditModel, plus the
/// judges' names). The splash grid lists each splash with its dogs ("DogSplashes" rows); the per-user
/// grid settings are kept in "EventSplashFilters" under the user's id.
/// </summary>
public static class EventSplashesEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var splashes = api.MapGroup("EventSplashes");

        // A plain list (no envelope) of the event's splashes by date, each with its dogs: checked-in
        // dogs only, unless ShowNotCheckedIn.
        splashes.MapPost("GetGrid", async (HttpRequest request, DataStore store) =>
        {
            var (filter, error) = await ApiResults.ReadBody<EventSplashGridFilterModel>(request);
            if (error != null)
            {
                return error;
            }
            return ApiResults.Json(store.All("EventSplashes")
                .Where(s => Text(s["EventId"]) == filter.EventId)
                .Select(s => GridRow(store, s, filter.ShowNotCheckedIn))
                .OrderBy(s => s.SplashDate).ThenBy(s => s.SplashNumber)
                .ToList());
        });

        splashes.MapGet("GetById", (DataStore store, string id = null) =>
            ApiResults.Json(DataStore.As<EventSplashEditModel>(store.Get("EventSplashes", id))));

        // Anonymous too: the public event page shows the splash schedule.
        splashes.MapGet("GetByEventId", (DataStore store, string id = null) =>
            ApiResults.Json(store.All<EventSplashEditModel>("EventSplashes").Where(s => s.EventId == id).OrderBy(s => s.SplashDate).ToList())).AllowAnonymous();

        splashes.MapPost("Add", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<EventSplashEditModel>(request);
            return error ?? ApiResults.Id(store.Add("EventSplashes", WithJudgeNames(store, row)));
        });

        splashes.MapPost("Update", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<EventSplashEditModel>(request);
            if (error != null)
            {
                return error;
            }
            return store.Update("EventSplashes", WithJudgeNames(store, row)) ? ApiResults.Id(DataStore.IdOf(row)) : ApiResults.NotFound();
        });

        // Removes the splash and the dogs' entries in it.
        splashes.MapDelete("Delete", (DataStore store, string id = null) =>
        {
            if (!store.Delete("EventSplashes", id))
            {
                return ApiResults.NotFound();
            }
            foreach (var entry in store.All("DogSplashes").Where(d => Text(d["EventSplashId"]) == id))
            {
                store.Delete("DogSplashes", DataStore.IdOf(entry));
            }
            return ApiResults.Id(id);
        });

        splashes.MapPost("SaveEventSplashFilter", async (HttpContext http, DataStore store) =>
        {
            var (row, error) = await ApiResults.ReadBody<JsonObject>(http.Request);
            if (error != null)
            {
                return error;
            }
            row["Id"] = http.User.GetId();
            if (!store.Update("EventSplashFilters", row))
            {
                store.Add("EventSplashFilters", row);
            }
            return ApiResults.Id(http.User.GetId());
        });

        // None saved yet: the settings with no columns chosen (the editor trims its column lists).
        splashes.MapGet("GetEventSplashFilter", (HttpContext http, DataStore store) =>
        {
            var filter = DataStore.As<EventSplashGridFilterModel>(store.Get("EventSplashFilters", http.User.GetId())) ?? new EventSplashGridFilterModel();
            filter.DistanceJumpColumns ??= new List<string>();
            filter.AirRetrieveColumns ??= new List<string>();
            filter.HydroDashColumns ??= new List<string>();
            return ApiResults.Json(filter);
        });

        splashes.MapGet("GetSplashesForEvent", (DataStore store, string id = null) =>
            ApiResults.Json(store.All<EventSplashEditModel>("EventSplashes").Where(s => s.EventId == id)
                .OrderBy(s => s.SplashDate)
                .Select(s => new DropdownItem<string> { Name = SplashName(s), Value = s.Id })
                .ToList()));

        splashes.MapGet("ExportToExcel", (DataStore store, string eventSplashId = null) =>
        {
            var splash = store.Get("EventSplashes", eventSplashId);
            if (splash == null)
            {
                return ApiResults.NotFound();
            }
            return Results.File(EventPrints.SplashWorkbook(GridRow(store, splash, true)),
                "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "Splash.xlsx");
        });
    }

    public static string SplashName(EventSplashEditModel splash) =>
        $"{splash.SplashType.GetDisplayAttribute()} #{splash.SplashNumber} {splash.Label} ({splash.SplashDate:g})".Replace("  ", " ");

    private static JsonObject WithJudgeNames(DataStore store, JsonObject row)
    {
        row["JudgeOneName"] = Text(store.Get("Judges", Text(row["JudgeOneId"]))?["Name"]);
        row["JudgeTwoName"] = Text(store.Get("Judges", Text(row["JudgeTwoId"]))?["Name"]);
        return row;
    }

    public static EventSplashGridModel GridRow(DataStore store, JsonObject splash, bool showNotCheckedIn)
    {
        var model = DataStore.As<EventSplashGridModel>(splash);
        var dogs = store.All("DogSplashes").Where(d => Text(d["EventSplashId"]) == model.Id)
            .Select(d => DogRow(store, d, splash))
            .Where(d => showNotCheckedIn || d.IsCheckedIn)
            .OrderBy(d => d.CallName)
            .ToList();
        model.DogSplashes = dogs;
        model.EnteredScores = dogs.Count(d => !string.IsNullOrEmpty(d.Score) || d.PaidNoJump);
        model.PaidDogs = dogs.Count(d => d.IsCheckedIn);
        return model;
    }

    /// <summary>A "DogSplashes" row (a dog's entry in a splash, with its jumps) as a splash-grid row.</summary>
    public static DogSplashGridModel DogRow(DataStore store, JsonObject entry, JsonObject splash)
    {
        var model = DataStore.As<DogSplashGridModel>(entry);
        var dog = store.Get("Dogs", model.DogId) ?? new JsonObject();
        model.JaldezoNumber = dog["JaldezoId"]?.GetValue<int>() ?? 0;
        model.CallName = Text(dog["CallName"]);
        model.Breed = Text(dog["Breed"]);
        model.Class = Text(dog["Class"]);
        model.OwnerName = Text(dog["Owner"]);
        model.EventSplashId = DataStore.IdOf(splash);
        model.EventSplashNumber = splash["SplashNumber"]?.GetValue<int>() ?? 0;
        model.EventSplashLabel = Text(splash["Label"]);
        model.JumpType = (SplashType)(splash["SplashType"]?.GetValue<int>() ?? 0);
        model.IsCheckedIn = store.Get("EventRegistrations", Text(entry["EventRegistrationId"]))?["CheckedIn"]?.GetValue<bool>() == true;
        model.Title = null;
        return model;
    }
}
