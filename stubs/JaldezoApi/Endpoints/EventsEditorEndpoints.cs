// Stand-in for the Jaldezo backend, which is not in this code base: api/Events.
using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.EventSplashes;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Events (store collection "Events": the fields of EventEditModel, with SecretaryUserId = the
/// secretary's user id). Splashes are in "EventSplashes", registrations in "EventRegistrations", a dog's
/// entry in one splash (and its scores) in "DogSplashes", attached facility files in "EventFacilityFiles".
/// </summary>
public static class EventsEditorEndpoints
{
    /// <summary>Two events conflict when their dates overlap and they are at most this far apart.</summary>
    public const double ConflictMiles = 250;

    public static void Map(IEndpointRouteBuilder api)
    {
        var events = api.MapGroup("Events");

        // Non-admins see the events of their facilities and the events they are secretary of;
        // ShowMyFacilities narrows to their facilities, ShowConflicts to events with conflicts.
        events.MapPost("GetGrid", async (HttpContext http, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(http.Request);
            if (error != null)
            {
                return error;
            }

            var model = body.Deserialize<EventGridFilterModel>(ApiResults.Web);
            var userId = http.User.GetId();
            var isAdmin = IsAdmin(http.User);
            var mine = store.All("Facilities").Where(f => Text(f["SecretaryId"]) == userId).Select(DataStore.IdOf).ToHashSet();
            var all = store.All("Events");
            var rows = all
                .Where(e => model.FacilityId == null || Text(e["FacilityId"]) == model.FacilityId)
                .Where(e => model.EventStatus == null || e["Status"]?.GetValue<int>() == (int)model.EventStatus)
                .Where(e => isAdmin || mine.Contains(Text(e["FacilityId"])) || Text(e["SecretaryUserId"]) == userId)
                .Where(e => !model.ShowMyFacilities || mine.Contains(Text(e["FacilityId"])))
                .Select(e => GridRow(store, e, all))
                .Where(g => !model.ShowConflicts || g.OverlapResult.Overlaps.Count > 0)
                .OrderByDescending(g => g.StartDate);
            return Grid(rows, filter);
        });

        // Anonymous too: the public event page and the scoreboards read it.
        events.MapGet("GetById", (DataStore store, string id = null) => ApiResults.Json(EditModel(store, store.Get("Events", id)))).AllowAnonymous();

        events.MapPost("Add", async (HttpContext http, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<EventEditModel>(http.Request);
            if (error != null)
            {
                return error;
            }
            if (!IsAdmin(http.User) && Text(store.Get("Facilities", Text(row["FacilityId"]))?["SecretaryId"]) != http.User.GetId())
            {
                return ApiResults.FieldErrors(new Dictionary<string, string[]> { ["FacilityId"] = ["You can only add events at your own facilities."] });
            }
            return ApiResults.Id(store.Add("Events", ToStoreRow(store, row)));
        });

        events.MapPost("Update", async (HttpContext http, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<EventEditModel>(http.Request);
            if (error != null)
            {
                return error;
            }
            var stored = store.Get("Events", DataStore.IdOf(row));
            if (stored == null)
            {
                return ApiResults.NotFound();
            }
            if (!IsAdmin(http.User) && Text(stored["SecretaryUserId"]) != http.User.GetId())
            {
                return Results.Forbid();
            }
            store.Update("Events", ToStoreRow(store, row));
            return ApiResults.Id(DataStore.IdOf(row));
        });

        events.MapDelete("Delete", (DataStore store, string id = null) =>
        {
            if (!store.Delete("Events", id))
            {
                return ApiResults.NotFound();
            }
            foreach (var splash in store.All("EventSplashes").Where(s => Text(s["EventId"]) == id))
            {
                store.Delete("EventSplashes", DataStore.IdOf(splash));
            }
            return ApiResults.Id(id);
        });

        events.MapGet("GetEventConflicts", (DataStore store, string id = null) =>
        {
            var row = store.Get("Events", id);
            return ApiResults.Json(row == null ? new List<EventGridModel>() : Conflicts(store, row, store.All("Events")));
        });

        events.MapGet("GetEventSummaries", (DataStore store, string eventId = null) => ApiResults.Json(Summaries(store, eventId)));

        events.MapPost("AddDuplicateEvent", async (HttpContext http, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<DuplicateEventModel>(http.Request);
            if (error != null)
            {
                return error;
            }
            var errors = ApiResults.Validate(model);
            if (errors != null)
            {
                return ApiResults.FieldErrors(errors);
            }

            var row = DataStore.ToRow(model);
            row.Remove("Id");
            row["Status"] = (int)EventStatus.Pending;
            row["IsActive"] = true;
            var id = store.Add("Events", ToStoreRow(store, row));
            foreach (var splash in DuplicateSplashes(model, id))
            {
                store.Add("EventSplashes", splash);
            }
            return ApiResults.Id(id);
        });

        events.MapGet("GetEventFacilityFiles", (DataStore store, string id = null) => ApiResults.Json(FacilityFiles(store, id)));

        // The body is the full set of facility-file ids attached to the event.
        events.MapPost("AttachFacilityFiles", async (HttpRequest request, DataStore store, string eventId = null) =>
        {
            var (ids, error) = await ApiResults.ReadBody<List<string>>(request);
            if (error != null)
            {
                return error;
            }
            foreach (var old in store.All("EventFacilityFiles").Where(f => Text(f["EventId"]) == eventId))
            {
                store.Delete("EventFacilityFiles", DataStore.IdOf(old));
            }
            foreach (var fileId in ids.Distinct())
            {
                store.Add("EventFacilityFiles", new JsonObject { ["EventId"] = eventId, ["FacilityFileId"] = fileId });
            }
            return ApiResults.Id(eventId);
        });

        // Dogs with a score in this event whose registration is not checked in.
        events.MapGet("CheckedOutDogsWithScores", (DataStore store, string eventId = null) =>
        {
            var registrations = store.All("EventRegistrations").ToDictionary(DataStore.IdOf);
            var dogIds = store.All("DogSplashes")
                .Where(s => Text(s["EventId"]) == eventId && IsScored(s))
                .Where(s => !(registrations.GetValueOrDefault(Text(s["EventRegistrationId"]) ?? "")?["CheckedIn"]?.GetValue<bool>() ?? false))
                .Select(s => Text(s["DogId"])).Distinct();
            return ApiResults.Json(dogIds.Select(id => store.Get("Dogs", id)).Where(d => d != null).Select(DataStore.As<DogGridModel>).ToList());
        });

        // The body is the event id as a JSON string.
        events.MapPost("CloseEvent", async (HttpRequest request, DataStore store) =>
        {
            var (id, error) = await ApiResults.ReadBody<string>(request);
            if (error != null)
            {
                return error;
            }
            return store.Update("Events", new JsonObject { ["Id"] = id, ["Status"] = (int)EventStatus.Closed, ["CloseDate"] = DateTime.UtcNow })
                ? ApiResults.Id(id)
                : ApiResults.NotFound();
        });

        events.MapGet("judgeSheet/{eventId}/{splashId}", (DataStore store, string eventId, string splashId) =>
            ApiResults.Json(EventPrints.JudgeSheet(store, eventId, splashId)));

        // The splash judge pickers: the active judges; the selected one (Extra) is always listed.
        api.MapPost("Judges/GetDropdown", async (HttpRequest request, DataStore store) =>
        {
            var (extra, error) = await ApiResults.ReadBody<DataSourceRequestExtra>(request);
            return error ?? DogRecordsEndpoints.DropdownEnvelope(store.All("Judges")
                .Where(j => DataStore.IdOf(j) == extra.Extra || j["IsActive"]?.GetValue<bool>() != false), "Name", extra);
        });

        // Facilities/GetFacilityIdsForSecretary (the facilities a secretary may create events at) is in FacilitiesEndpoints.

        events.MapGet("PrintJumpCards", (DataStore store, string id = null, string splashId = null) =>
            Results.File(EventPrints.JumpCards(store, id, splashId), "application/pdf", "JumpCards.pdf"));

        events.MapGet("PrintRibbonLabels", (DataStore store, string id = null, string splashId = null) =>
            Results.File(EventPrints.RibbonLabels(store, id, splashId), "application/pdf", "RibbonLabels.pdf"));
    }

    public static bool IsAdmin(ClaimsPrincipal user) => user.Claims.HasClaimAnyValue("AccountType", "Admin", "System Admin");

    public static bool IsScored(JsonObject dogSplash) =>
        !string.IsNullOrEmpty(Text(dogSplash["Score"])) || dogSplash["PaidNoJump"]?.GetValue<bool>() == true;

    /// <summary>An event row as the edit model, with its images and attached facility files.</summary>
    public static EventEditModel EditModel(DataStore store, JsonObject row)
    {
        if (row == null)
        {
            return null;
        }
        var model = DataStore.As<EventEditModel>(row);
        var id = DataStore.IdOf(row);
        model.EventImages = EventImagesEndpoints.ImagesFor(store, id);
        model.EventFacilityFiles = FacilityFiles(store, id);
        model.HasVerticalEventSplashes = store.All<EventSplashEditModel>("EventSplashes")
            .Any(s => s.EventId == id && s.SplashType == SplashType.Vertical);
        return model;
    }

    /// <summary>The row to store for a posted event: the names shown in grids are looked up.</summary>
    private static JsonObject ToStoreRow(DataStore store, JsonObject row)
    {
        row.Remove("EventImages");
        row.Remove("EventFacilityFiles");
        row.Remove("EventSplashes");
        var secretary = store.Get("Users", Text(row["SecretaryUserId"]));
        row["SecretaryId"] = Text(row["SecretaryUserId"]);
        row["SecretaryName"] = UserName(secretary);
        row["FacilityName"] = Text(store.Get("Facilities", Text(row["FacilityId"]))?["Name"]);
        row["Location"] = string.Join(", ", new[] { Text(row["City"]), Text(row["State"]) }.Where(p => !string.IsNullOrEmpty(p)));
        return row;
    }

    public static EventGridModel GridRow(DataStore store, JsonObject row, List<JsonObject> all)
    {
        var model = PlainGridRow(store, row);
        model.OverlapResult = new EventOverlapResult { Id = model.Id, Overlaps = Conflicts(store, row, all) };
        return model;
    }

    private static EventGridModel PlainGridRow(DataStore store, JsonObject row)
    {
        var model = DataStore.As<EventGridModel>(row);
        model.SecretaryId = Text(row["SecretaryUserId"]) ?? model.SecretaryId;
        model.Splashes = store.All("EventSplashes").Count(s => Text(s["EventId"]) == model.Id);
        model.Location = string.Join(", ", new[] { Text(row["City"]), Text(row["State"]) }.Where(p => !string.IsNullOrEmpty(p)));
        return model;
    }

    /// <summary>
    /// Other active, not cancelled events whose dates overlap this one's and that lie within
    /// <see cref="ConflictMiles"/> (events without coordinates conflict only at the same facility).
    /// </summary>
    public static List<EventGridModel> Conflicts(DataStore store, JsonObject row, List<JsonObject> all)
    {
        var me = DataStore.As<EventEditModel>(row);
        if (me.StartDate == null || me.EndDate == null)
        {
            return new List<EventGridModel>();
        }
        return all.Where(other => DataStore.IdOf(other) != me.Id)
            .Select(other => (Row: other, Model: DataStore.As<EventEditModel>(other)))
            .Where(o => o.Model.IsActive && o.Model.Status != EventStatus.Cancelled && o.Model.StartDate != null && o.Model.EndDate != null)
            .Where(o => o.Model.StartDate <= me.EndDate && me.StartDate <= o.Model.EndDate)
            .Where(o => o.Model.FacilityId == me.FacilityId || Miles(me.Latitude, me.Longitude, o.Model.Latitude, o.Model.Longitude) <= ConflictMiles)
            .Select(o => PlainGridRow(store, o.Row))
            .ToList();
    }

    /// <summary>Great-circle distance in miles; infinite when a point is missing.</summary>
    public static double Miles(double? lat1, double? lon1, double? lat2, double? lon2)
    {
        if (lat1 == null || lon1 == null || lat2 == null || lon2 == null)
        {
            return double.PositiveInfinity;
        }
        static double Rad(double degrees) => degrees * Math.PI / 180;
        var dLat = Rad(lat2.Value - lat1.Value);
        var dLon = Rad(lon2.Value - lon1.Value);
        var a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Rad(lat1.Value)) * Math.Cos(Rad(lat2.Value)) * Math.Pow(Math.Sin(dLon / 2), 2);
        return 3958.8 * 2 * Math.Asin(Math.Sqrt(a));
    }

    public static List<EventFacilityFileEditModel> FacilityFiles(DataStore store, string eventId) =>
        store.All("EventFacilityFiles").Where(f => Text(f["EventId"]) == eventId)
            .Select(link =>
            {
                var file = store.Get("FacilityFiles", Text(link["FacilityFileId"])) ?? new JsonObject();
                var model = DataStore.As<EventFacilityFileEditModel>(file);
                model.Id = DataStore.IdOf(link);
                model.EventId = eventId;
                model.FacilityFileId = Text(link["FacilityFileId"]);
                model.Name ??= model.OriginalFileName;
                return model;
            })
            .ToList();

    /// <summary>
    /// The splashes of a duplicated event, per type: Count splashes over the chosen dates, PerDay a day,
    /// the first at StartTime's time of day and each next one Interval hours later.
    /// </summary>
    public static List<EventSplashEditModel> DuplicateSplashes(DuplicateEventModel model, string eventId)
    {
        var splashes = new List<EventSplashEditModel>();
        void Generate(SplashType type, int count, int? capacity, DateTime? start, int perDay, decimal interval, List<DateOnly> dates)
        {
            var created = 0;
            foreach (var date in (dates ?? new List<DateOnly>()).OrderBy(d => d))
            {
                for (var i = 0; i < Math.Max(perDay, 1) && created < count; i++, created++)
                {
                    splashes.Add(new EventSplashEditModel
                    {
                        EventId = eventId,
                        SplashType = type,
                        SplashNumber = created + 1,
                        Capacity = capacity,
                        SplashDate = date.ToDateTime(TimeOnly.FromTimeSpan(start?.TimeOfDay ?? TimeSpan.FromHours(9)))
                            .AddHours((double)(interval * i)),
                    });
                }
            }
        }
        Generate(SplashType.DistanceJump, model.DistanceJumpCount, model.DistanceJumpCapacity, model.DistanceJumpStartTime,
            model.DistanceJumpsPerDay, model.DistanceJumpInterval, model.DistanceJumpDates);
        Generate(SplashType.AirRetrieve, model.AirRetrieveCount, model.AirRetrieveCapacity, model.AirRetrieveStartTime,
            model.AirRetrievesPerDay, model.AirRetrieveInterval, model.AirRetrieveDates);
        Generate(SplashType.HydroDash, model.HydroDashCount, model.HydroDashCapacity, model.HydroDashStartTime,
            model.HydroDashesPerDay, model.HydroDashInterval, model.HydroDashDates);
        return splashes;
    }

    /// <summary>
    /// Counts and fees of an event. A splash is paid when its registration is pre-paid or checked in
    /// (fees are collected at the check-in desk); the late fee applies when the event is closed more than
    /// 14 days after its end.
    /// </summary>
    public static EventSummariesModel Summaries(DataStore store, string eventId)
    {
        var ev = DataStore.As<EventEditModel>(store.Get("Events", eventId)) ?? new EventEditModel();
        var registrations = store.All("EventRegistrations")
            .Where(r => Text(r["EventId"]) == eventId && r["IsActive"]?.GetValue<bool>() != false).ToList();
        var byId = registrations.ToDictionary(DataStore.IdOf);
        var splashes = store.All("DogSplashes").Where(s => Text(s["EventId"]) == eventId && byId.ContainsKey(Text(s["EventRegistrationId"]) ?? "")).ToList();
        bool Flag(JsonObject row, string name) => row?[name]?.GetValue<bool>() == true;
        bool IsPreReg(JsonObject reg) => reg["EventRegType"]?.GetValue<int>() == (int)EventRegistrationType.PreReg;
        bool IsNoShow(JsonObject reg) => Flag(reg, "EventNoShow") || Flag(reg, "NoShow");
        bool Paid(JsonObject splash) => Flag(byId[Text(splash["EventRegistrationId"])], "PrePaid") || Flag(byId[Text(splash["EventRegistrationId"])], "CheckedIn");
        bool PreRegSplash(JsonObject splash) => splash["RegType"]?.GetValue<int>() == (int)EventRegistrationType.PreReg;
        var defaults = store.All("GlobalDefaults").FirstOrDefault() ?? new JsonObject();
        decimal Fee(string name) => defaults[name]?.GetValue<decimal>() ?? 0;
        var dogs = registrations.Select(r => store.Get("Dogs", Text(r["DogId"]))).Where(d => d != null).ToList();
        var closedLate = ev.EndDate != null && DateOnly.FromDateTime(ev.CloseDate ?? DateTime.UtcNow) > ev.EndDate.Value.AddDays(14);

        return new EventSummariesModel
        {
            PreRegParticipants = registrations.Count(IsPreReg),
            PreRegParticipantsWhoShowedUp = registrations.Count(r => IsPreReg(r) && Flag(r, "CheckedIn")),
            WalkInParticipants = registrations.Count(r => !IsPreReg(r)),
            NewNADDogs = dogs.Count(d => ev.StartDate != null && ev.EndDate != null && DateTime.TryParse(Text(d["DateCreatedUtc"]), out var created)
                && DateOnly.FromDateTime(created) >= ev.StartDate && DateOnly.FromDateTime(created) <= ev.EndDate),
            TotalParticipantsThatAttended = registrations.Count(r => Flag(r, "CheckedIn")),
            TitlesEarned = store.All("DogTitles").Count(t => Text(t["EventId"]) == eventId),
            PreRegSplashes = splashes.Count(PreRegSplash),
            PaidPreRegSplashes = splashes.Count(s => PreRegSplash(s) && Paid(s)),
            QuickRegSplashes = splashes.Count(s => !PreRegSplash(s)),
            PaidQuickRegSplashes = splashes.Count(s => !PreRegSplash(s) && Paid(s)),
            TotalRegisteredSplashes = splashes.Count,
            TotalPaidSplashes = splashes.Count(Paid),
            ScoresEntered = splashes.Count(IsScored),
            ScoresRemainingToEnter = splashes.Count(s => !IsScored(s)),
            NoShows = registrations.Count(IsNoShow),
            MissedSplashes = splashes.Count(s => IsNoShow(byId[Text(s["EventRegistrationId"])]) && !IsScored(s)),
            LateFee = closedLate ? Fee("EventLateFee") : 0,
            JaldezoDailyFee = Fee("JaldezoDailyFee"),
            DockDailyFee = Fee("DockDailyFee"),
            EventDailyFee = Fee("EventDailyFee"),
            EventSplashFee = Fee(ev.Country == Country.CA ? "PaymentPerSplashCA" : "PaymentPerSplashUS"),
            JaldezoRegistrationPrice = Fee("JaldezoRegistrationPrice"),
            CreditCardSurcharge = Fee("CreditCardSurchargePercent"),
            PublicEventPercent = Fee("PublicEventPercent"),
        };
    }
}
