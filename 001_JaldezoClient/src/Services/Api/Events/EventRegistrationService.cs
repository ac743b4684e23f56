/*
 * Client-side gateway to the EventRegistration API, covering registration grids, registration by
 * owner or secretary, updates, deletion, and no-show tracking. Every method makes a single request
 * on the injected HttpClient and returns its deserialized body; the class holds no other state.
 * Three error styles coexist. Grid methods test for status 200 and throw an Exception naming the
 * status. Plain reads through GetFromJsonAsync throw HttpRequestException on a non-success status.
 * The ApiResponse methods pass the response to ToApiResponse, so callers inspect a result instead
 * of catching an exception.
 */
using System.Text.Json;
using Jaldezo.Shared.Models.Emails;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Facilities;
using System.Net.Http.Json;
using Jaldezo.Client.Extensions;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Client.Services.Api.Events;

public class EventRegistrationService
{
    private readonly HttpClient _httpClient;

    public EventRegistrationService(HttpClient client)
    {
        _httpClient = client;
    }

    /// <summary>
    /// Posts the filter model and reads a TelerikDataEnvelope of registrations. Any status other
    /// than exactly 200 becomes an Exception carrying the status name, for example "The service
    /// returned with status NotFound".
    /// </summary>
    public async Task<TelerikDataEnvelope<DogEventRegistrationViewModel>> GetDogEventRegistrations(DogEventRegistrationGridFilterModel filterModel)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventRegistration/GetDogEventRegistrations", filterModel);

        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<DogEventRegistrationViewModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    public async Task<List<SystemEmailTargetEditModel>> GetEventRegistrationOwnerEmails(string eventId)
    {
        // The event id goes in as a path segment, not as a query parameter like most other
        // methods. For id 42 the request is
        // api/EventRegistration/GetEventRegistrationOwnerEmails/42.
        return await _httpClient.GetFromJsonAsync<List<SystemEmailTargetEditModel>>("api/EventRegistration/GetEventRegistrationOwnerEmails/" + eventId);
    }

    public async Task<TelerikDataEnvelope<EventRegistrationGridModel>> GetEventRegistrationGridAsync(EventRegFilterModel req)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventRegistration/GetEventRegistrationGrid", req);

        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<EventRegistrationGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    public async Task<EventRegistrationInformation> GetUserEventRegistrationInformationAsync(string eventId)
    {
        return await _httpClient.GetFromJsonAsync<EventRegistrationInformation>("api/EventRegistration/GetUserEventRegistrationInformation?eventId=" + eventId);
    }

    public async Task<ApiResponse<EventRegistrationCheckoutViewModel>> GetEventRegistrationCheckoutViewModel(string registrationId)
    {
        var response = await _httpClient.GetAsync("api/EventRegistration/GetEventRegistrationCheckoutViewModel/" + registrationId);

        return await response.ToApiResponse<EventRegistrationCheckoutViewModel>();
    }

    public async Task<ApiResponse<EventRegistrationInformation>> GetOwnerEventRegistrationInformationAsync(EventRegOwnerRequestModel req)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventRegistration/GetOwnerEventRegistrationInformation", req);

        return await response.ToApiResponse<EventRegistrationInformation>();
    }

    /// <summary>
    /// Owner and secretary registration send the same RegisterEventModel and expect the same
    /// response type; only the endpoint path differs between the two methods.
    /// </summary>
    public async Task<ApiResponse<RegisterEventResponseModel>> OwnerEventRegistrationAsync(RegisterEventModel model)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventRegistration/OwnerRegisterEvent", model);

        return await response.ToApiResponse<RegisterEventResponseModel>();
    }

    public async Task<ApiResponse<RegisterEventResponseModel>> SecretaryEventRegistrationAsync(RegisterEventModel model)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventRegistration/SecretaryRegisterEvent", model);

        return await response.ToApiResponse<RegisterEventResponseModel>();
    }

    public async Task<ApiResponse<string>> UpdateEventRegistrationAsync(EventRegistrationGridModel model)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventRegistration/UpdateEventRegistration", model);
        return await response.ToApiResponse<string>();
    }

    public async Task<ApiResponse<string>> DeleteAsync(string id)
    {
        var response = await _httpClient.DeleteAsync("api/EventRegistration/DeleteEventRegistration?id=" + id);
        return await response.ToApiResponse<string>();
    }

    /// <summary>
    /// GetFromJsonAsync&lt;bool&gt; needs the body to be a JSON true or false; any other body makes
    /// deserialization throw.
    /// </summary>
    public async Task<bool> IsRegisteredForEventAsync(string eventId)
    {
        return await _httpClient.GetFromJsonAsync<bool>("api/EventRegistration/IsRegisteredForEvent?eventId=" + eventId);
    }
    public async Task<List<NoShowMemberGridModel>> GetMemberEventNoShows(string userId)
    {
        return await _httpClient.GetFromJsonAsync<List<NoShowMemberGridModel>>("api/EventRegistration/GetMemberEventNoShows?userId=" + userId);
    }
    public async Task<List<NoShowEventRegGridModel>> GetMemberRegistrationNoShows(string userId)
    {
        return await _httpClient.GetFromJsonAsync<List<NoShowEventRegGridModel>>("api/EventRegistration/GetMemberRegistrationNoShows?userId=" + userId);
    }
    public async Task<List<NoShowGridModel>> GetNoShowGridForEvent(string eventId)
    {
        return await _httpClient.GetFromJsonAsync<List<NoShowGridModel>>("api/EventRegistration/GetNoShowGridForEvent?eventId=" + eventId);
    }

    public async Task<TelerikDataEnvelope<NoShowGridModel>> GetEventNoShowGrid(NoShowFilterModel filterModel)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventRegistration/GetEventNoShowGrid", filterModel);

        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<NoShowGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    /// <summary>
    /// Posts the same NoShowFilterModel and reads the same envelope type as GetEventNoShowGrid;
    /// only the endpoint differs, and so does the status check's outcome.
    /// </summary>
    public async Task<TelerikDataEnvelope<NoShowGridModel>> GetDroppedSplashesGrid(NoShowFilterModel filterModel)
    {
        var response = await _httpClient.PostAsJsonAsync("api/EventRegistration/GetDroppedSplashesGrid", filterModel);

        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return await response.Content.ReadFromJsonAsync<TelerikDataEnvelope<NoShowGridModel>>();
        }

        throw new Exception($"The service returned with status {response.StatusCode}");
    }

    /// <summary>
    /// The bool result comes straight from the JSON body. A non-success status throws
    /// HttpRequestException before any value is read.
    /// </summary>
    public async Task<bool> SetNoShowsOnEventClose(string eventId)
    {
        return await _httpClient.GetFromJsonAsync<bool>("api/EventRegistration/SetNoShowsOnEventClose?eventId=" + eventId);
    }
    public async Task<List<NoShowEventRegGridModel>> GetMemberEventRegistrationNoShows(string userId, string eventId)
    {
        // Both ids go into the query string. With userId "u1" and eventId "e9" the path ends in
        // ?userId=u1&eventId=e9. A null id concatenates as an empty string, leaving that parameter
        // empty.
        return await _httpClient.GetFromJsonAsync<List<NoShowEventRegGridModel>>("api/EventRegistration/GetMemberEventRegistrationNoShows?userId=" + userId + "&eventId=" + eventId);
    }

    public async Task<List<DropdownItem>> GetEventRegDropdownForEvent(string eventId)
    {
        return await _httpClient.GetFromJsonAsync<List<DropdownItem>>("api/EventRegistration/GetEventRegDropdownForEvent?eventId=" + eventId);
    }

    public async Task<bool> SetNoShowAndVetNoteForEventReg(string eventRegId, bool noShow, bool hasVetNote)
    {
        // String interpolation formats the bool arguments as True or False. So eventRegId "r1",
        // noShow true and hasVetNote false give ?eventRegId=r1&noShow=True&hasVetNote=False.
        return await _httpClient.GetFromJsonAsync<bool>($"api/EventRegistration/SetNoShowAndVetNoteForEventReg?eventRegId={eventRegId}&noShow={noShow}&hasVetNote={hasVetNote}");
    }
}
