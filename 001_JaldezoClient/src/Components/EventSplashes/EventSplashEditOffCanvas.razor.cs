/*
 * Runs an offcanvas form that adds, edits or deletes one event splash through the API services. A
 * parent calls AddEdit, which clears errors and calls LoadData to fetch or build the edit model
 * and look up the owning event, then shows the panel. Saving calls Add when the model has no Id
 * and Update otherwise. On success it reloads the saved record; on failure it maps the server
 * errors onto the EditContext. SaveAndClose and Delete hide the panel only when no errors remain,
 * and both judge dropdowns page through JudgeService.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.EventSplashes;
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.EventSplashes;
using Jaldezo.Shared.Models.Generic;
using System.Security.Claims;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Judges;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Components.EventSplashes
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    public partial class EventSplashEditOffCanvas : ComponentBase
    {
        private bool _saving;
        private HxOffcanvas? _addEditEventSplashOffCanvas;
        private string _persistentTabId = "details";
        /// <summary>
        /// Holds errors that are not tied to a field. It is cleared before each open, save and
        /// delete, and replaced rather than appended to when a call fails.
        /// </summary>
        private List<string> _additionalErrors = new();
        private bool _isAdmin;
        /// <summary>
        /// True when the loaded event is Draft or Pending. It keeps its old value if the event
        /// lookup returns null.
        /// </summary>
        private bool _isPending;

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private EventSplashService EventSplashService { get; set; }
        
        [Inject] 
        private EventService EventService { get; set; }
        
        [Inject] 
        private JudgeService JudgeService { get; set; }

        [Inject] protected IHxMessageBoxService MessageBox { get; set; }

        private EventSplashEditModel EventSplashEditModel { get; set; } = new();

        [Inject]
        private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; }

        private string Title => IsNew ? "Add Event Splash" : "Edit Event Splash";

        /// <summary>
        /// A model built by LoadData for a new splash has no Id, so submitting it goes to Add.
        /// </summary>
        private bool IsNew => EventSplashEditModel?.Id == null;

        [Parameter]
        public EventCallback ModalClosed { get; set; }

        [Parameter]
        public DateOnly? EventStartDate { get; set; }

        [Parameter]
        public DateOnly? EventEndDate { get; set; }

        public Dictionary<string, int> splashTypeCountDict { get; set; } = new();

        /// <summary>
        /// These defaults of a week either side of the current time apply until
        /// OnParametersSetAsync sees the event dates.
        /// </summary>
        private DateTime MinDateTime { get; set; } = DateTime.Now.AddDays(-7);
        private DateTime MaxDateTime { get; set; } = DateTime.Now.AddDays(7);

        /// <summary>
        /// Set by SaveAndClose and by ShouldISubmit, which clears it after an Enter keypress.
        /// </summary>
        public bool shouldsubmit { get; set; }

        public bool entersubmit { get; set; }

        private EditContext? EditContext { get; set; }

        protected override async Task OnInitializedAsync()
        {
            EventSplashEditModel = new EventSplashEditModel();
            EditContext = new EditContext(EventSplashEditModel);
        }
        
        protected override async Task OnParametersSetAsync()
        {
            var defaultTime = new TimeOnly(0, 0, 0);
            
            // The start date becomes midnight of that day, and the end date becomes 23:59 of its
            // day. This lets splashes later that evening still fall inside the range.
            if (EventStartDate != null)
                MinDateTime = EventStartDate.Value.ToDateTime(defaultTime);
            if (EventEndDate != null)
                MaxDateTime = EventEndDate.Value.ToDateTime(defaultTime.AddHours(23)
                    .AddMinutes(59));

            var authState = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();
            var user = authState.User;
            
            // The user counts as admin if any AccountType claim holds either listed value.
            _isAdmin = user.Claims.HasClaimAnyValue("AccountType", "Admin", "System Admin");
        }

        private async Task OnValidSubmit()
        {
            _saving = true;
            _additionalErrors.Clear();

            var result = IsNew
                ? await EventSplashService.Add(EventSplashEditModel)
                : await EventSplashService.Update(EventSplashEditModel);

            if (result.HttpResponseMessage.IsSuccessStatusCode)
            {
                // The returned Data is passed as the id, so the model is replaced by the server
                // copy and the EditContext is rebuilt.
                await LoadData(result.Data);
            }
            else
            {
                // Server validation messages are put on the EditContext, and anything left over
                // becomes the additional errors.
                _additionalErrors = ApiResponseHelper.ProcessServerValidation(EditContext, result);
            }

            _saving = false;
        }
        
        private async Task SaveAndClose()
        {
            if (EditContext == null) return;
            
            // Client-side validation runs first, and nothing is sent while it fails.
            if (EditContext.Validate())
            {
                shouldsubmit = true;
                await OnValidSubmit();

                // The panel closes only when the save left no additional errors and no field
                // messages, including any added from the server response.
                if ((_additionalErrors is null || (_additionalErrors?.Count ?? 0) == 0) && !EditContext.GetValidationMessages().Any())
                {
                    await HandleCloseClick();
                }
            }
        }

        protected async Task LoadData(string? id = null, string? eventId = null, int? splashNumber = null, SplashType? splashType = null, DateTime? lastSplashDate = null)
        {
            // If an id is given but GetById returns null, an empty model is used. Otherwise the
            // event id is taken as given, the splash type falls back to the enum default, and the
            // date falls back to now.
            EventSplashEditModel = id != null
                ? await EventSplashService.GetById(id) ?? new EventSplashEditModel()
                : new EventSplashEditModel
                {
                    EventId = eventId!,
                    SplashType = splashType ?? default,
                    SplashNumber = splashNumber,
                    SplashDate = lastSplashDate ?? DateTime.Now
                };

            // A fresh EditContext is needed so validation tracks the new model instance and not
            // the one that was replaced.
            EditContext = new EditContext(EventSplashEditModel);

            var events = await EventService.GetByIdAsync(EventSplashEditModel.EventId);
            if (events != null)
            {
                _isPending = events.Status is EventStatus.Draft or EventStatus.Pending;
            }
            StateHasChanged();
        }

        public async Task AddEdit(string? id = null, string? eventId = null, bool hasTwoJudges = false, int? splashNumber = null, SplashType? splashType = null, DateTime? lastSplashDate = null)
        {
            _saving = false;
            // If the panel reference has not been captured yet, nothing loads or opens.
            if (_addEditEventSplashOffCanvas is null) return;

            _additionalErrors.Clear();
            HasTwoJudges = hasTwoJudges;
            await LoadData(id, eventId, splashNumber, splashType, lastSplashDate);
            await _addEditEventSplashOffCanvas.ShowAsync();
        }

        public void PreventSubmit(KeyboardEventArgs ev)
        {
            if (ev.Key == "Enter")
            {
                entersubmit = true;
            }
        }

        /// <summary>
        /// Pressing Enter sets entersubmit, so the next call sets shouldsubmit false and then
        /// resets the flag. For example, Enter then this call gives shouldsubmit false; a second
        /// call with no Enter gives true.
        /// </summary>
        public void ShouldISubmit()
        {
            if (entersubmit)
            {
                shouldsubmit = false;
            }
            else
            {
                shouldsubmit = true;
            }

            entersubmit = false;

        }

        private async Task Delete()
        {
            _additionalErrors.Clear();
            if (await MessageBox.ConfirmAsync("Delete EventSplash", $"Are you sure you want to delete splash #{EventSplashEditModel.SplashNumber}?"))
            {
                // The confirmation shows the splash number, and the delete itself uses the model's
                // Id.
                var result = await EventSplashService.Delete(EventSplashEditModel.Id);

                if (result.HttpResponseMessage.IsSuccessStatusCode)
                {
                    await HandleCloseClick();
                  
                }
                else
                {
                    // On a failed delete the API's AdditionalErrors are shown as they are, without
                    // field mapping.
                    _additionalErrors = result.AdditionalErrors;
                }
            }
        }

        private async Task HandleCloseClick()
        {
            if (_addEditEventSplashOffCanvas is null) return;

            await _addEditEventSplashOffCanvas.HideAsync();
        }

        private async Task UpdateSplashType(SplashType splashType)
        {
            // StateHasChanged redraws the form so the new type shows at once.
            EventSplashEditModel.SplashType = splashType;
            StateHasChanged();
        }

        public TelerikDropDownList<DropdownItem, string> JudgeDropdown { get; set; }
        
        private bool HasTwoJudges { get; set; }

        public async Task<DropdownDataEnvelope<DropdownItem>> GetJudgeOneItems(DropDownListReadEventArgs args)
        {
            var request = new DataSourceRequestExtra(args.Request);
            // The current judge one id travels as Extra with the dropdown's paging request. The
            // result fills the event args and is also returned.
            request.Extra = EventSplashEditModel?.JudgeOneId;
            
            var data = await JudgeService.GetDropdownAsync(request);
            args.Data = data.Data;
            args.Total = data.Total;

            return data;
        }
        
        public async Task<DropdownDataEnvelope<DropdownItem>> GetJudgeTwoItems(DropDownListReadEventArgs args)
        {
            var request = new DataSourceRequestExtra(args.Request);
            // Works like GetJudgeOneItems, but sends the judge two id instead.
            request.Extra = EventSplashEditModel?.JudgeTwoId;
            
            var data = await JudgeService.GetDropdownAsync(request);
            args.Data = data.Data;
            args.Total = data.Total;

            return data;
        }
    }
}
