// Stand-in for the Jaldezo backend, which is not in this code base: api/Events.
using System.Text.Json;
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Scoreboard;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.EventSplashes;
using JaldezoApi.Api;
using JaldezoApi.Store;
using Telerik.DataSource.Extensions;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Events (store collection "Events": the fields of EventEditModel/EventGridModel, FacilityName,
/// Location = "City, State"): the public reads (anonymous) and the scoreboard reads (the dropdown is in DogRecordsEndpoints);
/// GetById is in EventsEditorEndpoints.
/// </summary>
public static class EventsEndpoints
{
    /// <summary>Statuses an event is not shown to the public in.</summary>
    private static readonly EventStatus[] Unpublished = [EventStatus.Pending, EventStatus.Cancelled, EventStatus.Draft];

    public static void Map(IEndpointRouteBuilder api)
    {
        var events = api.MapGroup("Events");

        // A facility's active events, latest first.
        events.MapGet("GetByFacilityId", (DataStore store, string id = null) => ApiResults.Json(store.All("Events")
                .Where(row => Text(row["FacilityId"]) == id && row["IsActive"]?.GetValue<bool>() != false)
                .Select(row => EventsEditorEndpoints.EditModel(store, row))
                .OrderByDescending(e => e.StartDate)
                .ToList()))
            .AllowAnonymous();

        // The public event list: active public events not pending/cancelled/draft, that end on or after
        // StartDate and start on or before EndDate; with an Address, only those within Distance miles
        // (Distance = miles from the address on each row). Then search text, sort and page.
        events.MapPost("GetPublicGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            var model = body.Deserialize<EventGridFilterModel>(ApiResults.Web);
            var rows = store.All<EventGridModel>("Events")
                .Zip(store.All<EventEditModel>("Events"))
                .Where(pair => pair.First.IsActive && pair.Second.Public && !Unpublished.Contains(pair.Second.Status))
                .Select(pair => pair.First)
                .Where(e => model.StartDate == null || (e.EndDate ?? e.StartDate) >= model.StartDate)
                .Where(e => model.EndDate == null || e.StartDate <= model.EndDate);
            rows = WithinDistance(rows, model.Address, model.Distance, e => (e.Latitude, e.Longitude), (e, miles) => e.Distance = miles);
            return Grid(rows.OrderBy(e => e.StartDate).ToList(), filter);
        }).AllowAnonymous();
        // The events of a season and type for the scoreboards (cancelled ones left out), newest first.
        events.MapPost("GetScoreboardGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            var model = body.Deserialize<ScoreboardEventFilterModel>(ApiResults.Web);
            var splashes = store.All<EventSplashEditModel>("EventSplashes");
            var rows = store.All<EventEditModel>("Events")
                .Where(e => e.IsActive && e.Status != EventStatus.Cancelled && e.Type == model.EventType
                            && (string.IsNullOrEmpty(model.SeasonId) || e.SeasonId == model.SeasonId))
                .OrderByDescending(e => e.StartDate)
                .Select(e => new ScoreboardEventModel
                {
                    Id = e.Id, Name = e.Name, StartDate = e.StartDate, EventType = e.Type,
                    Splashes = splashes.Count(s => s.EventId == e.Id && s.IsActive),
                });
            return Grid(rows.ToList(), filter);
        });

        // The current season's championship: its ChampionshipEventId, else its national championship event.
        events.MapGet("GetChampionshipForCurrentYear/", (DataStore store) =>
            ApiResults.Json(Championship(store) is { } e ? store.Get<EventGridModel>("Events", e.Id) : null));

        // Saves national invites from an event's placements of a class and splash type (its name): the
        // first three of each division, as the scoreboard ranks them, unless already invited; answers
        // the number of invites added.
        events.MapGet("CapturePlacements", (DataStore store, string eventId = null, string selectedClass = null, string splashType = null) =>
        {
            if (!Enum.TryParse<SplashType>(splashType, out var type) || store.Get("Events", eventId) == null)
            {
                return ApiResults.Error("Unknown event or splash type.");
            }

            var season = SplashJumpsEndpoints.CurrentSeason(store);
            var divisions = SplashJumpsEndpoints.Divisions(store, type, selectedClass);
            var added = 0;
            foreach (var group in SplashJumpsEndpoints.Scores(store, type, selectedClass, s => s.EventId == eventId)
                         .GroupBy(s => s.Dog.Id)
                         .Select(g => (DogId: g.Key, Top: SplashJumpsEndpoints.Best(g.Select(s => s.Value), s => s, type).First()))
                         .GroupBy(r => SplashJumpsEndpoints.DivisionOf(divisions, r.Top)?.Id)
                         .Where(g => g.Key != null))
            {
                foreach (var (dogId, _) in SplashJumpsEndpoints.Best(group, r => r.Top, type).Take(3))
                {
                    if (!SplashJumpsEndpoints.Invites(store, dogId, type, season?.Id).Any())
                    {
                        DogInvitesEndpoints.Add(store, dogId, NationalInviteReason.Top3, type, group.Key, selectedClass, eventId);
                        added++;
                    }
                }
            }
            return ApiResults.Id(added.ToString());
        });
    }


    /// <summary>The current season's ChampionshipEventId event, else its national championship event; or null.</summary>
    public static EventEditModel Championship(DataStore store)
    {
        var season = SplashJumpsEndpoints.CurrentSeason(store);
        var events = store.All<EventEditModel>("Events").Where(e => season != null && e.SeasonId == season.Id).ToList();
        return events.FirstOrDefault(e => e.Id == season.ChampionshipEventId)
               ?? events.FirstOrDefault(e => e.Type == EventType.NationalChampionship);
    }

    /// <summary>
    /// Keeps the items within <paramref name="distance"/> miles (text; 500 when unreadable) of the address,
    /// setting each kept item's distance; without an address every item is kept.
    /// </summary>
    public static IEnumerable<T> WithinDistance<T>(IEnumerable<T> items, Jaldezo.Shared.Models.Address.AddressLocationModel address,
        string distance, Func<T, (double? Lat, double? Lng)> position, Action<T, double> setDistance)
    {
        if (address == null)
        {
            return items;
        }

        var limit = double.TryParse(distance, out var miles) ? miles : 500;
        return items.Where(item =>
        {
            var (lat, lng) = position(item);
            if (lat == null || lng == null)
            {
                return false;
            }

            var away = EventsEditorEndpoints.Miles(address.Latitude, address.Longitude, lat.Value, lng.Value);
            setDistance(item, Math.Round(away, 1));
            return away <= limit;
        }).ToList();
    }
}
