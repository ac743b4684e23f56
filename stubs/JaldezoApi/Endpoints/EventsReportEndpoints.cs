// Stand-in for the Jaldezo backend, which is not in this code base: api/Events.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Models.Events;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>api/Events (collection "Events": EventEditModel rows): GetEventReportGrid.</summary>
public static class EventsReportEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var events = api.MapGroup("Events");

        // The events report: the filter's facility, secretary, season and status, and the events that
        // overlap StartDate..EndDate; then search, inactive rows and the grid's own request.
        events.MapPost("GetEventReportGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            var from = DateOnly.TryParse(Text(body["StartDate"])?.Split('T')[0], out var start) ? start : (DateOnly?)null;
            var to = DateOnly.TryParse(Text(body["EndDate"])?.Split('T')[0], out var end) ? end : (DateOnly?)null;
            var rows = store.All("Events")
                .Where(row => Matches(body, row, "FacilityId", "FacilityId")
                              && Matches(body, row, "SecretaryUserId", "SecretaryUserId")
                              && Matches(body, row, "SeasonId", "SeasonId")
                              && Matches(body, row, "EventStatus", "Status"))
                .Select(row => ReportModel(store, row))
                .Where(e => (from == null || (e.EndDate ?? e.StartDate) >= from) && (to == null || e.StartDate <= to));
            return Grid(rows, filter);
        });
    }

    /// <summary>True when the filter leaves the field open or the row has the filter's value.</summary>
    private static bool Matches(JsonObject body, JsonObject row, string filterField, string rowField) =>
        string.IsNullOrEmpty(Text(body[filterField])) || Text(body[filterField]) == Text(row[rowField]);

    /// <summary>An event row as a report row: season year, facility and secretary names and the splash count from the store.</summary>
    private static EventReportGridModel ReportModel(DataStore store, JsonObject row)
    {
        var report = DataStore.As<EventReportGridModel>(row);
        report.SecretaryId ??= Text(row["SecretaryUserId"]);
        report.SeasonYear = int.TryParse(FacilitiesEndpoints.EventYear(store, row), out var year) ? year : null;
        report.FacilityName = Text(store.Get("Facilities", report.FacilityId)?["Name"]) ?? report.FacilityName;
        report.SecretaryName = UserName(store.Get("Users", report.SecretaryId)) ?? report.SecretaryName;
        report.Location ??= "";
        report.Splashes = store.All("EventSplashes").Count(s => Text(s["EventId"]) == report.Id);
        return report;
    }
}
