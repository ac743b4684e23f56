/*
 * Client for the watchlist endpoints, covering events and facilities. The two grid queries POST a
 * filter and require status 200. The two watched checks swallow every exception and report false.
 * The two Watch calls POST a WatchlistOptionsModel and wrap the reply as ApiResponse<bool>. The
 * two Unwatch calls are GETs that return the server's bool directly and throw on failure.
 */
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Watchlists;
using System.Net;
using System.Net.Http.Json;

namespace Jaldezo.Client.Services.Api.Watchlists
{
    public class WatchlistService
    {
        private HttpClient _client;

        public WatchlistService(HttpClient client)
        {
            _client = client;
        }

        public async Task<TelerikDataEnvelope<WatchlistEventGridModel>> GetWatchedEventsGrid(WatchlistEventGridFilterModel req)
        {
            var response = await _client.PostAsJsonAsync("api/Watchlists/GetWatchedEventsGrid", req);

            // Any status other than 200 throws; for example a 500 reply produces "The service
            // returned with status InternalServerError".
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var list = await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<WatchlistEventGridModel>>();
                return list;
            }
            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        /// <summary>
        /// Takes the same WatchlistEventGridFilterModel type as the events grid but posts to the
        /// facilities endpoint and reads facility rows.
        /// </summary>
        public async Task<TelerikDataEnvelope<WatchlistFacilityGridModel>> GetWatchedFacilitiesGrid(WatchlistEventGridFilterModel req)
        {
            var response = await _client.PostAsJsonAsync("api/Watchlists/GetWatchedFacilitiesGrid", req);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                var list = await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<WatchlistFacilityGridModel>>();
                return list;
            }
            throw new Exception($"The service returned with status {response.StatusCode}");
        }

        #region Events
        /// <summary>
        /// Because every exception maps to false, a failed request, a non-success status or an
        /// unreadable body all look the same to the caller as "not watched".
        /// </summary>
        public async Task<bool> IsEventWatched(string eventId)
        {
            try
            {
                return await _client.GetFromJsonAsync<bool>($"api/Watchlists/IsEventWatched?eventId={eventId}");
            }
            catch (Exception)
            {
                return false;
            };
        }
        /// <summary>
        /// Unlike the watched checks, this fetch and the two settings fetches below let a
        /// non-success status throw to the caller.
        /// </summary>
        public async Task<WatchlistOptionsModel> GetById(string id)
        {
            return await _client.GetFromJsonAsync<WatchlistOptionsModel>($"api/Watchlists/GetById?id={id}");
        }

        /// <summary>
        /// Takes no id and returns the options the server gives for this user's previous facility
        /// watch settings.
        /// </summary>
        public async Task<WatchlistOptionsModel> PreviousWatchedFacilitySettings()
        {
            return await _client.GetFromJsonAsync<WatchlistOptionsModel>("api/Watchlists/PreviousWatchedFacilitySettings");
        }

        public async Task<WatchlistOptionsModel> PreviousWatchedEventSettings()
        {
            return await _client.GetFromJsonAsync<WatchlistOptionsModel>("api/Watchlists/PreviousWatchedEventSettings");
        }

        /// <summary>
        /// Unlike UnwatchEvent, the reply goes through ToApiResponse&lt;bool&gt; instead of being
        /// read as a bare bool.
        /// </summary>
        public async Task<ApiResponse<bool>> WatchEvent(WatchlistOptionsModel options)
        {
            var result = await _client.PostAsJsonAsync("api/Watchlists/WatchEvent", options);
            return await result.ToApiResponse<bool>();
        }

        /// <summary>
        /// Unwatching is done with a GET; the server's bool is returned as it is, and a non-success
        /// status throws instead of giving false.
        /// </summary>
        public async Task<bool> UnwatchEvent(string eventId)
        {
            return await _client.GetFromJsonAsync<bool>($"api/Watchlists/UnwatchEvent?eventId={eventId}");
        }
        #endregion

        #region Facilities
        /// <summary>
        /// Same error handling as IsEventWatched: any exception yields false.
        /// </summary>
        public async Task<bool> IsFacilityWatched(string facilityId)
        {
            try
            {
                return await _client.GetFromJsonAsync<bool>($"api/Watchlists/IsFacilityWatched?facilityId={facilityId}");
            }
            catch (Exception)
            {
                return false;
            };
        }

        /// <summary>
        /// Mirrors WatchEvent against the facility endpoint, using the same options model.
        /// </summary>
        public async Task<ApiResponse<bool>> WatchFacility(WatchlistOptionsModel options)
        {
            var result = await _client.PostAsJsonAsync("api/Watchlists/WatchFacility", options);
            return await result.ToApiResponse<bool>();
        }

        /// <summary>
        /// Like UnwatchEvent, this is a GET whose bool comes straight from the server and which
        /// throws on a non-success status.
        /// </summary>
        public async Task<bool> UnwatchFacility(string facilityId)
        {
            return await _client.GetFromJsonAsync<bool>($"api/Watchlists/UnwatchFacility?facilityId={facilityId}");
        }
        #endregion

        /// <summary>
        /// Removes by id through HTTP DELETE, unlike the GET-based Unwatch calls, and returns an
        /// ApiResponse&lt;string&gt;.
        /// </summary>
        public async Task<ApiResponse<string>> Delete(string id)
        {
            var result = await _client.DeleteAsync($"api/Watchlists/Delete?id={id}");
            return await result.ToApiResponse<string>();
        }
    }
}
