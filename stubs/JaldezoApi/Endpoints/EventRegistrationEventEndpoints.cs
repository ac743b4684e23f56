// Stand-in for the Jaldezo backend, which is not in this code base: api/EventRegistration (the secretary's side).
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Users;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/EventRegistration: the check-in desk, registration on an owner's behalf and no-shows.
/// Store collection "EventRegistrations" (the EventRegistration entity's fields: UserId = the owner,
/// DogId, EventId, EventRegType, PreRegSplashes, OnSiteSplashes, TotalDue, TotalPaid, PrePaid, CheckedIn,
/// EventNoShow ...); the dog's entries in the event's splashes are "DogSplashes" rows.
/// </summary>
public static class EventRegistrationEventEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var registrations = api.MapGroup("EventRegistration");

        registrations.MapPost("GetEventRegistrationGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }
            var eventId = Text(body["EventId"] ?? body["eventId"]);
            return Grid(ForEvent(store, eventId).Select(r => GridRow(store, r)).OrderBy(r => r.CallName), filter);
        });

        // The check-in desk toggles CheckedIn and NoShow.
        registrations.MapPost("UpdateEventRegistration", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<EventRegistrationGridModel>(request);
            if (error != null)
            {
                return error;
            }
            var changes = new JsonObject
            {
                ["Id"] = model.Id, ["CheckedIn"] = model.CheckedIn, ["NoShow"] = model.NoShow, ["EventNoShow"] = model.NoShow,
                ["CheckInDate"] = model.CheckedIn ? DateTime.UtcNow : null,
            };
            return store.Update("EventRegistrations", changes) ? ApiResults.Id(model.Id) : ApiResults.NotFound();
        });

        registrations.MapDelete("DeleteEventRegistration", (DataStore store, string id = null) =>
        {
            if (!store.Delete("EventRegistrations", id))
            {
                return ApiResults.NotFound();
            }
            foreach (var entry in store.All("DogSplashes").Where(d => Text(d["EventRegistrationId"]) == id))
            {
                store.Delete("DogSplashes", DataStore.IdOf(entry));
            }
            return ApiResults.Id(id);
        });

        // On close, every registration not checked in is a no-show.
        registrations.MapGet("SetNoShowsOnEventClose", (DataStore store, string eventId = null) =>
        {
            foreach (var registration in ForEvent(store, eventId).Where(r => !Flag(r, "CheckedIn")))
            {
                store.Update("EventRegistrations", new JsonObject { ["Id"] = DataStore.IdOf(registration), ["NoShow"] = true, ["EventNoShow"] = true });
            }
            return ApiResults.Json(true);
        });

        registrations.MapGet("SetNoShowAndVetNoteForEventReg", (DataStore store, string eventRegId = null, bool noShow = false, bool hasVetNote = false) =>
            ApiResults.Json(store.Update("EventRegistrations", new JsonObject
            {
                ["Id"] = eventRegId, ["NoShow"] = noShow, ["EventNoShow"] = noShow, ["HasVetNote"] = hasVetNote,
                ["NoShowCleared"] = hasVetNote ? "Excuse note" : null,
            })));

        // The event's no-show owners.
        registrations.MapGet("GetNoShowGridForEvent", (DataStore store, string eventId = null) =>
        {
            var ev = store.Get("Events", eventId);
            return ApiResults.Json(ForEvent(store, eventId).Where(IsNoShow)
                .GroupBy(r => Text(r["UserId"]))
                .Select(g => new NoShowGridModel
                {
                    UserId = g.Key,
                    UserName = UserName(store.Get("Users", g.Key)),
                    NoShowCount = g.Count(),
                    MissedSplashes = g.Sum(r => EntriesOf(store, r).Count),
                    LastMissedEventId = eventId,
                    LastMissedEventName = Text(ev?["Name"]),
                    LastMissedEventDate = DataStore.As<EventEditModel>(ev)?.StartDate,
                    DogNames = g.Select(r => Text(store.Get("Dogs", Text(r["DogId"]))?["CallName"])).ToList(),
                })
                .ToList());
        });

        registrations.MapGet("GetMemberEventRegistrationNoShows", (DataStore store, string userId = null, string eventId = null) =>
        {
            var ev = store.Get("Events", eventId);
            return ApiResults.Json(ForEvent(store, eventId).Where(r => IsNoShow(r) && Text(r["UserId"]) == userId)
                .Select(r =>
                {
                    var dog = store.Get("Dogs", Text(r["DogId"])) ?? new JsonObject();
                    return new NoShowEventRegGridModel
                    {
                        EventId = eventId, EventRegistrationId = DataStore.IdOf(r), EventName = Text(ev?["Name"]),
                        UserId = userId, UserName = UserName(store.Get("Users", userId)), DogId = Text(r["DogId"]),
                        CallName = Text(dog["CallName"]), JaldezoNumber = dog["JaldezoId"]?.GetValue<int>() ?? 0,
                        MissedSplashes = EntriesOf(store, r).Count, SecretaryId = Text(ev?["SecretaryUserId"]),
                    };
                })
                .ToList());
        });

        // Value = registration id, Name = "Owner, Dog(JALDEZO #)".
        registrations.MapGet("GetEventRegDropdownForEvent", (DataStore store, string eventId = null) =>
            ApiResults.Json(ForEvent(store, eventId).Select(r => GridRow(store, r))
                .Select(r => new DropdownItem { Value = r.Id, Name = $"{r.Owner}, {r.CallName}({r.JaldezoId})" })
                .OrderBy(i => i.Name).ToList()));

        registrations.MapPost("GetOwnerEventRegistrationInformation", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<EventRegOwnerRequestModel>(request);
            return error ?? ApiResults.Json(Information(store, model.EventId, model.OwnerId));
        });

        registrations.MapPost("SecretaryRegisterEvent", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<RegisterEventModel>(request);
            return error ?? Register(store, model);
        });
    }

    private static bool Flag(JsonObject row, string name) => row?[name]?.GetValue<bool>() == true;

    private static bool IsNoShow(JsonObject registration) => Flag(registration, "EventNoShow") || Flag(registration, "NoShow");

    public static List<JsonObject> ForEvent(DataStore store, string eventId) =>
        store.All("EventRegistrations").Where(r => Text(r["EventId"]) == eventId && r["IsActive"]?.GetValue<bool>() != false).ToList();

    private static List<JsonObject> EntriesOf(DataStore store, JsonObject registration) =>
        store.All("DogSplashes").Where(d => Text(d["EventRegistrationId"]) == DataStore.IdOf(registration)).ToList();


    public static EventRegistrationGridModel GridRow(DataStore store, JsonObject registration)
    {
        var dog = store.Get("Dogs", Text(registration["DogId"])) ?? new JsonObject();
        var ownerId = Text(registration["UserId"]) ?? Text(registration["OwnerId"]);
        var entries = EntriesOf(store, registration);
        return new EventRegistrationGridModel
        {
            Id = DataStore.IdOf(registration),
            DogId = Text(registration["DogId"]),
            JaldezoId = dog["JaldezoId"]?.GetValue<int>() ?? 0,
            CallName = Text(dog["CallName"]),
            Breed = Text(dog["Breed"]),
            Class = Text(dog["Class"]),
            OwnerId = ownerId,
            Owner = UserName(store.Get("Users", ownerId)) ?? Text(dog["Owner"]),
            PreRegSplashes = entries.Count(e => e["RegType"]?.GetValue<int>() == (int)EventRegistrationType.PreReg),
            QuickRegSplashes = entries.Count(e => e["RegType"]?.GetValue<int>() != (int)EventRegistrationType.PreReg),
            EntryFee = registration["TotalDue"]?.GetValue<decimal>() ?? 0,
            EventRegType = (EventRegistrationType)(registration["EventRegType"]?.GetValue<int>() ?? 0),
            CheckedIn = Flag(registration, "CheckedIn"),
            NoShow = IsNoShow(registration),
        };
    }

    /// <summary>An owner's view of an event: the owner's dogs, the event's splashes with the dogs entered, and the fees.</summary>
    public static EventRegistrationInformation Information(DataStore store, string eventId, string ownerId)
    {
        var evRow = store.Get("Events", eventId);
        if (evRow == null)
        {
            return null;
        }
        var ev = DataStore.As<EventEditModel>(evRow);
        var registrations = ForEvent(store, eventId).Where(r => Text(r["UserId"]) == ownerId).ToList();
        var entries = store.All("DogSplashes").Where(d => Text(d["EventId"]) == eventId).ToList();
        var ownedDogIds = store.All("DogOwners").Where(o => Text(o["UserId"]) == ownerId).Select(o => Text(o["DogId"]));
        var dogs = store.All("Dogs").Where(d => Text(d["OwnerId"]) == ownerId || ownedDogIds.Contains(DataStore.IdOf(d)))
            .Select(d =>
            {
                var model = DataStore.As<DogGridModel>(d);
                var registration = registrations.FirstOrDefault(r => Text(r["DogId"]) == model.Id);
                var mine = registration == null ? new List<JsonObject>() : EntriesOf(store, registration);
                model.PreRegSplashes = mine.Count(e => e["RegType"]?.GetValue<int>() == (int)EventRegistrationType.PreReg);
                model.InitialPreRegSplashes = model.PreRegSplashes;
                model.OnSiteSplashes = mine.Count - model.PreRegSplashes;
                model.TotalPaid = registration?["TotalPaid"]?.GetValue<decimal>() ?? 0;
                return model;
            })
            .OrderBy(d => d.CallName).ToList();
        var dogIds = dogs.Select(d => d.Id).ToHashSet();

        return new EventRegistrationInformation
        {
            EventName = ev.Name,
            FacilityName = Text(store.Get("Facilities", ev.FacilityId)?["Name"]),
            EventStatus = ev.Status,
            EventStart = ev.StartDate ?? default,
            EventEnd = ev.EndDate ?? default,
            PricePerSplash = ev.PricePerSplash ?? 0,
            PreregistrationPrice = ev.PreRegPrice ?? 0,
            PrepaymentRequired = ev.PrePayRequired,
            Owner = DataStore.As<UserEditModel>(store.Get("Users", ownerId)),
            IsCheckedIn = registrations.Any(r => Flag(r, "CheckedIn")),
            DroppedSplashes = registrations.Sum(r => r["DroppedSplashes"]?.GetValue<int>() ?? 0),
            EventFacilityRequiredFiles = EventsEditorEndpoints.FacilityFiles(store, eventId).Where(f => f.IsRequiredForRegistration).ToList(),
            Dogs = dogs,
            Splashes = store.All("EventSplashes").Where(s => Text(s["EventId"]) == eventId && s["HideFromReg"]?.GetValue<bool>() != true)
                .Select(s => new RegisterEventSplashModel
                {
                    SplashId = DataStore.IdOf(s),
                    Label = Text(s["Label"]),
                    Number = s["SplashNumber"]?.GetValue<int>() ?? 0,
                    SplashType = (SplashType)(s["SplashType"]?.GetValue<int>() ?? 0),
                    Time = s["SplashDate"]?.GetValue<DateTime>() ?? default,
                    Capacity = s["Capacity"]?.GetValue<int>() ?? 0,
                    RegisteredCount = entries.Count(e => Text(e["EventSplashId"]) == DataStore.IdOf(s)),
                    SelectedDogIds = entries.Where(e => Text(e["EventSplashId"]) == DataStore.IdOf(s) && dogIds.Contains(Text(e["DogId"])))
                        .Select(e => Text(e["DogId"])).Distinct().ToList(),
                })
                .OrderBy(s => s.Time).ToList(),
        };
    }

    /// <summary>
    /// Makes the owner's registrations match the selection: a dog's entries follow the splashes that list
    /// it, as many of them pre-reg ones as the dog's posted PreRegSplashes (those already pre-reg first) and
    /// the rest on-site, priced as the page prices them; a dog left in no splash loses its registration;
    /// IsCheckIn checks the dogs in. A splash over its capacity is a 400 keyed by its id.
    /// </summary>
    public static IResult Register(DataStore store, RegisterEventModel model)
    {
        var ev = DataStore.As<EventEditModel>(store.Get("Events", model.EventId));
        if (ev == null || string.IsNullOrEmpty(model.OwnerId))
        {
            return ApiResults.Error("Unknown event or owner.");
        }

        var entries = store.All("DogSplashes").Where(d => Text(d["EventId"]) == model.EventId).ToList();
        var registrations = ForEvent(store, model.EventId).Where(r => Text(r["UserId"]) == model.OwnerId).ToList();
        var ownerDogIds = model.Dogs.Select(d => d.Id).Concat(model.Splashes.SelectMany(s => s.SelectedDogIds))
            .Concat(registrations.Select(r => Text(r["DogId"]))).Where(id => id != null).ToHashSet();

        var full = model.Splashes.Where(s =>
        {
            var others = entries.Count(e => Text(e["EventSplashId"]) == s.SplashId && !ownerDogIds.Contains(Text(e["DogId"])));
            var capacity = store.Get("EventSplashes", s.SplashId)?["Capacity"]?.GetValue<int>() ?? 0;
            return capacity > 0 && others + s.SelectedDogIds.Distinct().Count() > capacity;
        }).ToDictionary(s => s.SplashId, s => new[] { "This splash is full." });
        if (full.Count > 0)
        {
            return ApiResults.FieldErrors(full);
        }

        var response = new RegisterEventResponseModel { EventId = model.EventId, MemberUserId = model.OwnerId };
        foreach (var dogId in ownerDogIds)
        {
            var wanted = model.Splashes.Where(s => s.SelectedDogIds.Contains(dogId)).Select(s => s.SplashId).ToHashSet();
            var posted = model.Dogs.FirstOrDefault(d => d.Id == dogId);
            var registration = registrations.FirstOrDefault(r => Text(r["DogId"]) == dogId);
            if (wanted.Count == 0)
            {
                if (registration != null)
                {
                    store.Delete("EventRegistrations", DataStore.IdOf(registration));
                    entries.Where(e => Text(e["EventRegistrationId"]) == DataStore.IdOf(registration)).ToList()
                        .ForEach(e => store.Delete("DogSplashes", DataStore.IdOf(e)));
                }
                continue;
            }

            var registrationId = DataStore.IdOf(registration) ?? store.Add("EventRegistrations", new JsonObject
            {
                ["IsActive"] = true, ["DateCreatedUtc"] = DateTime.UtcNow, ["UserId"] = model.OwnerId, ["HandlerId"] = model.OwnerId,
                ["EventId"] = model.EventId, ["DogId"] = dogId,
                ["EventRegType"] = (int)(posted?.PreRegSplashes > 0 ? EventRegistrationType.PreReg : EventRegistrationType.OnSite),
                ["TotalPaid"] = 0m, ["PrePaid"] = false, ["CheckedIn"] = false, ["EventNoShow"] = false, ["DroppedSplashes"] = 0,
            });
            var mine = entries.Where(e => Text(e["EventRegistrationId"]) == registrationId).ToList();
            foreach (var entry in mine.Where(e => !wanted.Contains(Text(e["EventSplashId"]))))
            {
                store.Delete("DogSplashes", DataStore.IdOf(entry));
            }
            foreach (var splashId in wanted.Where(id => mine.All(e => Text(e["EventSplashId"]) != id)))
            {
                store.Add("DogSplashes", new JsonObject
                {
                    ["IsActive"] = true, ["EventId"] = model.EventId, ["DogId"] = dogId, ["EventRegistrationId"] = registrationId,
                    ["EventSplashId"] = splashId, ["RegType"] = (int)EventRegistrationType.OnSite,
                });
            }

            var now = store.All("DogSplashes").Where(e => Text(e["EventRegistrationId"]) == registrationId).ToList();
            var preReg = Math.Min(posted?.PreRegSplashes ?? now.Count(e => e["RegType"]?.GetValue<int>() == (int)EventRegistrationType.PreReg), now.Count);
            foreach (var (entry, index) in now.OrderByDescending(e => e["RegType"]?.GetValue<int>() == (int)EventRegistrationType.PreReg).Select((e, i) => (e, i)))
            {
                store.Update("DogSplashes", new JsonObject
                {
                    ["Id"] = DataStore.IdOf(entry),
                    ["RegType"] = (int)(index < preReg ? EventRegistrationType.PreReg : EventRegistrationType.OnSite),
                });
            }
            var changes = new JsonObject
            {
                ["Id"] = registrationId, ["PreRegSplashes"] = preReg, ["OnSiteSplashes"] = now.Count - preReg,
                ["TotalDue"] = preReg * (ev.PreRegPrice ?? 0) + (now.Count - preReg) * (ev.PricePerSplash ?? 0),
            };
            if (model.IsCheckIn)
            {
                changes["CheckedIn"] = true;
                changes["CheckInDate"] = DateTime.UtcNow;
                changes["NoShow"] = false;
                changes["EventNoShow"] = false;
            }
            store.Update("EventRegistrations", changes);
            response.EventRegistrationIds.Add(registrationId);
        }
        return ApiResults.Json(response);
    }
}
