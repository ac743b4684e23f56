// Stand-in for the Jaldezo backend, which is not in this code base: api/EventRegistration.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.Emails;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.EventSplashes;
using Jaldezo.Shared.Models.GlobalDefaults;
using Jaldezo.Shared.Models.Users;
using JaldezoApi.Api;
using JaldezoApi.Auth;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/EventRegistration: an owner's registrations for an event. Store collections:
/// "EventRegistrations" (rows of the EventRegistration entity: one per dog and event: UserId, EventId,
/// DogId, PreRegSplashes, TotalDue, TotalPaid, CheckedIn ...), "DogSplashes" (rows of the DogSplash
/// entity: one per dog and splash: EventId, DogId, EventRegistrationId, EventSplashId, DogSplashType,
/// scores) and "EventRegistrationESignatures" (DogOwnerId = the owner's user id, EventId, Signature,
/// SignerIpAddress, SignatureDateUtc).
/// </summary>
public static class EventRegistrationEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var registrations = api.MapGroup("EventRegistration");

        // Whether the signed-in user has a dog registered for the event; false for an anonymous visitor.
        registrations.MapGet("IsRegisteredForEvent", (HttpContext http, DataStore store, string eventId = null) =>
            ApiResults.Json(http.User.Identity?.IsAuthenticated == true
                && MyRegistrations(store, http.User.GetId(), eventId).Any()))
            .AllowAnonymous();

        // The owners of the dogs registered for an event (store "DogOwners"), once per address.
        registrations.MapGet("GetEventRegistrationOwnerEmails/{eventId}", (DataStore store, string eventId) =>
        {
            var dogIds = store.All("EventRegistrations")
                .Where(r => Text(r["EventId"]) == eventId && r["IsActive"]?.GetValue<bool>() != false)
                .Select(r => Text(r["DogId"]))
                .ToHashSet();
            return ApiResults.Json(store.All("DogOwners")
                .Where(o => dogIds.Contains(Text(o["DogId"])) && !string.IsNullOrEmpty(Text(o["Email"])))
                .Select(o => new SystemEmailTargetEditModel
                {
                    EmailAddress = Text(o["Email"]),
                    FirstName = Text(o["FirstName"]),
                    LastName = Text(o["LastName"]),
                })
                .DistinctBy(t => t.EmailAddress)
                .ToList());
        });

        registrations.MapGet("GetUserEventRegistrationInformation", (HttpContext http, DataStore store, string eventId = null) =>
            ApiResults.Json(Information(store, http.User.GetId(), eventId)));

        registrations.MapPost("OwnerRegisterEvent", (HttpContext http, DataStore store, RegisterEventModel model) =>
            Register(store, http.User.GetId(), model));
    }

    private static IEnumerable<JsonObject> MyRegistrations(DataStore store, string userId, string eventId) =>
        store.All("EventRegistrations").Where(r => Text(r["EventId"]) == eventId && Text(r["UserId"]) == userId
                                                   && r["IsActive"]?.GetValue<bool>() != false);

    /// <summary>The dogs the user owns (DogOwners rows with the user's id, or Dogs with OwnerId).</summary>
    public static List<DogGridModel> OwnedDogs(DataStore store, string userId)
    {
        var ids = store.All("DogOwners").Where(o => Text(o["UserId"]) == userId).Select(o => Text(o["DogId"])).ToHashSet();
        return store.All("Dogs")
            .Where(d => ids.Contains(DataStore.IdOf(d)) || Text(d["OwnerId"]) == userId)
            .Select(DataStore.As<DogGridModel>)
            .OrderBy(d => d.CallName)
            .ToList();
    }

    /// <summary>The active splashes of an event offered for registration.</summary>
    private static List<EventSplashEditModel> Splashes(DataStore store, string eventId) =>
        store.All<EventSplashEditModel>("EventSplashes")
            .Where(s => s.EventId == eventId && s.IsActive && s.HideFromReg != true)
            .ToList();

    /// <summary>
    /// The per-splash prices of an event: its own PreRegPrice/PricePerSplash, else the Global defaults of
    /// its country (US unless Canada).
    /// </summary>
    private static (decimal PreRegistration, decimal PerSplash) Prices(DataStore store, EventEditModel e)
    {
        var defaults = store.All<GlobalDefaultEditModel>("GlobalDefaults").FirstOrDefault() ?? new GlobalDefaultEditModel();
        var canada = e.Country is Country.CA or Country.Canada;
        return (e.PreRegPrice ?? (canada ? defaults.PreRegistrationCA : defaults.PreRegistrationUS),
                e.PricePerSplash ?? (canada ? defaults.PaymentPerSplashCA : defaults.PaymentPerSplashUS));
    }

    /// <summary>What the registration page shows the owner; JSON null for an unknown event.</summary>
    public static EventRegistrationInformation Information(DataStore store, string userId, string eventId)
    {
        var e = EventsEditorEndpoints.EditModel(store, store.Get("Events", eventId));
        if (e == null)
        {
            return null;
        }

        var mine = MyRegistrations(store, userId, eventId).ToList();
        var dogSplashes = store.All("DogSplashes").Where(s => Text(s["EventId"]) == eventId && s["IsActive"]?.GetValue<bool>() != false).ToList();
        var dogs = OwnedDogs(store, userId);
        foreach (var dog in dogs)
        {
            var registration = mine.FirstOrDefault(r => Text(r["DogId"]) == dog.Id);
            dog.TotalPaid = registration?["TotalPaid"]?.GetValue<decimal>() ?? 0;
            dog.PreRegSplashes = registration?["PreRegSplashes"]?.GetValue<int>();
            dog.InitialPreRegSplashes = dog.PreRegSplashes;
        }

        var dogIds = dogs.Select(d => d.Id).ToHashSet();
        var (preRegistration, perSplash) = Prices(store, e);
        var signature = store.All("EventRegistrationESignatures")
            .FirstOrDefault(s => Text(s["EventId"]) == eventId && Text(s["DogOwnerId"]) == userId);
        return new EventRegistrationInformation
        {
            Owner = DataStore.As<UserEditModel>(store.Get("Users", userId)),
            Dogs = dogs,
            Splashes = Splashes(store, eventId).Select(s => new RegisterEventSplashModel
            {
                SplashId = s.Id,
                Label = s.Label,
                Number = s.SplashNumber ?? 0,
                SplashType = s.SplashType,
                Time = s.SplashDate,
                Capacity = s.Capacity ?? 0,
                RegisteredCount = dogSplashes.Count(d => Text(d["EventSplashId"]) == s.Id),
                SelectedDogIds = dogSplashes.Where(d => Text(d["EventSplashId"]) == s.Id && dogIds.Contains(Text(d["DogId"])))
                    .Select(d => Text(d["DogId"])).ToList(),
            }).ToList(),
            DroppedSplashes = mine.Sum(r => r["DroppedSplashes"]?.GetValue<int>() ?? 0),
            PricePerSplash = perSplash,
            PreregistrationPrice = preRegistration,
            PrepaymentRequired = e.PrePayRequired,
            EventStart = e.StartDate ?? default,
            EventEnd = e.EndDate ?? e.StartDate ?? default,
            EventName = e.Name,
            FacilityName = e.FacilityName,
            EventStatus = e.Status,
            IsCheckedIn = mine.Any(r => r["CheckedIn"]?.GetValue<bool>() == true),
            EventFacilityRequiredFiles = EventsEditorEndpoints.FacilityFiles(store, e.Id).Where(f => f.IsRequiredForRegistration).ToList(),
            ESigEditModel = signature == null ? null : DataStore.As<EventRegistrationESigEditModel>(signature),
        };
    }

    /// <summary>
    /// Stores the owner's choice of splashes per dog as pre-reg entries. 400 with a JSON string when the event
    /// is unknown or the waiver is not signed (first registration only); 400 {SplashId: [message]} when a dog
    /// is chosen twice for a splash or a splash would hold more dogs than its capacity.
    /// </summary>
    public static IResult Register(DataStore store, string userId, RegisterEventModel model)
    {
        var e = store.Get<EventEditModel>("Events", model.EventId);
        if (e == null)
        {
            return ApiResults.Error("The event was not found.");
        }

        var hasSignature = store.All("EventRegistrationESignatures")
            .Any(s => Text(s["EventId"]) == e.Id && Text(s["DogOwnerId"]) == userId);
        var signature = model.SignatureModel ?? new EventRegistrationESigEditModel();
        if (!hasSignature && (!signature.IsSigned || !signature.SignatureMatch))
        {
            return ApiResults.Error("Please agree to eSignatures, acknowledge the waiver and sign with your name.");
        }

        var myDogIds = OwnedDogs(store, userId).Select(d => d.Id).ToHashSet();
        var splashes = Splashes(store, e.Id).ToDictionary(s => s.Id);
        var dogSplashes = store.All("DogSplashes").Where(s => Text(s["EventId"]) == e.Id && s["IsActive"]?.GetValue<bool>() != false).ToList();
        var chosen = (model.Splashes ?? []).Where(s => s.SplashId != null && splashes.ContainsKey(s.SplashId)).ToList();

        var errors = new Dictionary<string, string[]>();
        foreach (var splash in chosen)
        {
            var selected = splash.SelectedDogIds ?? [];
            var others = dogSplashes.Count(d => Text(d["EventSplashId"]) == splash.SplashId && !myDogIds.Contains(Text(d["DogId"])));
            var capacity = splashes[splash.SplashId].Capacity;
            if (selected.Count != selected.Distinct().Count())
            {
                errors[splash.SplashId] = ["A dog can be registered only once in a splash."];
            }
            else if (capacity != null && others + selected.Count(myDogIds.Contains) > capacity)
            {
                errors[splash.SplashId] = [$"This splash is full: {Math.Max(capacity.Value - others, 0)} place(s) left."];
            }
        }
        if (errors.Count > 0)
        {
            return ApiResults.FieldErrors(errors);
        }

        if (!hasSignature)
        {
            store.Add("EventRegistrationESignatures", new JsonObject
            {
                ["IsActive"] = true,
                ["DogOwnerId"] = userId,
                ["EventId"] = e.Id,
                ["Signature"] = signature.Signature,
                ["SignerIpAddress"] = signature.SignerIpAddress,
                ["SignatureDateUtc"] = DateTime.UtcNow.ToString("O"),
            });
        }

        var (preRegistration, _) = Prices(store, e);
        var registrations = MyRegistrations(store, userId, e.Id).ToList();
        var registrationIds = new List<string>();
        foreach (var dogId in myDogIds)
        {
            var wanted = chosen.Where(s => s.SelectedDogIds?.Contains(dogId) == true).Select(s => s.SplashId).ToHashSet();
            var registration = registrations.FirstOrDefault(r => Text(r["DogId"]) == dogId);
            var current = dogSplashes.Where(d => Text(d["DogId"]) == dogId).ToList();

            if (wanted.Count == 0)
            {
                if (registration != null && (registration["TotalPaid"]?.GetValue<decimal>() ?? 0) == 0
                                         && registration["CheckedIn"]?.GetValue<bool>() != true)
                {
                    current.ForEach(d => store.Delete("DogSplashes", DataStore.IdOf(d)));
                    store.Delete("EventRegistrations", DataStore.IdOf(registration));
                }
                continue;
            }

            var fields = new JsonObject
            {
                ["PreRegSplashes"] = wanted.Count,
                ["TotalDue"] = wanted.Count * preRegistration,
            };
            string registrationId;
            if (registration == null)
            {
                fields["IsActive"] = true;
                fields["UserId"] = userId;
                fields["HandlerId"] = userId;
                fields["EventId"] = e.Id;
                fields["DogId"] = dogId;
                fields["EventRegType"] = (int)EventRegistrationType.PreReg;
                fields["TotalPaid"] = 0m;
                fields["CheckedIn"] = false;
                fields["DateCreatedUtc"] = DateTime.UtcNow.ToString("O");
                registrationId = store.Add("EventRegistrations", fields);
            }
            else
            {
                registrationId = DataStore.IdOf(registration);
                fields["Id"] = registrationId;
                store.Update("EventRegistrations", fields);
            }
            registrationIds.Add(registrationId);

            foreach (var dropped in current.Where(d => !wanted.Contains(Text(d["EventSplashId"]))))
            {
                store.Delete("DogSplashes", DataStore.IdOf(dropped));
            }
            foreach (var splashId in wanted.Where(id => current.All(d => Text(d["EventSplashId"]) != id)))
            {
                store.Add("DogSplashes", new JsonObject
                {
                    ["IsActive"] = true,
                    ["EventId"] = e.Id,
                    ["DogId"] = dogId,
                    ["EventRegistrationId"] = registrationId,
                    ["EventSplashId"] = splashId,
                    ["RegType"] = (int)EventRegistrationType.PreReg,
                    ["DogSplashType"] = (int)splashes[splashId].SplashType,
                    ["DogSplashSeasonId"] = e.SeasonId,
                    ["DogSplashStatSeasonId"] = e.StatSeasonId,
                });
            }
        }

        return ApiResults.Json(new RegisterEventResponseModel
        {
            EventId = e.Id,
            MemberUserId = userId,
            EventRegistrationIds = registrationIds,
        });
    }
}
