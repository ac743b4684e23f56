// Stand-in for the Jaldezo backend, which is not in this code base: api/Events.
using System.Text.Json;
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.EventSplashes;
using JaldezoApi.Api;
using JaldezoApi.Store;
using Telerik.DataSource.Extensions;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Events (store collection "Events": the fields of EventEditModel/EventGridModel, FacilityName,
/// Location = "City, State"): the dropdown, the public reads (anonymous) and the scoreboard reads;
/// GetById is in EventsCheckoutEndpoints.
/// </summary>
public static class EventsEndpoints
{
    /// <summary>Statuses an event is not shown to the public in.</summary>
    private static readonly EventStatus[] Unpublished = [EventStatus.Pending, EventStatus.Cancelled, EventStatus.Draft];

    public static void Map(IEndpointRouteBuilder api)
    {
        var events = api.MapGroup("Events");

        // POST a DataSourceRequestExtra → DropdownDataEnvelope of {Name, Value = id} of all events, newest
        // first, the request's filter and paging applied (an empty request: all events); the event named
        // by Extra (the one selected) is always among them.
        events.MapPost("GetDropdown", async (HttpRequest request, DataStore store) =>
        {
            var (dataSourceRequest, error) = await ApiResults.ReadBody<DataSourceRequestExtra>(request);
            if (error != null)
            {
                return error;
            }

            var all = store.All("Events").OrderByDescending(e => Text(e["StartDate"]))
                .Select(row => new DropdownItem { Name = Text(row["Name"]), Value = DataStore.IdOf(row) }).ToList();
            var result = all.ToDataSourceResult(dataSourceRequest);
            var data = result.Data.Cast<DropdownItem>().ToList();
            data.AddRange(all.Where(item => item.Value == dataSourceRequest.Extra && !data.Any(d => d.Value == item.Value)));
            return ApiResults.Json(new DropdownDataEnvelope<DropdownItem> { Data = data, Total = result.Total });
        });

        // A facility's active events, latest first.
        events.MapGet("GetByFacilityId", (DataStore store, string id = null) => ApiResults.Json(store.All("Events")
                .Where(row => Text(row["FacilityId"]) == id && row["IsActive"]?.GetValue<bool>() != false)
                .Select(row => EditModel(store, row))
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
    }

    /// <summary>A store row as EventEditModel with the flags the pages compute from its splashes.</summary>
    public static EventEditModel EditModel(DataStore store, JsonObject row)
    {
        var model = DataStore.As<EventEditModel>(row);
        if (model != null)
        {
            model.HasVerticalEventSplashes = store.All<EventSplashEditModel>("EventSplashes")
                .Any(s => s.EventId == model.Id && s.SplashType == SplashType.Vertical);
        }
        return model;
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
