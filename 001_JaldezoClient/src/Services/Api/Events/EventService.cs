/*
 * Client for the server's Events endpoints, covering admin and public event grids, reports,
 * scoreboards, duplication, closing, placements, judge sheets, qualifiers and facility files.
 * Every call goes through the one injected HttpClient, and most pass ids in the query string.
 * Failure handling differs by method: grid reads throw on anything but 200, and GetDropdownAsync
 * swaps failure for an empty envelope. Plain GETs throw via GetFromJsonAsync, writes return the
 * ToApiResponse wrapper, and CapturePlacementsAsync discards the reply.
 */
using GoogleMapsComponents.Maps;
using System.Net.Http.Json;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Generic;
using System.Net;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Scoreboard;

namespace Jaldezo.Client.Services.Api.Events
{
    public class EventService
    {
        private readonly HttpClient _httpClient;

        public EventService(HttpClient client)
        {
            _httpClient = client;
        }

        /// <summary>
        /// Only status 200 is accepted. For example, a 401 becomes a plain Exception whose message
        /// ends in Unauthorized, not an HttpRequestException.
        /// </summary>
        public async Task<TelerikDataEnvelope<EventGridModel>> GetGridAsync(EventGridFilterModel req)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Events/GetGrid", req);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<EventGridModel>>();
            }
            else
            {
                throw new Exception(
                    $"The service returned with status {response.StatusCode}");
            }
        }

        public async Task<TelerikDataEnvelope<EventReportGridModel>> GetReportGridAsync(EventReportGridFilterModel req)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Events/GetEventReportGrid", req);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<EventReportGridModel>>();
            }
            else
            {
                throw new Exception(
                    $"The service returned with status {response.StatusCode}");
            }
        }

        /// <summary>
        /// Takes the same filter model as GetGridAsync but posts it to the public endpoint; the
        /// 200-only rule and the exception text are the same.
        /// </summary>
        public async Task<TelerikDataEnvelope<EventGridModel>> GetPublicGrid(EventGridFilterModel req)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Events/GetPublicGrid", req);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<EventGridModel>>();
            }
            else
            {
                throw new Exception(
                    $"The service returned with status {response.StatusCode}");
            }
        }

        public async Task<EventEditModel?> GetByIdAsync(string id)
        {
            return await _httpClient.GetFromJsonAsync<EventEditModel>($"api/Events/GetById?id={id}");
        }
        /// <summary>
        /// A non-success status throws from GetFromJsonAsync. A reply of [] gives an empty list,
        /// while a JSON null body gives null.
        /// </summary>
        public async Task<List<EventGridModel>> GetEventConflicts(string id)
        {
            return await _httpClient.GetFromJsonAsync<List<EventGridModel>>($"api/Events/GetEventConflicts?id={id}");
        }
        public async Task<EventSummariesModel?> GetEventSummaries(string eventId)
        {
            return await _httpClient.GetFromJsonAsync<EventSummariesModel>($"api/Events/GetEventSummaries?eventId={eventId}");
        }
        public async Task<List<EventEditModel>?> GetByFacilityId(string id)
        {
            return await _httpClient.GetFromJsonAsync<List<EventEditModel>>($"api/Events/GetByFacilityId?id={id}");
        }
        public async Task<ApiResponse<string>> AddAsync(EventEditModel model)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Events/Add", model);

            return await response.ToApiResponse<string>();
        }
        public async Task<ApiResponse<string>> AddDuplicateEventAsync(DuplicateEventModel model)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Events/AddDuplicateEvent", model);

            return await response.ToApiResponse<string>();
        }

        /// <summary>
        /// The eventId goes in the query string of a GET, and each result is read into the dog grid
        /// model.
        /// </summary>
        public async Task<List<DogGridModel>> GetCheckedOutDogsWithScoresAsync(string eventId)
        {
            return await _httpClient.GetFromJsonAsync<List<DogGridModel>>(
                $"api/Events/CheckedOutDogsWithScores?eventId={eventId}");
            
        }

        public async Task<ApiResponse<string>> CloseEventAsync(string eventId)
        {
            // The id string itself is the JSON body, so an id abc is sent as the quoted text "abc"
            // rather than as a query parameter like the other event calls.
            var response = await _httpClient.PostAsJsonAsync("api/Events/CloseEvent", eventId);

            return await response.ToApiResponse<string>();
        }

        public async Task<ApiResponse<string>> UpdateAsync(EventEditModel model)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Events/Update", model);

            return await response.ToApiResponse<string>();
        }

        public async Task CapturePlacementsAsync(string eventId, string selectedClass, SplashType splashType)
        {
            // The response is ignored: a 4xx or 5xx status returns normally, and only transport
            // errors surface as exceptions. The enum is formatted by ToString, which gives the
            // member name, or the number for a value outside the enum.
            await _httpClient.GetAsync($"api/Events/CapturePlacements?eventId={eventId}&selectedClass={selectedClass}&splashType={splashType}");
        }

        public async Task<ApiResponse<string>> DeleteAsync(string id)
        {
            var response = await _httpClient.DeleteAsync($"api/Events/Delete?id={id}");

            return await response.ToApiResponse<string>();
        }

        public async Task<DropdownDataEnvelope<DropdownItem>> GetDropdownAsync(DataSourceRequestExtra request)
        {
            // Unlike the grid reads, any 2xx status counts as success here. A failure yields an
            // empty envelope instead of an exception, so callers cannot tell a failed load from an
            // empty result.
            var response = await _httpClient.PostAsJsonAsync<DataSourceRequestExtra>("api/Events/GetDropdown", request);
            
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<DropdownDataEnvelope<DropdownItem>>();
            }
            else
            {
                return new DropdownDataEnvelope<DropdownItem>();
            }
        }

        public async Task<TelerikDataEnvelope<ScoreboardEventModel>> GetScoreboardGridAsync(ScoreboardEventFilterModel req)
        {
            var response = await _httpClient.PostAsJsonAsync("api/Events/GetScoreboardGrid", req);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<ScoreboardEventModel>>();
            }
            else
            {
                throw new Exception(
                    $"The service returned with status {response.StatusCode}");
            }
        }

        public async Task<EventJudgeSheetModel?> GetJudgeSheetAsync(string eventId, string splashId)
        {
            // Both ids are path segments rather than query parameters; with eventId e1 and
            // splashId s2 the request is api/Events/judgeSheet/e1/s2.
            return await _httpClient.GetFromJsonAsync<EventJudgeSheetModel>($"api/Events/judgeSheet/{eventId}/{splashId}");
        }

        public async Task<List<DropdownItem>?> GetEventsForQualifiersAsync(string seasonId)
        {
            // The season id is a path segment, and a non-success status throws from
            // GetFromJsonAsync.
            return await _httpClient.GetFromJsonAsync<List<DropdownItem>>($"api/Events/EventsForQualifier/{seasonId}");
        }

		/// <summary>
		/// No argument is sent; the URL is a fixed path with a trailing slash, so the client does
		/// not pick the year.
		/// </summary>
		public async Task<EventGridModel?> GetChampionshipForCurrentYear()
		{
			return await _httpClient.GetFromJsonAsync<EventGridModel>($"api/Events/GetChampionshipForCurrentYear/");
		}
        
        public async Task<List<EventFacilityFileEditModel>> GetEventFacilityFiles(string eventId)
        {
            return await _httpClient.GetFromJsonAsync<List<EventFacilityFileEditModel>>($"api/Events/GetEventFacilityFiles?id={eventId}");
        }

        /// <summary>
        /// Uses both styles at once: the event id goes in the query string while the facility file
        /// ids form the JSON array body.
        /// </summary>
        public async Task<ApiResponse<string>> AttachFacilityFiles(string eventId, List<string> facilityFileIds)
        {
            var response = await _httpClient.PostAsJsonAsync($"api/Events/AttachFacilityFiles?eventId={eventId}", facilityFileIds);

            return await response.ToApiResponse<string>();
        }
    }

}
