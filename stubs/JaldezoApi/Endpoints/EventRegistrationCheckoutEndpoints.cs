// Stand-in for the Jaldezo backend, which is not in this code base: api/EventRegistration.
using System.Text.Json.Nodes;
using Agilx.Extensions;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.EventRegistration;
using JaldezoApi.Api;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/EventRegistration (store collections "EventRegistrations": the fields of the EventRegistration
/// entity; "DogSplashes": one row per splash a registration entered, with EventRegistrationId and EventSplashId).
/// </summary>
public static class EventRegistrationCheckoutEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var registrations = api.MapGroup("EventRegistration");

        // One registration as the checkout lists it: dog, amount due and the splashes entered.
        registrations.MapGet("GetEventRegistrationCheckoutViewModel/{id}", (string id, DataStore store) =>
            ApiResults.Json(CheckoutViewModel(store, store.Get("EventRegistrations", id))));
    }

    private static EventRegistrationCheckoutViewModel CheckoutViewModel(DataStore store, JsonObject row)
    {
        var model = DataStore.As<EventRegistrationCheckoutViewModel>(row);
        if (model == null)
        {
            return null;
        }

        var dog = store.Get("Dogs", model.DogId);
        model.DogName = Text(dog?["CallName"]);
        model.JaldezoNumber = dog?["JaldezoNumber"]?.GetValue<int>();
        model.EventName = Text(store.Get("Events", model.EventId)?["Name"]);
        model.SplashDescriptions = store.All("DogSplashes")
            .Where(s => Text(s["EventRegistrationId"]) == model.Id)
            .Select(s => store.Get("EventSplashes", Text(s["EventSplashId"])))
            .Where(splash => splash != null)
            .OrderBy(splash => splash["SplashDate"]?.GetValue<DateTime>())
            .Select(splash => $"{splash["SplashDate"]?.GetValue<DateTime>():d} {Text(splash["Label"])}: "
                              + $"{((SplashType)(splash["SplashType"]?.GetValue<int>() ?? 0)).GetDisplayAttribute()} #{Text(splash["SplashNumber"])}")
            .ToList();
        return model;
    }
}
