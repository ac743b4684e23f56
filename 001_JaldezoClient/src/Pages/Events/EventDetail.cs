/*
 * Blazor page for creating and editing an event, and for cancelling, deleting, closing and
 * reopening it. OnInitializedAsync fills the division, facility and season dropdowns.
 * OnParametersSetAsync then runs LoadData for the route Id, which clears stale dropdown ids, fills
 * in the current season and works out edit rights from the user's claims. After that it adjusts
 * the splash grid columns and loads the event's splashes and summaries. SaveAndClose, ReopenEvent
 * and Cancel all save through OnValidSubmit and leave the page only when no errors remain. Closing
 * an event goes from CheckCloseEventAsync to the fee confirmation, which fills CloseEventModel and
 * opens the no-show modal in close mode.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using Jaldezo.Client.Components.Dogs;
using Jaldezo.Client.Components.EventSplashes;
using Jaldezo.Client.Components.Events;
using Jaldezo.Client.Components.Facilities;
using Jaldezo.Client.Components.Generic;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.Address;
using Jaldezo.Client.Services.Api.DogSplashes;
using Jaldezo.Client.Services.Api.Divisions;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.EventImages;
using Jaldezo.Client.Services.Api.EventSplashes;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.EventSplashes;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Seasons;
using Jaldezo.Shared.Models.Titles;
using System.Security.Claims;
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Extensions;

namespace Jaldezo.Client.Pages.Events
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/event/edit/{Id}")]
    [Route("/event/edit")]
    [Route("/event/edit/{Id}/{TabId}")]
    public partial class EventDetail : ComponentBase
    {
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private EventService EventService { get; set; }
        [Inject] private UserService UserService { get; set; }
        [Inject] private FacilityService FacilityService { get; set; }
        [Inject] private SeasonService SeasonService { get; set; }
        [Inject] private AddressService AddressService { get; set; }
        [Inject] private EventSplashService EventSplashService { get; set; }
        [Inject] private EventImagesService EventImageService { get; set; }
        [Inject] private DogSplashesService DogSplashesService { get; set; }
        [Inject] private DivisionService DivisionService { get; set; }
        [Inject] private EventRegistrationService EventRegistrationService { get; set; }
        [Inject] protected IHxMessageBoxService MessageBox { get; set; }
        [Inject] protected IHxMessengerService MessengerService { get; set; }
        [Inject] protected IJSRuntime JS { get; set; }
        /// <summary>
        /// The property named GetAuthenticationStateAsync holds the authentication state provider.
        /// LoadData reads the current user's claims through it to set the admin and edit flags.
        /// </summary>
        [Inject] private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; }

        /// <summary>
        /// Route value. It is null on the "/event/edit" route, so LoadData builds an empty model.
        /// OnValidSubmit overwrites it with the server-issued id after a new event is created.
        /// </summary>
        [Parameter]
        public string Id
        {
            get; set;
        }

        /// <summary>
        /// Optional route segment that picks the tab to show. OnParametersSetAsync falls back to
        /// "details" when it is absent.
        /// </summary>
        [Parameter]
        public string TabId
        {
            get; set;
        }

        /// <summary>
        /// True while OnValidSubmit is running. It is reset on the early validation exit as well as
        /// at the end.
        /// </summary>
        private bool _saving = false;
        /// <summary>
        /// Set in LoadData from the "AccountType" claim: "Admin" or "System Admin" counts as admin.
        /// </summary>
        private bool _isAdmin = false;
        /// <summary>
        /// True when the loaded event's status is Pending or PendingJudges.
        /// </summary>
        private bool _isPending = false;
        private bool _canEdit = false;
        private string Title => IsNew ? "Add Event" : "Edit Event";
        /// <summary>
        /// Depends on the model's Id, not the route Id. It stays true after a successful add until
        /// LoadData swaps in the saved model.
        /// </summary>
        private bool IsNew => EventEditModel?.Id == null;

        /// <summary>
        /// Set by ShouldISubmit and by the actions that save directly (reopen, save and close,
        /// cancel).
        /// </summary>
        public bool shouldsubmit { get; set; } = false;
        /// <summary>
        /// Marks that the last key pressed was Enter, so ShouldISubmit can suppress the next
        /// submit.
        /// </summary>
        public bool entersubmit { get; set; } = false;

        private EditContext EditContext { get; set; }
        /// <summary>
        /// Keeps the last United States state value while the country is switched to Canada, so
        /// UpdateCountry can restore it on switching back.
        /// </summary>
        private string OldStateName { get; set; } = null;
        /// <summary>
        /// Keeps the last Canadian province value while the country is switched to the United
        /// States.
        /// </summary>
        private string OldProvinceName { get; set; } = null;

        /// <summary>
        /// Component references are assigned only after the markup renders, which is why the
        /// methods below check them for null before use.
        /// </summary>
        private HxModal CheckedOutDogsModal { get; set; }
        private EventSplashEditOffCanvas EventSplashEditOffCanvas { get; set; }
        private CloseEventModal CloseEventModal { get; set; }
        private NoShowsModal NoShowsModal { get; set; }
        private RegisterExistingDogModal RegisterExistingDogModal { get; set; }
        private EventImageOffCanvasComponent EventImageOffCanvas { get; set; }
        private FacilityFilePickerOffCanvas FacilityFilePickerOffCanvas { get; set; }

        /// <summary>
        /// Builds a placeholder model and EditContext so the form has something to bind before
        /// parameters arrive. Facilities and Seasons fall back to empty lists so the Any() checks
        /// in LoadData never meet null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            EventEditModel = new();
            EditContext = new(EventEditModel);
            Divisions = await DivisionService.GetList();
            Facilities = await FacilityService.GetDropdown() ?? [];
            Seasons = await SeasonService.GetDropdownAsync() ?? [];
            OldStateName = null;
            OldProvinceName = null;
            StateHasChanged();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Clears errors left over from a previous event or route before loading.
            _additionalErrors.Clear();
            _persistentTabId = TabId ?? "details";
            await LoadData(Id);
            // Rebuilds the EditContext around the model that LoadData just assigned.
            EditContext = new(EventEditModel);
            // Falls back to a fresh filter when the service has none saved.
            EventSplashGridFilter = await EventSplashService.GetEventSplashFilter() ?? new EventSplashGridFilterModel();

            // make sure the proper columns are setup for the DataGrid control
            if (EventEditModel.JumpsPerSplash == 3)
            {
                DogSplashColumns.Add("Jump 3");
            }
            else
            {
                // Events with fewer than three jumps drop the third-jump column from both the
                // splash grid and the saved distance filter, so a grid never shows an empty
                // column.
                if (DogSplashColumns.Contains("Jump 3"))
                {
                    DogSplashColumns.Remove("Jump 3");
                }
                if (EventSplashGridFilter.DistanceJumpColumns.Contains("Jump 3"))
                {
                    EventSplashGridFilter.DistanceJumpColumns.Remove("Jump 3");
                }
            }
            // Saves the adjusted filter before GetEventSplashesAsync reads the grid with it.
            await EventSplashService.SaveEventSplashFilter(EventSplashGridFilter);
            await GetEventSplashesAsync();
        }

        /// <summary>
        /// Dogs that are still checked out but have scores block a silent close. They are stored in
        /// DogsNotCheckedIn for GetDogGridData and shown in a modal. When there are none, the flow
        /// goes straight to the close confirmation.
        /// </summary>
        private async Task CheckCloseEventAsync()
        {
            DogsNotCheckedIn = await EventService.GetCheckedOutDogsWithScoresAsync(EventEditModel.Id);
            if (DogsNotCheckedIn.Any())
            {
                await CheckedOutDogsModal.ShowAsync();
            }
            else
            {
                await OpenCloseEventConfirmationModalAsync();
            }
        }

        /// <summary>
        /// Ignores the request's paging and sorting and returns the whole list, with its count as
        /// the total.
        /// </summary>
        private async Task<GridDataProviderResult<DogGridModel>> GetDogGridData(GridDataProviderRequest<DogGridModel> request)
        {
            // note: server side data grid...passing into it the data that is set in the CheckCloseEventAsync method of this component
            return new GridDataProviderResult<DogGridModel>()
            {
                Data = DogsNotCheckedIn,
                TotalCount = DogsNotCheckedIn.Count,
            };
        }

        /// <summary>
        /// A null id opens the dog editor for a new dog; otherwise it opens that dog.
        /// </summary>
        private async Task AddEditDog(string id = null)
        {
            if (id == null)
            {
                NavigationManager.NavigateTo("/dog/edit");
            }
            else
            {
                NavigationManager.NavigateTo("/dog/edit/" + id);
            }
        }

        private async Task ShowRegisterExistingDogModal()
        {
            if (RegisterExistingDogModal == null) { return; }
            await RegisterExistingDogModal.ShowRegisterDogModalAsync(EventEditModel.Id);
        }

        private async Task ShowNoShowModal()
        {
            if (NoShowsModal == null) { return; }
            // Passes false as the last flag; the close flow in
            // OpenCloseEventConfirmationModalAsync passes true.
            await NoShowsModal.OpenNoShowModalAsync(EventEditModel.Id, EventEditModel.SecretaryUserId, false);
        }

        /// <summary>
        /// After confirmation, works out the closing fees into CloseEventModel, marks no-shows on
        /// the server and opens the no-show modal in close mode. OpenCloseEventModal later hands
        /// the prepared model to CloseEventModal.
        /// </summary>
        private async Task OpenCloseEventConfirmationModalAsync()
        {
            var confirm = await MessageBox.ConfirmAsync("Close Event", "Are you sure you want to close event " + EventEditModel.Name + "?");
            if (confirm)
            {
                // Stops before any fee work if the close modal has not rendered, since the
                // prepared model would have nowhere to go.
                if (CloseEventModal == null) { return; }

                var initialTime = new TimeOnly(0, 0, 0);
                // Inclusive day count. StartDate and EndDate must both be set. An end date two
                // days after the start gives 2 + 1 = 3 days.
                var days = (int)(EventEditModel.EndDate.Value.ToDateTime(initialTime) - EventEditModel.StartDate.Value.ToDateTime(initialTime)).TotalDays + 1;

                // The multiplication binds before ??, so a null SplashFee makes the product null
                // and the subtotal 0. With 40 paid splashes at 10 each, the subtotal is 400.
                var subtotal = EventSummaries.TotalPaidSplashes * EventEditModel.SplashFee ?? 0;
                var eventFee = 0m;
                var jaldeZoFee = 0m;
                var eventFeePercent = 0m;
                var publicFeeString = "";
                var jaldeZoFeeString = "";
                // Mobile dock events pay the dock daily fee. Public ones also get both a daily
                // event fee and a percentage of the public amount. The displayed public fee string
                // is whichever of the two is larger: a public amount of 1000 at 10% gives 100,
                // which beats 25/day over 3 days = 75.
                if (EventEditModel.MobileDockFacility)
                {
                    jaldeZoFee = EventSummaries.DockDailyFee * days;
                    if (EventEditModel.Public)
                    {
                        eventFee = EventSummaries.JaldezoDailyFee * days;
                        // Sets a missing public amount to 0 so the .Value reads below cannot
                        // throw.
                        EventEditModel.PublicAmount ??= 0;
                        // Math.Round on a decimal rounds to a whole amount, with midpoints going
                        // to the even number.
                        eventFeePercent = Math.Round(EventSummaries.PublicEventPercent * EventEditModel.PublicAmount.Value);
                        publicFeeString = $"{EventEditModel.PublicAmount!.Value.ToString("C0")} * {EventSummaries.PublicEventPercent.ToString("P0")} = {eventFeePercent.ToString("C2")}";
                        jaldeZoFeeString = $"{EventSummaries.JaldezoDailyFee.ToString("C0")}/day ({days}) = {eventFee.ToString("C2")}";
                        CloseEventModel.PublicFeeString = eventFeePercent > eventFee ? publicFeeString : jaldeZoFeeString;
                    }

                    CloseEventModel.JaldezoFeeString = $"{EventSummaries.DockDailyFee.ToString("C0")}/day ({days}) = {jaldeZoFee.ToString("C2")}";
                }
                else
                {
                    // Non-dock events pay only the event daily fee, and jaldeZoFee stays 0. At
                    // 25/day over 3 days, that is 75.
                    eventFee = EventSummaries.EventDailyFee * days;
                    CloseEventModel.JaldezoFeeString = $"{EventSummaries.EventDailyFee.ToString("C0")}/day ({days}) = {eventFee.ToString("C2")}";
                }

                // Specialty and RaceMeet events are charged only for splashes. Every other type
                // adds the event, dock and percentage fees: a 400 splash subtotal plus a 75 event
                // fee gives 475.
                if (EventEditModel.Type == EventType.Specialty || EventEditModel.Type == EventType.RaceMeet)
                {
                    CloseEventModel.Subtotal = subtotal;
                }
                else
                {
                    CloseEventModel.Subtotal = subtotal + eventFee + jaldeZoFee + eventFeePercent;
                }
                // Sets a missing splash fee to 0 only for the display string. The subtotal was
                // already computed above.
                EventEditModel.SplashFee ??= 0;
                CloseEventModel.TotalSplashesString = $"{EventSummaries.TotalPaidSplashes} * {EventEditModel.SplashFee.Value.ToString("C2")} = {subtotal.ToString("C2")}";
                CloseEventModel.LateFeeString = EventSummaries.LateFee.ToString("C2");
                // The late fee from the summaries is added after the subtotal for every event
                // type.
                CloseEventModel.Total = CloseEventModel.Subtotal + EventSummaries.LateFee;
                CloseEventModel.SubtotalString = CloseEventModel.Subtotal.ToString("C2");
                CloseEventModel.TotalString = CloseEventModel.Total.ToString("C2");

                // set the eventid on the model object that will be passed in to the closing event modal
                CloseEventModel.EventId = EventEditModel.Id;

                // No-shows are recorded on the server before the modal opens, so the modal can
                // show them.
                await EventRegistrationService.SetNoShowsOnEventClose(EventEditModel.Id);

                if (NoShowsModal == null) { return; }

                await NoShowsModal.OpenNoShowModalAsync(EventEditModel.Id, EventEditModel.SecretaryUserId, true);
            }
        }

        private async Task OpenCloseEventModal()
        {
            if (CloseEventModal == null) { return; }
            await CloseEventModal.CloseEventAsync(CloseEventModel);
        }

        /// <summary>
        /// Validates, asks for confirmation and sets the status back to Active, then saves. It
        /// leaves the page only if the save produced no additional errors and no field messages.
        /// </summary>
        private async Task ReopenEvent()
        {
            if (EditContext == null) { return; }

            if (EditContext.Validate())
            {
                var confirm = await MessageBox.ConfirmAsync("Re-Open Event", "Are you sure you want to re-open event " + EventEditModel.Name + "?");
                if (confirm == true)
                {
                    EventEditModel.Status = EventStatus.Active;
                    shouldsubmit = true;
                    await OnValidSubmit();

                    if ((_additionalErrors == null || _additionalErrors.Count == 0) && !EditContext.GetValidationMessages().Any())
                    {
                        await HandleCloseClick();
                    }
                }
            }
        }

        /// <summary>
        /// Validates again, then adds or updates depending on IsNew. On success it records the new
        /// id, warns about conflicting events and reloads the saved event. On failure it maps the
        /// server's validation errors onto the EditContext.
        /// </summary>
        private async Task OnValidSubmit()
        {
            _saving = true;
            _additionalErrors.Clear();

            if (!EditContext.Validate()) { _saving = false; return; }

            ApiResponse<string> response;

            if (IsNew)
            {
                response = await EventService.AddAsync(EventEditModel);
            }
            else
            {
                response = await EventService.UpdateAsync(EventEditModel);
            }

            if (response.HttpResponseMessage.IsSuccessStatusCode)
            {
                // this event has been saved, so we know there is an id for it
                // if it is a new event...after saving, store the new id
                MessengerService.AddInformation(IsNew ? "Event created successfully." : "Event updated successfully.");

                if (IsNew)
                {
                    Id = response.Data;
                }

                // Conflicts are checked after the save has already succeeded. Declining the
                // warning does not undo the save. It only adds an error, which keeps SaveAndClose
                // and ReopenEvent on the page.
                var conflicts = await EventService.GetEventConflicts(response.Data);
                if (conflicts != null && conflicts.Any())
                {
                    var conflictEventNames = string.Join(",", conflicts.Select(m => m.Name).ToList());
                    var confirm = await MessageBox.ConfirmAsync("Warning: There are event conflicts", conflictEventNames ?? "");

                    if (!confirm)
                    {
                        _additionalErrors.Add("Event Conflicts: " + conflictEventNames);
                    }
                }

                // Reloads by the server's id, so the model gains its Id and IsNew turns false.
                await LoadData(response.Data);
            }
            else
            {
                // Replaces the error list with what the helper extracts while it marks field
                // errors on the EditContext.
                _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext, response);
            }

            _saving = false;
        }

        /// <summary>
        /// Saves, then goes back to the events list only when neither additional errors nor field
        /// validation messages remain.
        /// </summary>
        private async Task SaveAndClose()
        {
            if (EditContext == null) { return; }
            if (EditContext.Validate())
            {
                shouldsubmit = true;
                await OnValidSubmit();

                if ((_additionalErrors == null || _additionalErrors.Count == 0) && !EditContext.GetValidationMessages().Any())
                {
                    await HandleCloseClick();
                }
            }
        }

        /// <summary>
        /// A null id, or an id the service does not return, yields a new empty model. The current
        /// secretary's id is passed so the dropdown can include that person.
        /// </summary>
        protected async Task LoadData(string id = null)
        {
            EventEditModel = id != null ? await EventService.GetByIdAsync(id) ?? new EventEditModel() : new EventEditModel();
            Secretaries = await UserService.GetSecretariesDropdown(EventEditModel.SecretaryUserId) ?? [];

            // safety check to make sure the secretary id exists in our dropdown
            if (EventEditModel.SecretaryUserId != null && !Secretaries.Any(m => m.Value == EventEditModel.SecretaryUserId))
            {
                EventEditModel.SecretaryUserId = null;
            }

            // safety check to make sure the facility id exists in our dropdown
            if (EventEditModel.FacilityId != null && !Facilities.Any(m => m.Value == EventEditModel.FacilityId))
            {
                EventEditModel.FacilityId = null;
            }

            // safety check to make sure the season id and stat season id exist in our dropdown
            if (EventEditModel.SeasonId != null && !Seasons.Any(m => m.Value == EventEditModel.SeasonId))
            {
                EventEditModel.SeasonId = null;
            }

            if (EventEditModel.StatSeasonId != null && !Seasons.Any(m => m.Value == EventEditModel.StatSeasonId))
            {
                EventEditModel.StatSeasonId = null;
            }
            
            // The EditContext is rebuilt before the season defaults are set, but it wraps the same
            // model, so the defaults still show in the form.
            EditContext = new(EventEditModel);

            // if this new event doesn't yet have a season assigned...then attach the current season
            if (EventEditModel.SeasonId == null)
            {
                // The current season is fetched separately for each field. If none exists, the
                // field stays null.
                EventEditModel.SeasonId = (await SeasonService.GetCurrentSeason())?.Id;
            }

            // if this new event doesn't yet have a stat season assigned...then attach the current season
            if (EventEditModel.StatSeasonId == null)
            {
                EventEditModel.StatSeasonId = (await SeasonService.GetCurrentSeason())?.Id;
            }

            // set the claims and apply logic to so correct state of the form can be applied
            var authState = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();
            var user = authState.User;

            _isAdmin = user.Claims.HasClaimAnyValue("AccountType", ["Admin", "System Admin"]);
            _isPending = (EventEditModel.Status == EventStatus.Pending || EventEditModel.Status == EventStatus.PendingJudges);
            // Each load decides edit rights afresh, so none carry over from the event loaded before.
            _canEdit = false;

            // Non-admins may create events, but only for the facilities the secretary lookup
            // returns. This narrows the Facilities field itself, so it stays narrowed for later
            // loads on this page. An existing event is editable only when its secretary is the
            // current user.
            if (!_isAdmin)
            {
                var facilityIds = await FacilityService.GetFacilityIdsForSecretary(null) ?? [];
                if(IsNew)
                {
                    Facilities = Facilities.Where(m => facilityIds.Contains(m.Value)).ToList();
                    _canEdit = true;
                }
                else if(EventEditModel.SecretaryUserId == user.GetId())
                {
                    _canEdit = true;
                }
            }
            else
            {
                _canEdit = true;
            }

            StateHasChanged();
        }

        private async Task LoadFacilityFiles()
        {
            // Replaces the model's facility file list with a fresh copy from the service for this
            // event.
            EventEditModel.EventFacilityFiles = await EventService.GetEventFacilityFiles(EventEditModel.Id);
        }

        // this allows for the enter key to be handled and ignored when not appropriate for
        // providing default focus
        public void PreventSubmit(KeyboardEventArgs ev)
        {
            // Only Enter sets the flag. Other keys leave it unchanged, so a pending Enter stays
            // recorded until ShouldISubmit runs.
            if (ev.Key == "Enter")
            {
                entersubmit = true;
            };
        }

        // this also allows for the enter key to be handled and ignored when not appropriate for
        // providing default focus
        public void ShouldISubmit()
        {
            // After Enter, the next call sets shouldsubmit to false and clears entersubmit, so the
            // call after that allows submitting again.
            if (entersubmit == true)
            {
                shouldsubmit = false;
            }
            else
            {
                shouldsubmit = true;
            }
            entersubmit = false;
        }

        /// <summary>
        /// On a failed delete, the page shows the errors from the response instead of running the
        /// server-validation helper.
        /// </summary>
        private async Task Delete()
        {
            _additionalErrors.Clear();
            var confirm = await MessageBox.ConfirmAsync("Delete Event", $"Are you sure you want to delete event {EventEditModel.Name}?");

            if (confirm == true)
            {
                var response = await EventService.DeleteAsync(EventEditModel.Id);

                if (response.HttpResponseMessage.IsSuccessStatusCode)
                {
                    await HandleCloseClick();
                }
                else
                {
                    _additionalErrors = response.AdditionalErrors;
                }
            }
        }

        private async Task Cancel()
        {
            _additionalErrors.Clear();
            var confirm = await MessageBox.ConfirmAsync("Cancel Event", "Are you sure you want to cancel event " + EventEditModel.Name + "?");

            if (confirm == true)
            {
                // The status is changed in memory and persisted by the normal save. The page
                // navigates away only if no additional errors result.
                EventEditModel.Status = EventStatus.Cancelled;
                shouldsubmit = true;
                await OnValidSubmit();

                if (_additionalErrors == null || _additionalErrors.Count == 0)
                {
                    await HandleCloseClick();
                }
            }
        }

        /// <summary>
        /// A cleared date leaves the model unchanged. A new start date fills only the empty
        /// registration dates, at midnight: registration opens 70 days before the start and closes
        /// 14 days before it.
        /// </summary>
        private async Task UpdateStartDate(DateOnly? startDate)
        {
            if (startDate.HasValue)
            {
                EventEditModel.StartDate = startDate;

                var initialTime = new TimeOnly(0, 0, 0);
                if(!EventEditModel.RegistrationOpenDate.HasValue)
                {
                    EventEditModel.RegistrationOpenDate = startDate.Value.ToDateTime(initialTime).AddDays(-70);
                }

                if(!EventEditModel.RegistrationDeadline.HasValue)
                {
                    EventEditModel.RegistrationDeadline = startDate.Value.ToDateTime(initialTime).AddDays(-14);
                }

                StateHasChanged();
            }
        }

        private async Task UpdateCountry(Country country)
        {
            EventEditModel.Country = country;

            // logic to update the state based on the country selected
            // given a country switch the state to blank and store current value into oldValue variable
            // if they switch back to a country with an oldValue...switch the oldValue back to current state
            if (ProvinceSelector.Data.Any(m => m.Value == EventEditModel.State) || EventEditModel.State == null)
            {
                if (EventEditModel.Country == Country.UnitedStates)
                {
                    OldProvinceName = EventEditModel.State;
                    EventEditModel.State = OldStateName;
                }
            }

            // When Canada is chosen and the state is not a province value, or is null, it is kept
            // as the old state and the old province is restored. Each block checks a different
            // country, so at most one of them applies per call.
            if (!ProvinceSelector.Data.Any(m => m.Value == EventEditModel.State) || EventEditModel.State == null)
            {
                if (EventEditModel.Country == Country.Canada)
                {
                    OldStateName = EventEditModel.State;
                    EventEditModel.State = OldProvinceName;
                }
            }

            StateHasChanged();
        }

        private async Task UpdateEventType(EventType eventType)
        {
            EventEditModel.Type = eventType;
            // These types force two judges. Choosing any other type leaves HasTwoJudges as it was,
            // without clearing it.
            if(eventType == EventType.Qualifying ||
                eventType == EventType.Regional ||
                eventType == EventType.Classic ||
                eventType == EventType.Specialty ||
                eventType == EventType.RaceMeet)
            {
                EventEditModel.HasTwoJudges = true;
            }
            StateHasChanged();
        }

        private async Task GetFacilityInfo(string facilityId)
        {
            // selecting a facility should populate the event editor with facility info like address, dock info, secretary, etc.
            EventEditModel.FacilityId = facilityId;
            var facilityInfo = await FacilityService.GetById(facilityId);

            // Selecting a facility overwrites the secretary and the dock and indoor flags with the
            // facility's values.
            EventEditModel.SecretaryUserId = facilityInfo.SecretaryId;
            EventEditModel.MobileDockFacility = facilityInfo.FacilityType == FacilityType.MobileDock;
            EventEditModel.Indoors = facilityInfo.LocationType == LocationType.Indoor;

            // moble docks generally don't have events...they describe dates of availibility
            if (!EventEditModel.MobileDockFacility)
            {
                EventEditModel.Address1 = facilityInfo.Address1;
                EventEditModel.Address2 = facilityInfo.AdditionalAddressInfo;
                EventEditModel.City = facilityInfo.City;
                EventEditModel.State = facilityInfo.State;
                EventEditModel.Zip = facilityInfo.Zip;
                EventEditModel.Country = facilityInfo.Country;
            }

            if(EventEditModel.MobileDockFacility)
            {
                EventEditModel.JumpCards = true;
            }
        }

        private async Task EditUser(string id = null)
        {
            // Opens the user editor through the browser's window.open. A null id opens the base
            // edit path.
            await JS.InvokeVoidAsync(
               "open",
               "/administration/user/edit/" + id);
        }

        private async Task HandleCloseClick()
        {
            NavigationManager.NavigateTo("/events");
        }

        /// <summary>
        /// New events have no splashes to fetch, so the first-load flag is just cleared.
        /// GridComponentRefs gets a null placeholder per splash id only on the first load.
        /// EventSummaries is refreshed here and then read by the close fee calculation.
        /// </summary>
        private async Task GetEventSplashesAsync()
        {
            // no need to attempt to pull from the database if we are using a new event
            if (EventEditModel.Id == null)
            {
                _initialLoad = false;
                return;
            }
            EventSplashGridFilter.EventId = EventEditModel.Id;
            EventSplashes = await EventSplashService.GetGrid(EventSplashGridFilter);

            // prepare the reference dictionary with an entry for each EventSplash
            if (_initialLoad == true)
            {
                foreach (var model in EventSplashes)
                {
                    GridComponentRefs.Add(model.Id, null);
                }
            }

            EventSummaries = await EventService.GetEventSummaries(EventEditModel.Id);
            _initialLoad = false;
            StateHasChanged();
        }
    }
}
