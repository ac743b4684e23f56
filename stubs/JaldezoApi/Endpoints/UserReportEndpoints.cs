// Stand-in for the Jaldezo backend, which is not in this code base: api/User.
using System.Text.Json.Nodes;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Generic;
using JaldezoApi.Api;
using JaldezoApi.Auth;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/User: GetSecretariesDropdown; GetEventReportFilter and SaveEventReportFilter (one saved
/// events-report filter per user, collection "EventReportFilters", Id = user id).
/// </summary>
public static class UserReportEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var user = api.MapGroup("User");

        // The saved filter, or 200 with an empty body when there is none.
        user.MapGet("GetEventReportFilter", (HttpContext http, DataStore store) =>
        {
            var saved = store.Get("EventReportFilters", http.User.GetId())?["Filter"];
            return saved == null ? Results.Text("", "application/json") : ApiResults.Json(saved);
        });

        user.MapPost("SaveEventReportFilter", async (HttpContext http, DataStore store) =>
        {
            var (filter, error) = await ApiResults.ReadBody<EventReportGridFilterModel>(http.Request);
            if (error != null)
            {
                return error;
            }
            filter.DataSourceRequest = null;
            var row = new JsonObject { ["Id"] = http.User.GetId(), ["Filter"] = DataStore.ToRow(filter) };
            if (!store.Update("EventReportFilters", row))
            {
                store.Add("EventReportFilters", row);
            }
            return ApiResults.Id(http.User.GetId());
        });
    }
}
