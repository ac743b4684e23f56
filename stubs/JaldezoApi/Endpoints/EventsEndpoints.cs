// Stand-in for the Jaldezo backend, which is not in this code base: api/Events.
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Generic;
using JaldezoApi.Api;
using JaldezoApi.Store;
using Telerik.DataSource.Extensions;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>api/Events (store collection "Events").</summary>
public static class EventsEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var events = api.MapGroup("Events");

        // POST a DataSourceRequestExtra → DropdownDataEnvelope of {Name, Value = id}, the request's
        // filter and paging applied (an empty request: all events).
        events.MapPost("GetDropdown", async (HttpRequest request, DataStore store) =>
        {
            var (dataSourceRequest, error) = await ApiResults.ReadBody<DataSourceRequestExtra>(request);
            if (error != null)
            {
                return error;
            }

            var result = Dropdown(store.All("Events"), "Name").ToDataSourceResult(dataSourceRequest);
            return ApiResults.Json(new DropdownDataEnvelope<DropdownItem>
            {
                Data = result.Data.Cast<DropdownItem>().ToList(),
                Total = result.Total,
            });
        });
    }
}
