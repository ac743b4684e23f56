// Stand-in for the Jaldezo backend, which is not in this code base: api/Watchlists.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Shared.Models.Watchlists;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Watchlists (store collection "Watchlists": rows of the Watchlist entity: UserId, TargetType
/// "Event" or "Facility", TargetEventId or TargetFacilityId, and the notification options). Every
/// endpoint works on the signed-in user's own entries.
/// </summary>
public static class WatchlistsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var watchlists = api.MapGroup("Watchlists");

        watchlists.MapPost("GetWatchedEventsGrid", async (HttpRequest request, HttpContext http, DataStore store) =>
        {
            var (_, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            var rows = Mine(store, http, "Event").Select(w =>
            {
                var e = store.Get<EventEditModel>("Events", Text(w["TargetEventId"])) ?? new EventEditModel();
                var row = DataStore.As<WatchlistEventGridModel>(w);
                row.EventId = e.Id;
                row.EventName = e.Name;
                row.StartDate = e.StartDate;
                row.Deadline = e.RegistrationDeadline == null ? null : DateOnly.FromDateTime(e.RegistrationDeadline.Value);
                row.FacilityId = e.FacilityId;
                row.FacilityName = e.FacilityName;
                row.Status = e.Status;
                return row;
            });
            return Grid(rows.ToList(), filter);
        });

        watchlists.MapPost("GetWatchedFacilitiesGrid", async (HttpRequest request, HttpContext http, DataStore store) =>
        {
            var (_, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            var events = store.All("Events");
            var rows = Mine(store, http, "Facility").Select(w =>
            {
                var facilityId = Text(w["TargetFacilityId"]);
                var f = store.Get<FacilityEditModel>("Facilities", facilityId) ?? new FacilityEditModel();
                var row = DataStore.As<WatchlistFacilityGridModel>(w);
                row.FacilityId = f.Id;
                row.FacilityName = f.Name;
                row.Address = f.Address1;
                row.Location = string.Join(", ", new[] { f.City, f.State }.Where(p => !string.IsNullOrEmpty(p)));
                row.NumberOfEvents = events.Count(e => Text(e["FacilityId"]) == facilityId);
                return row;
            });
            return Grid(rows.ToList(), filter);
        });

        // false for an anonymous visitor: the public pages ask before knowing who is there.
        watchlists.MapGet("IsEventWatched", (HttpContext http, DataStore store, string eventId = null) =>
            ApiResults.Json(Find(store, http, "Event", eventId) != null)).AllowAnonymous();

        watchlists.MapGet("IsFacilityWatched", (HttpContext http, DataStore store, string facilityId = null) =>
            ApiResults.Json(Find(store, http, "Facility", facilityId) != null)).AllowAnonymous();

        // The options of one of my entries, or JSON null.
        watchlists.MapGet("GetById", (HttpContext http, DataStore store, string id = null) =>
        {
            var row = store.Get("Watchlists", id);
            return ApiResults.Json(row == null || Text(row["UserId"]) != http.User.GetId() ? null : Options(row));
        });

        // A new entry starts from the options of my latest entry of that kind (defaults when none).
        watchlists.MapGet("PreviousWatchedEventSettings", (HttpContext http, DataStore store) =>
            ApiResults.Json(Previous(store, http, "Event")));
        watchlists.MapGet("PreviousWatchedFacilitySettings", (HttpContext http, DataStore store) =>
            ApiResults.Json(Previous(store, http, "Facility")));

        watchlists.MapPost("WatchEvent", (HttpContext http, DataStore store, WatchlistOptionsModel model) =>
            Watch(store, http, "Event", model, model.EventId));
        watchlists.MapPost("WatchFacility", (HttpContext http, DataStore store, WatchlistOptionsModel model) =>
            Watch(store, http, "Facility", model, model.FacilityId));

        watchlists.MapGet("UnwatchEvent", (HttpContext http, DataStore store, string eventId = null) =>
            ApiResults.Json(Unwatch(store, http, "Event", eventId)));
        watchlists.MapGet("UnwatchFacility", (HttpContext http, DataStore store, string facilityId = null) =>
            ApiResults.Json(Unwatch(store, http, "Facility", facilityId)));

        watchlists.MapDelete("Delete", (HttpContext http, DataStore store, string id = null) =>
        {
            var row = store.Get("Watchlists", id);
            return row != null && Text(row["UserId"]) == http.User.GetId() && store.Delete("Watchlists", id)
                ? ApiResults.Id(id)
                : ApiResults.NotFound();
        });
    }

    private static string TargetField(string type) => type == "Event" ? "TargetEventId" : "TargetFacilityId";

    private static IEnumerable<JsonObject> Mine(DataStore store, HttpContext http, string type) =>
        store.All("Watchlists")
            .Where(w => Text(w["UserId"]) is { } userId && userId == http.User.GetId() && Text(w["TargetType"]) == type)
            .OrderBy(w => Text(w["DateCreatedUtc"]));

    private static JsonObject Find(DataStore store, HttpContext http, string type, string targetId) =>
        string.IsNullOrEmpty(targetId) ? null : Mine(store, http, type).FirstOrDefault(w => Text(w[TargetField(type)]) == targetId);

    private static WatchlistOptionsModel Options(JsonObject row)
    {
        var model = DataStore.As<WatchlistOptionsModel>(row);
        model.WatchlistId = DataStore.IdOf(row);
        model.EventId = Text(row["TargetEventId"]);
        model.FacilityId = Text(row["TargetFacilityId"]);
        return model;
    }

    private static WatchlistOptionsModel Previous(DataStore store, HttpContext http, string type)
    {
        var latest = Mine(store, http, type).LastOrDefault();
        if (latest == null)
        {
            return new WatchlistOptionsModel();
        }

        var model = Options(latest);
        model.WatchlistId = null;
        model.EventId = null;
        model.FacilityId = null;
        return model;
    }

    /// <summary>
    /// Creates or updates my entry for the target (the entry named by WatchlistId, else my entry for the
    /// target, else a new one); 400 {"EventId"/"FacilityId": [...]} when the target does not exist.
    /// </summary>
    private static IResult Watch(DataStore store, HttpContext http, string type, WatchlistOptionsModel model, string targetId)
    {
        var collection = type == "Event" ? "Events" : "Facilities";
        if (store.Get(collection, targetId) == null)
        {
            return ApiResults.FieldErrors(new Dictionary<string, string[]>
            {
                [type + "Id"] = [$"The {type.ToLowerInvariant()} to watch was not found."],
            });
        }

        var existing = model.WatchlistId == null ? null : store.Get("Watchlists", model.WatchlistId);
        if (existing != null && Text(existing["UserId"]) != http.User.GetId())
        {
            existing = null;
        }
        existing ??= Find(store, http, type, targetId);

        var row = new JsonObject
        {
            ["UserId"] = http.User.GetId(),
            ["TargetType"] = type,
            [TargetField(type)] = targetId,
            ["Email"] = model.Email,
            ["Sms"] = model.Sms,
            ["NotifyOnUpdate"] = model.NotifyOnUpdate,
            ["NotifyWhenRegistrationOpens"] = model.NotifyWhenRegistrationOpens,
            ["NotifyPriorToEventStart"] = model.NotifyPriorToEventStart,
            ["NotifyWhenEventIsApprovedUnderFacility"] = model.NotifyWhenEventIsApprovedUnderFacility,
        };
        if (existing != null)
        {
            row["Id"] = DataStore.IdOf(existing);
            store.Update("Watchlists", row);
        }
        else
        {
            row["DateCreatedUtc"] = DateTime.UtcNow.ToString("O");
            store.Add("Watchlists", row);
        }
        return ApiResults.Json(true);
    }

    private static bool Unwatch(DataStore store, HttpContext http, string type, string targetId)
    {
        var removed = false;
        foreach (var row in Mine(store, http, type).Where(w => Text(w[TargetField(type)]) == targetId).ToList())
        {
            removed |= store.Delete("Watchlists", DataStore.IdOf(row));
        }
        return removed;
    }
}
