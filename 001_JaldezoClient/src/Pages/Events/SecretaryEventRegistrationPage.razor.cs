/*
 * Hand-built Blazor page where an owner, or a secretary acting for an owner, picks which splashes
 * each dog enters at an event and submits the registration. OnInitializedAsync loads one
 * EventRegistrationInformation model, either for the owner named in the route or for the signed-in
 * user, and every grid, card and total on the page reads that shared model. Checkbox changes go
 * through UpdateSelectedDogs, which edits a splash's SelectedDogIds and the chosen dog's pre-reg
 * or on-site count together. The register buttons only open a confirmation modal; its footer calls
 * RegisterAsync, which posts the whole model, copies back capacities, shows errors or a payment
 * message and may navigate back to the event.
 */
using System.Linq.Expressions;
using Agilx.Extensions;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using Jaldezo.Client.Components.Watchlist;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Watchlists;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.EventRegistration;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Events
{
    /// <summary>
    /// The route carries four string segments, all bound to the parameters below; the render-mode
    /// attribute is the nested class at the end of this page, so the component runs interactively
    /// in WebAssembly without prerendering.
    /// </summary>
    [Layout(typeof(MainLayout))]
    [Route("/eventregistration/{EventId}/{OwnerId}/{DogId}/{IsCheckIn}")]
    [SecretaryEventRegistrationPage.InteractiveWebAssemblyWithoutPrerender]
    public class SecretaryEventRegistrationPage : ComponentBase
    {
        /// <summary>
        /// Raw style markup that BuildRenderTree emits first, before the AuthorizeView. It relaxes
        /// overflow on the Telerik grid parts and defines the two splash classes that the pre-reg
        /// count card passes as its header and body CSS classes.
        /// </summary>
        private const string PageStyles = @"<style>
    .k-table-td {
        overflow: visible !important;
    }

    .grid-no-scroll .k-grid-content {
        overflow: visible;
        overflow-x: auto;
    }

    .k-grid-container {
        overflow: visible;
    }

    .k-grid .k-grid-container {
        overflow: visible;
    }

    .k-grid .k-grid-aria-root {
        overflow: visible;
    }

    .splash-header-background {
        background-color: #0d6efd;
        color: #FFF;
    }

    .splash-body-background {
        background-color: #d8ddf1;
    }

</style>
";

        /// <summary>
        /// Column header row shared by both the Pre-Reg and the On-Site tables in
        /// RenderConfirmTotals, so its four cells must match the four cells each dog row writes
        /// there.
        /// </summary>
        private const string SplashTotalsHeaderRow = "<tr><td style=\"width: 150px;\">Dog</td>\r\n<td style=\"width: 55px;\">Count</td>\r\n<td class=\"text-end\" style=\"width: 100px;\">Price</td>\r\n<td class=\"text-end\">Total</td></tr>";

        /// <summary>
        /// Filled by the reference capture on the confirmation HxModal in RenderAuthorized;
        /// HandleShowClickAsync and HandleHideClickAsync use it, so it is only usable after the
        /// first render.
        /// </summary>
        private HxModal myModal;

        /// <summary>
        /// Passed to both load calls, to both register calls and into the navigation and breadcrumb
        /// URLs.
        /// </summary>
        [Parameter]
        public string EventId { get; set; }
        /// <summary>
        /// An empty or null value selects the signed-in user's own data and the owner endpoint; any
        /// other value selects the secretary endpoints for that owner.
        /// </summary>
        [Parameter]
        public string OwnerId { get; set; }
        /// <summary>
        /// Only read once, in OnInitializedAsync, to seed the dog dropdown; after that the page
        /// works from _selectedDogId.
        /// </summary>
        [Parameter]
        public string DogId { get; set; }
        /// <summary>
        /// Kept as the raw route string and compared with the exact literal "true" in several
        /// places, so any other spelling such as "True" takes the plain registration path.
        /// </summary>
        [Parameter]
        public string IsCheckIn { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private EventService EventService { get; set; }

        [Inject]
        private WatchlistService WatchlistService { get; set; }

        [Inject]
        protected IHxMessageBoxService MessageBox { get; set; }

        [Inject]
        private EventRegistrationService EventRegistrationService { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        /// <summary>
        /// Set by component reference capture when a grid renders; RegisterAsync calls Rebind on it
        /// so the grid requests its rows again through OnRead.
        /// </summary>
        private TelerikGrid<RegisterEventSplashModel> _grid;

        /// <summary>
        /// Starts as an empty instance and is replaced by the loaded data; every computed total and
        /// render method reads this one object, so changes to its lists show up everywhere after
        /// the next render.
        /// </summary>
        public EventRegistrationInformation EventRegistrationInformationModel { get; set; } = new EventRegistrationInformation();

        /// <summary>
        /// Snapshot of the dogs' summed pre-reg splash count at load time. UpdateSelectedDogs
        /// compares against it to choose pre-reg or on-site counting, and the warning alert and
        /// pre-reg card compare against it too.
        /// </summary>
        public int _initialPreRegSplashes = 0;
        public int _initialQuickRegSplashes = 0;
        /// <summary>
        /// Id of the dog whose selections the checkboxes, dog card and selected-dog totals
        /// currently show; changed by the dog dropdown.
        /// </summary>
        public string _selectedDogId = "";
        public bool _editingDifferentUser = false;


        /// <summary>
        /// Bound to the Page parameter of both grids; with paging off and a page size of 100 it
        /// stays at 1 in practice.
        /// </summary>
        public int CurrentPage { get; set; } = 1;

        private bool? _IsWatched = null;

        /// <summary>
        /// Sums pre-reg splashes over every dog, counting null as zero, then multiplies by the
        /// pre-registration price. For example, counts of 2 and null at a price of 20 give (2 + 0)
        /// × 20 = 40.
        /// </summary>
        public decimal PreRegTotal => EventRegistrationInformationModel.Dogs.Sum(m => m.PreRegSplashes ?? 0) * EventRegistrationInformationModel.PreregistrationPrice;
        /// <summary>
        /// Same shape as PreRegTotal but over on-site splashes at the per-splash price, for example
        /// 1 + 2 at 30 gives 90.
        /// </summary>
        public decimal OnSiteTotal => EventRegistrationInformationModel.Dogs.Sum(m => m.OnSiteSplashes ?? 0) * EventRegistrationInformationModel.PricePerSplash;

        /// <summary>
        /// Total already paid across all dogs, null treated as zero; RegisterAsync and
        /// RenderConfirmTotals subtract it to get the amount to collect or refund.
        /// </summary>
        public decimal TotalPaid => EventRegistrationInformationModel.Dogs.Sum(m => m.TotalPaid ?? 0);

        /// <summary>
        /// Pre-reg cost for the selected dog only; if no dog has that id the count falls back to
        /// zero, so the result is zero.
        /// </summary>
        public decimal SelectedDogPreRegTotal => (EventRegistrationInformationModel.Dogs.FirstOrDefault(m => m.Id == _selectedDogId)?.PreRegSplashes ?? 0) * EventRegistrationInformationModel.PreregistrationPrice;
        public decimal SelectedDogOnSiteTotal => (EventRegistrationInformationModel.Dogs.FirstOrDefault(m => m.Id == _selectedDogId)?.OnSiteSplashes ?? 0) * EventRegistrationInformationModel.PricePerSplash;

        /// <summary>
        /// Takes the TotalPaid of the first dog matching the selected id; both a missing dog and a
        /// null TotalPaid end up as zero.
        /// </summary>
        public decimal SelectedDogTotalPaid => EventRegistrationInformationModel.Dogs.Where(m => m.Id == _selectedDogId).Select(m => m.TotalPaid).FirstOrDefault() ?? 0;

        /// <summary>
        /// Live pre-reg count across all dogs; compared with _initialPreRegSplashes it shows
        /// whether pre-registered splashes have been dropped.
        /// </summary>
        public int TotalPreRegSplashes => EventRegistrationInformationModel.Dogs.Sum(m => m.PreRegSplashes ?? 0);

        /// <summary>
        /// Chooses between the "Update Registration" and "Register" button texts; true once any
        /// splash holds any dog id, whether from loading or after a register call.
        /// </summary>
        public bool ShowUpdateText { get; set; } = false;

        private WatchlistOptionsConfirmModal _watchlistOptionsConfirmModal { get; set; }

        /// <summary>
        /// True when the event has started by today, set once in OnInitializedAsync. It switches
        /// new selections to on-site counting, changes how deselection is counted and shows the
        /// pre-reg card.
        /// </summary>
        private bool IsOnSiteRegistration { get; set; } = false;

        /// <summary>
        /// True when every splash contains the selected dog. With no splashes both counts are zero,
        /// so it is true, and the header checkbox then shows as checked.
        /// </summary>
        private bool AreAllSelected => EventRegistrationInformationModel.Splashes.Where(m => m.SelectedDogIds.Contains(_selectedDogId)).Count() == EventRegistrationInformationModel.Splashes.Count();

        /// <summary>
        /// Loads the page state once. All later calculations depend on the initial counts taken
        /// here, so they are snapshotted only after the model has been replaced.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // A route owner id means a secretary is editing another person's registration, so that
            // owner's information is fetched instead of the current user's.
            if (!string.IsNullOrEmpty(OwnerId))
            {
                var eventRegResult = await EventRegistrationService.GetOwnerEventRegistrationInformationAsync(new EventRegOwnerRequestModel {  OwnerId = OwnerId, EventId = EventId });

                // If the owner request returns no data the empty model from the field initializer
                // stays in place, and the page renders with no dogs or splashes.
                if(eventRegResult.Data != null)
                {
                    EventRegistrationInformationModel = eventRegResult.Data;
                }

                _editingDifferentUser = true;
            }
            else
            {
                EventRegistrationInformationModel = await EventRegistrationService.GetUserEventRegistrationInformationAsync(EventId);
            }

            // Compares only the date part with today's local date, so on the start day and
            // afterwards the page counts new selections as on-site.
            if(EventRegistrationInformationModel.EventStart <= DateOnly.FromDateTime(DateTime.Now))
            {
                IsOnSiteRegistration = true;
            }

            // These sums are taken before any user edits; later changes to the dogs' counts never
            // move them.
            _initialPreRegSplashes = EventRegistrationInformationModel.Dogs.Sum(m => m.PreRegSplashes ?? 0);
            _initialQuickRegSplashes = EventRegistrationInformationModel.Dogs.Sum(m => m.OnSiteSplashes ?? 0);
            _selectedDogId = DogId;

            // Flattens every splash's selected dog ids; any id at all means a registration already
            // exists, so the button reads "Update Registration".
            ShowUpdateText = EventRegistrationInformationModel.Splashes.SelectMany(m => m.SelectedDogIds).Any();

            _grid.Rebind();
        }

        /// <summary>
        /// OnRead handler for the main grid. It hands the grid every splash ordered by Number and
        /// sets Total to the full count, which with paging off and PageSize 100 shows them all on
        /// one page.
        /// </summary>
        private async Task ReadItems(GridReadEventArgs args)
        {
            args.Total = EventRegistrationInformationModel.Splashes.Count;
            args.Data = EventRegistrationInformationModel.Splashes.OrderBy(m => m.Number).ToList();
        }

        /// <summary>
        /// OnRead handler for the confirmation grid: only splashes that hold at least one dog, of
        /// any dog and not just the selected one, ordered by Number, with Total matching that
        /// filtered list.
        /// </summary>
        private async Task ReadSelectedItems(GridReadEventArgs args)
        {
            var helper = EventRegistrationInformationModel.Splashes.OrderBy(m => m.Number).Where(m => m.SelectedDogIds.Any()).ToList();

            args.Data = helper;
            args.Total = helper.Count();
        }

        /// <summary>
        /// Submits the registration from the modal footer. The order matters: errors are cleared,
        /// the whole model is posted, fresh data is fetched to update capacities and the button
        /// text, the modal is hidden, and only then are errors or a payment message shown.
        /// </summary>
        private async Task RegisterAsync(bool isCheckIn)
        {
            // Clears per-splash errors from any earlier attempt, so only errors from this response
            // appear in the confirmation grid's Dogs column.
            EventRegistrationInformationModel.Splashes.ForEach(m => m.Error = null);

            // Sends the full splash and dog lists, not just the changes; the server receives every
            // SelectedDogIds list and every dog's counts as they stand locally.
            var registerEventModel = new RegisterEventModel
            {
                EventId = EventId,
                OwnerId = OwnerId,
                IsCheckIn = isCheckIn,
                Splashes = EventRegistrationInformationModel.Splashes,
                Dogs = EventRegistrationInformationModel.Dogs,
            };

            var updatedData = new EventRegistrationInformation();
            ApiResponse<RegisterEventResponseModel> response = null;

            // Same owner-versus-user split as in OnInitializedAsync: the secretary endpoint and
            // owner lookup when OwnerId is set, otherwise the user's own endpoints.
            if (!string.IsNullOrEmpty(OwnerId))
            {
                response = await EventRegistrationService.SecretaryEventRegistrationAsync(registerEventModel);

                var result = await EventRegistrationService.GetOwnerEventRegistrationInformationAsync(new EventRegOwnerRequestModel { OwnerId = OwnerId, EventId = EventId });

                // When the owner lookup has no data, updatedData stays an empty instance, so no
                // splash matches in the copy step below and all counts remain unchanged.
                if (result.Data != null)
                {
                    updatedData = result.Data;
                }
            }
            else
            {
                response = await EventRegistrationService.OwnerEventRegistrationAsync(registerEventModel);

                var result = await EventRegistrationService.GetUserEventRegistrationInformationAsync(EventId);
                updatedData = result;
            }

            // Recomputed from the fresh server data, not from the local lists, so the button text
            // follows what the server now has stored.
            if (updatedData != null)
            {
                ShowUpdateText = updatedData.Splashes.SelectMany(m => m.SelectedDogIds).Any();
            }

            // Copies only RegisteredCount back from the refreshed data; a local splash missing
            // from the refreshed data by SplashId keeps its current count.
            EventRegistrationInformationModel.Splashes.ForEach(m =>
            {
               var refreshed = updatedData?.Splashes.FirstOrDefault(j => j.SplashId == m.SplashId);
               if (refreshed != null)
               {
                   m.RegisteredCount = refreshed.RegisteredCount;
               }
            });

            // The modal is hidden before errors are handled; model-state errors land on the splash
            // objects and appear in the confirmation grid the next time the modal opens.
            await HandleHideClickAsync();

            // Model-state error keys are matched against SplashId; each key's messages are joined
            // with commas into that splash's Error text.
            if(response.ModelStateErrors.Any())
            {
                foreach (var error in response.ModelStateErrors)
                {
                    EventRegistrationInformationModel.Splashes.FirstOrDefault(m => m.SplashId == error.Key).Error = string.Join(',', error.Value);
                }
            }
            else if (response.AdditionalErrors.Any() || !response.HttpResponseMessage.IsSuccessStatusCode)
            {
                var result = await MessageBox.ShowAsync("There was a problem during registration", string.Join(Environment.NewLine, response.AdditionalErrors));
            }
            else
            {
                // Amount to collect, from the local model's totals rather than the refreshed data.
                // For example, 3 pre-reg at 20 plus 1 on-site at 30 minus 50 already paid gives 60
                // + 30 − 50 = 40.
                var collectDue = (OnSiteTotal + PreRegTotal - TotalPaid);

                bool result;

                // Tests the route string, not the isCheckIn argument, to pick the check-in
                // wording.
                if(IsCheckIn == "true")
                {
                    result = await MessageBox.ConfirmAsync("Check In Successful", $"{EventRegistrationInformationModel.Owner.Name} has been successfully checked in. Please collect {collectDue.ToString("C2")}.");
                }
                else if(EventRegistrationInformationModel.IsCheckedIn)
                {
                    // A negative amount means more was paid than is now due, so the message
                    // switches to a refund of the absolute value, for example −15 becomes "refund"
                    // 15.
                    if(collectDue >= 0)
                    {
                        result = await MessageBox.ConfirmAsync("Check In Updated", $"{EventRegistrationInformationModel.Owner.Name}'s registration has been successfully updated. Please collect {collectDue.ToString("C2")}.");
                    }
                    else
                    {
                        result = await MessageBox.ConfirmAsync("Check In Updated", $"{EventRegistrationInformationModel.Owner.Name}'s registration has been successfully updated. Please refund {((-1) * collectDue).ToString("C2")}.");
                    }
                }
                else
                {
                    result = await MessageBox.ConfirmAsync("Registration Successful", $"{EventRegistrationInformationModel.Owner.Name} has been successfully registered for a total of {collectDue.ToString("C2")}. Please collect payment when the check in process is complete.");
                }

                // Only a confirmed message box leaves the page; dismissing it keeps the user here
                // with the updated state.
                if (result)
                {
                    await GoToEvent();
                }
            }

            // Asks the grid captured in _grid to read its rows again so RegisteredCount changes
            // and errors are shown.
            _grid.Rebind();
        }

        /// <summary>
        /// Returns to the event's check-in and registration view; forceLoad false keeps it a
        /// client-side navigation with no full page reload.
        /// </summary>
        private async Task GoToEvent()
        {
            NavigationManager.NavigateTo($"/event/edit/{EventId}/checkInAndRegistration", forceLoad: false);
        }

        /// <summary>
        /// Both primary page buttons only open the confirmation modal; nothing is sent until a
        /// footer button in the modal calls RegisterAsync.
        /// </summary>
        private async Task HandleShowClickAsync()
        {
            await myModal.ShowAsync();
        }

        private async Task HandleHideClickAsync()
        {
            await myModal.HideAsync();
        }

        /// <summary>
        /// Only splashes whose current state differs from the requested one go through
        /// UpdateSelectedDogs, so counts change once per real change. For example, with 5 splashes
        /// and 2 already selected, select-all makes 3 calls and adds 3 splashes.
        /// </summary>
        private async Task SelectAllToggle(bool selectAll)
        {
            foreach (var model in EventRegistrationInformationModel.Splashes)
            {
                if (model.SelectedDogIds.Contains(_selectedDogId) != selectAll)
                {
                    await UpdateSelectedDogs(selectAll, model);
                }
            }
        }

        /// <summary>
        /// Keeps a splash's SelectedDogIds and the selected dog's splash counts in step. Each
        /// checked box adds one splash to a count and each cleared box removes one, so the totals
        /// and the pre-reg warning follow the checkboxes.
        /// </summary>
        private async Task UpdateSelectedDogs(bool dogIsSelected, RegisterEventSplashModel model)
        {
            // Add or remove the dog ID from the model's SelectedDogIds list based on the selection state.
            if (dogIsSelected)
            {
                if (!model.SelectedDogIds.Contains(_selectedDogId))
                {
                    model.SelectedDogIds.Add(_selectedDogId);
                }

                // Retrieve the selected dog from the EventRegistrationInformationModel.
                var dog = EventRegistrationInformationModel.Dogs.Where(m => m.Id == _selectedDogId).FirstOrDefault();

                if (dog != null)
                {
                    // Increment the appropriate splash count based on the registration type.
                    if (IsOnSiteRegistration && TotalPreRegSplashes >= _initialPreRegSplashes)
                    {
                        dog.OnSiteSplashes = (dog.OnSiteSplashes ?? 0) + 1;
                    }
                    else
                    {
                        dog.PreRegSplashes = (dog.PreRegSplashes ?? 0) + 1;
                    }
                }
            }
            else
            {
                if (model.SelectedDogIds.Contains(_selectedDogId))
                {
                    model.SelectedDogIds.Remove(_selectedDogId);
                }

                // Decrement the appropriate splash count based on the registration type.
                var dog = EventRegistrationInformationModel.Dogs.Where(m => m.Id == _selectedDogId).FirstOrDefault();

                // On an on-site day a removal takes from on-site splashes first and only then from
                // pre-reg, so pre-registered splashes are dropped last.
                if (IsOnSiteRegistration)
                {
                    if (dog.OnSiteSplashes > 0)
                    {
                        dog.OnSiteSplashes = dog.OnSiteSplashes - 1;
                    }
                    else if (dog.PreRegSplashes > 0)
                    {
                        dog.PreRegSplashes = dog.PreRegSplashes - 1;
                    }
                    else { return; }
                }
                else
                {
                    if (dog.PreRegSplashes > 0)
                    {
                        dog.PreRegSplashes = dog.PreRegSplashes - 1;
                    }
                }
            }

            // Triggers a render so the totals card, the pre-reg card and the warning alert show
            // the new counts right away.
            StateHasChanged();
        }

        /// <summary>
        /// Page markup is built by hand with RenderTreeBuilder. Sequence numbers are fixed literals
        /// at each call site, as Blazor diffing needs, and they are split across the helper methods
        /// below. Unauthenticated users get the NotAuthorized fragment, which renders
        /// RedirectToLogin.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, PageStyles);
            builder.OpenComponent<AuthorizeView>(1);
            builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(authContext => RenderAuthorized));
            builder.AddAttribute(430, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => notAuthorizedBuilder =>
            {
                notAuthorizedBuilder.OpenComponent<RedirectToLogin>(431);
                notAuthorizedBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the breadcrumb row, the main content inside a TelerikLayout, and the confirmation
        /// modal whose reference capture fills myModal.
        /// </summary>
        private void RenderAuthorized(RenderTreeBuilder builder)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "row");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-md");
            builder.OpenComponent<HxBreadcrumb>(7);
            builder.AddComponentParameter(8, "Divider", ">");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderBreadcrumbItems);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "mt-2 container");
            builder.OpenComponent<TelerikLayout>(29);
            builder.AddAttribute(30, "ChildContent", (RenderFragment)RenderPageContent);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<HxModal>(276);
            // The modal title is rebuilt on every render, so it shows the event name once the
            // model has loaded.
            builder.AddComponentParameter(277, "Title", "Confirm Registration " + EventRegistrationInformationModel.EventName);
            builder.AddComponentParameter(278, "Size", (ModalSize?)ModalSize.Small);
            builder.AddAttribute(279, "BodyTemplate", (RenderFragment)RenderConfirmBody);
            builder.AddAttribute(413, "FooterTemplate", (RenderFragment)RenderConfirmFooter);
            builder.AddComponentReferenceCapture(429, value => myModal = (HxModal)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Four breadcrumb levels; the last one links back to this same route with the current
        /// parameters and is marked active.
        /// </summary>
        private void RenderBreadcrumbItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxBreadcrumbItem>(10);
            builder.AddComponentParameter(11, "Href", "/");
            builder.AddComponentParameter(12, "Text", "Home");
            builder.CloseComponent();

            builder.OpenComponent<HxBreadcrumbItem>(14);
            builder.AddComponentParameter(15, "Href", "/events");
            builder.AddComponentParameter(16, "Text", "Event");
            builder.CloseComponent();

            builder.OpenComponent<HxBreadcrumbItem>(18);
            builder.AddComponentParameter(19, "Href", $"/event/edit/{EventId}/checkInAndRegistration");
            builder.AddComponentParameter(20, "Text", EventRegistrationInformationModel.EventName);
            builder.CloseComponent();

            builder.OpenComponent<HxBreadcrumbItem>(22);
            builder.AddComponentParameter(23, "Href", $"/eventregistration/{EventId}/{OwnerId}/{DogId}/{IsCheckIn}");
            builder.AddComponentParameter(24, "Text", "Event Registration");
            builder.AddComponentParameter(25, "Active", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out the event card, the dog card, the optional pre-reg count card, the splash grid,
        /// the warning alert, the totals card and the action buttons, in that order.
        /// </summary>
        private void RenderPageContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "d-flex justify-content-center mt-2");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "style", "width: 800px;");
            builder.OpenComponent<HxCard>(35);
            builder.AddAttribute(36, "HeaderTemplate", (RenderFragment)RenderEventCardHeader);
            builder.AddAttribute(42, "BodyTemplate", (RenderFragment)RenderEventCardBody);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(58, "div");
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "d-flex gap-5 justify-content-center mt-4");
            builder.OpenElement(61, "div");
            builder.OpenComponent<HxCard>(62);
            builder.AddAttribute(63, "HeaderTemplate", (RenderFragment)RenderDogCardHeader);
            builder.AddAttribute(76, "BodyTemplate", (RenderFragment)RenderDogCardBody);
            builder.CloseComponent();
            builder.CloseElement();

            // The pre-reg count card appears only on an on-site day when the owner started with
            // pre-registered splashes, since only then can counts move between pre-reg and
            // on-site.
            if (IsOnSiteRegistration && _initialPreRegSplashes > 0)
            {
                builder.OpenElement(95, "div");
                builder.OpenComponent<HxCard>(96);
                builder.AddComponentParameter(97, "BodyCssClass", "splash-body-background");
                builder.AddComponentParameter(98, "HeaderCssClass", "splash-header-background");
                builder.AddAttribute(99, "HeaderTemplate", (RenderFragment)(headerBuilder =>
                    headerBuilder.AddMarkupContent(100, "<div class=\"d-flex align-items-center\" style=\"height: 38px;\"><h4 class=\"mb-0 me-2\">Pre-Reg Splashes</h4></div>")));
                builder.AddAttribute(101, "BodyTemplate", (RenderFragment)RenderPreRegCountBody);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(112, "<div class=\"d-flex flex-row justify-content-start\"><h4 class=\"mt-2\">Select Splashes</h4></div>");

            builder.OpenComponent<TelerikGrid<RegisterEventSplashModel>>(113);
            builder.AddComponentParameter(114, "Class", "grid-no-scroll");
            builder.AddComponentParameter(115, "Sortable", false);
            builder.AddComponentParameter(116, "Pageable", false);
            builder.AddComponentParameter(117, "Groupable", false);
            builder.AddComponentParameter(118, "PageSize", 100);
            // Data comes through OnRead, so the grid asks ReadItems for rows instead of binding a
            // Data list.
            builder.AddComponentParameter(119, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
            builder.AddComponentParameter(120, "OnRowRender", (Action<GridRowRenderEventArgs>)SetRowClass);
            builder.AddComponentParameter(121, "SelectionMode", GridSelectionMode.Multiple);
            builder.AddComponentParameter(122, "FilterMode", GridFilterMode.None);
            builder.AddComponentParameter(123, "Page", CurrentPage);
            builder.AddComponentParameter(124, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
            builder.AddAttribute(125, "GridColumns", (RenderFragment)RenderSplashGridColumns);
            builder.AddComponentReferenceCapture(183, value => _grid = (TelerikGrid<RegisterEventSplashModel>)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(185, "div");
            builder.AddAttribute(186, "class", "d-flex align-items-center flex-column mt-4");

            // Shown while the live pre-reg total is below the starting snapshot, for example 2 of
            // 3 pre-reg splashes still selected.
            if (TotalPreRegSplashes < _initialPreRegSplashes)
            {
                builder.OpenElement(187, "div");
                builder.OpenComponent<HxAlert>(188);
                builder.AddComponentParameter(189, "Color", ThemeColor.Danger);
                builder.AddAttribute(190, "ChildContent", (RenderFragment)(alertBuilder =>
                    alertBuilder.AddMarkupContent(191, "<div data-ng-class=\"d-flex justify-content-center\"><span class=\"fw-bold\">Warning: The number of splashes selected is less than the number of pre-registered splashes, this will add dropped splashes to the user's registration. Do you want to continue?</span></div>")));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(192, "div");
            builder.AddAttribute(193, "style", "width: 300px;");
            builder.AddAttribute(194, "class", "mb-2");
            builder.OpenComponent<HxCard>(195);
            builder.AddAttribute(196, "HeaderTemplate", (RenderFragment)(headerBuilder => headerBuilder.AddMarkupContent(197, "Splash Totals")));
            builder.AddAttribute(198, "BodyTemplate", (RenderFragment)RenderSelectedDogTotals);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(261, "div");
            builder.AddAttribute(262, "class", "mb-5 gap-4 d-flex flex-row justify-content-between");
            builder.OpenComponent<HxButton>(263);
            builder.AddComponentParameter(264, "Color", (ThemeColor?)ThemeColor.Secondary);
            builder.AddComponentParameter(265, "Text", "Cancel & Return");
            builder.AddComponentParameter(266, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToEvent));
            builder.CloseComponent();

            // Check-in mode has its own button text; otherwise the text follows ShowUpdateText.
            // Both buttons only open the modal.
            if (IsCheckIn == "true")
            {
                builder.OpenComponent<HxButton>(267);
                builder.AddComponentParameter(268, "Color", (ThemeColor?)ThemeColor.Primary);
                builder.AddComponentParameter(269, "Text", "Update Registration & Check In");
                builder.AddComponentParameter(270, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleShowClickAsync));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<HxButton>(271);
                builder.AddComponentParameter(272, "Color", (ThemeColor?)ThemeColor.Primary);
                builder.AddComponentParameter(273, "Text", ShowUpdateText ? "Update Registration" : "Register");
                builder.AddComponentParameter(274, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleShowClickAsync));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the event name as a clickable heading that navigates back to the event, the same
        /// as the Cancel &amp; Return button.
        /// </summary>
        private void RenderEventCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "fw-bold fs-5 hover-link");
            builder.AddAttribute(39, "style", "cursor: pointer;");
            builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToEvent));
            builder.AddContent(41, EventRegistrationInformationModel.EventName);
            builder.CloseElement();
        }

        /// <summary>
        /// Shows the start and end dates with full month names, the facility and the event status
        /// display text.
        /// </summary>
        private void RenderEventCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "d-flex flex-row");
            builder.OpenElement(45, "div");
            builder.OpenElement(46, "div");
            builder.AddContent(47, EventRegistrationInformationModel.EventStart.ToString("MMMM dd, yyyy"));
            builder.AddContent(48, " - ");
            builder.AddContent(49, EventRegistrationInformationModel.EventEnd.ToString("MMMM dd, yyyy"));
            builder.CloseElement();
            builder.OpenElement(51, "div");
            builder.AddContent(52, EventRegistrationInformationModel.FacilityName);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "text-end flex-grow-1");
            builder.AddContent(56, EventRegistrationInformationModel.EventStatus.GetDisplayAttribute());
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Dropdown over the loaded dogs, showing call names and bound to _selectedDogId through
        /// Value, ValueChanged and ValueExpression. Nullable false means one dog is always chosen;
        /// changing it re-targets the checkboxes and totals without touching any counts.
        /// </summary>
        private void RenderDogCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "d-flex flex-row align-items-center");
            builder.AddMarkupContent(66, "<h4 class=\"mb-0 me-2\">Dog:</h4>");
            builder.OpenComponent<HxSelect<string, DogGridModel>>(67);
            builder.AddComponentParameter(68, "CssClass", "w-100");
            builder.AddComponentParameter(69, "Data", (IEnumerable<DogGridModel>)EventRegistrationInformationModel.Dogs);
            builder.AddComponentParameter(70, "Nullable", (bool?)false);
            builder.AddComponentParameter(71, "TextSelector", (Func<DogGridModel, string>)(p => p.CallName));
            builder.AddComponentParameter(72, "ValueSelector", (Func<DogGridModel, string>)(p => p.Id));
            builder.AddComponentParameter(73, "Value", _selectedDogId);
            builder.AddComponentParameter(74, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _selectedDogId = value));
            builder.AddComponentParameter(75, "ValueExpression", (Expression<Func<string>>)(() => _selectedDogId));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// If no dog matches the selected id, only the empty outer div is rendered.
        /// </summary>
        private void RenderDogCardBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "d-flex justify-content-center flex-column align-items-center");

            var dog = EventRegistrationInformationModel.Dogs.FirstOrDefault(m => m.Id == _selectedDogId);

            if (dog != null)
            {
                var owner = EventRegistrationInformationModel.Owner;

                builder.OpenElement(79, "div");
                builder.AddAttribute(80, "class", "mb-3");
                builder.AddMarkupContent(81, "JALDEZO ID: ");
                builder.AddContent(82, (object)dog.JaldezoNumber);
                builder.AddContent(83, " - ");
                builder.AddContent(84, dog.CallName);
                builder.CloseElement();

                builder.OpenElement(86, "div");
                builder.AddAttribute(87, "class", "mb-3");
                builder.AddMarkupContent(88, "Owner: ");
                builder.AddContent(89, owner.Name);
                builder.CloseElement();

                builder.OpenElement(91, "div");
                builder.AddAttribute(92, "class", "mb-3");
                builder.AddMarkupContent(93, "Breed: ");
                builder.AddContent(94, dog.Breed);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Shows the live pre-reg total over the starting snapshot as a large fraction, for example
        /// 2/3 after one pre-registered splash is dropped.
        /// </summary>
        private void RenderPreRegCountBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "d-flex justify-content-center flex-column align-items-center");
            builder.AddAttribute(104, "style", "font-size: 80px; height: 120px;");
            builder.OpenElement(105, "p");
            builder.OpenElement(106, "sup");
            builder.AddContent(107, TotalPreRegSplashes);
            builder.CloseElement();
            builder.AddContent(108, "/");
            builder.OpenElement(109, "sub");
            builder.AddContent(110, _initialPreRegSplashes);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds a per-row CSS class from SplashId with hyphens removed; an id of "a1-b2" gives
        /// "row-hover data-a1b2". Both grids use it.
        /// </summary>
        private void SetRowClass(GridRowRenderEventArgs args)
        {
            args.Class = "row-hover data-" + ((RegisterEventSplashModel)args.Item).SplashId.Replace("-", "");
        }

        /// <summary>
        /// Defines the main grid's columns: a selection checkbox, splash number and label, type,
        /// time and capacity. The header checkbox drives SelectAllToggle and each row checkbox
        /// drives UpdateSelectedDogs for that splash.
        /// </summary>
        private void RenderSplashGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(126);
            builder.AddComponentParameter(127, "Title", "");
            builder.AddComponentParameter(128, "Width", "30px");
            builder.AddAttribute(129, "HeaderTemplate", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenElement(130, "div");
                headerBuilder.AddAttribute(131, "class", "d-flex justify-content-center");
                headerBuilder.OpenComponent<HxCheckbox>(132);
                headerBuilder.AddComponentParameter(133, "Value", AreAllSelected);
                headerBuilder.AddComponentParameter(134, "ValueChanged", EventCallback.Factory.Create<bool>(this, s => SelectAllToggle(s)));
                headerBuilder.AddComponentParameter(135, "ValueExpression", (Expression<Func<bool>>)(() => AreAllSelected));
                headerBuilder.CloseComponent();
                headerBuilder.CloseElement();
            }));
            builder.AddAttribute(136, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                if (context is RegisterEventSplashModel model)
                {
                    // The checkbox reflects only the currently selected dog; another dog's
                    // selections on the same splash are not shown in this column.
                    var isDogSelected = model.SelectedDogIds.Contains(_selectedDogId);

                    cellBuilder.OpenElement(137, "div");
                    cellBuilder.AddAttribute(138, "class", "overflow-visible d-flex justify-content-center");
                    cellBuilder.OpenComponent<HxCheckbox>(139);
                    cellBuilder.AddComponentParameter(140, "Value", isDogSelected);
                    cellBuilder.AddComponentParameter(141, "ValueChanged", EventCallback.Factory.Create<bool>(this, s => UpdateSelectedDogs(s, model)));
                    cellBuilder.AddComponentParameter(142, "ValueExpression", (Expression<Func<bool>>)(() => isDogSelected));
                    cellBuilder.CloseComponent();
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(144);
            builder.AddComponentParameter(145, "Title", "Splash");
            builder.AddComponentParameter(146, "Width", "400px");
            builder.AddAttribute(147, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                if (context is RegisterEventSplashModel splash)
                {
                    cellBuilder.OpenElement(148, "div");
                    cellBuilder.AddMarkupContent(149, "Splash #");
                    cellBuilder.AddContent(150, splash.Number);
                    cellBuilder.CloseElement();
                    cellBuilder.OpenElement(152, "div");
                    cellBuilder.AddContent(153, splash.Label);
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(155);
            builder.AddComponentParameter(156, "Field", "SplashType");
            builder.AddComponentParameter(157, "Title", "Splash Type");
            builder.AddComponentParameter(158, "Width", "150px");
            builder.AddAttribute(159, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                if (context is RegisterEventSplashModel splash)
                {
                    cellBuilder.OpenElement(160, "div");
                    cellBuilder.AddAttribute(161, "class", "custom-ellipsis");
                    cellBuilder.AddContent(162, splash.SplashType.GetDisplayAttribute());
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(164);
            builder.AddComponentParameter(165, "Field", "Time");
            builder.AddComponentParameter(166, "Title", "Date & Time");
            builder.AddComponentParameter(167, "Width", "250px");
            builder.AddAttribute(168, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                if (context is RegisterEventSplashModel splash)
                {
                    cellBuilder.OpenElement(169, "div");
                    cellBuilder.AddAttribute(170, "class", "custom-ellipsis");
                    // Formats the time as short weekday, short month, day and a 12-hour time with
                    // AM/PM.
                    cellBuilder.AddContent(171, splash.Time.ToString("ddd, MMM dd @ hh:mm tt"));
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(173);
            builder.AddComponentParameter(174, "Field", "Capacity");
            builder.AddComponentParameter(175, "Title", "Capacity");
            builder.AddComponentParameter(176, "Width", "100px");
            builder.AddComponentParameter(177, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Center);
            builder.AddAttribute(178, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                // RegisteredCount is the value RegisterAsync copies back from the server after
                // each submission.
                if (context is RegisterEventSplashModel splash)
                {
                    cellBuilder.OpenElement(179, "div");
                    cellBuilder.AddContent(180, splash.RegisteredCount);
                    cellBuilder.AddContent(181, " / ");
                    cellBuilder.AddContent(182, splash.Capacity);
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Totals card for the selected dog only. Each section's visibility depends on sums over
        /// all dogs, while the numbers shown come from the selected dog.
        /// </summary>
        private void RenderSelectedDogTotals(RenderTreeBuilder builder)
        {
            builder.OpenElement(199, "div");
            builder.AddAttribute(200, "class", "w-100");

            // Sum over nullable counts skips nulls, so a section appears once any dog has at least
            // one splash of that kind.
            if (EventRegistrationInformationModel.Dogs.Sum(m => m.PreRegSplashes) > 0)
            {
                builder.AddMarkupContent(201, "<div>Pre-Reg</div>");
                builder.OpenElement(202, "div");
                builder.AddAttribute(203, "class", "d-flex flex-row align-items-center");
                builder.OpenElement(204, "div");
                builder.AddAttribute(205, "class", "fs-5");
                builder.AddAttribute(206, "style", "width: 75px;");
                builder.AddContent(207, EventRegistrationInformationModel.Dogs.FirstOrDefault(m => m.Id == _selectedDogId).PreRegSplashes);
                builder.CloseElement();
                builder.OpenElement(209, "div");
                builder.AddAttribute(210, "class");
                builder.AddContent(211, " x ");
                builder.AddContent(212, EventRegistrationInformationModel.PreregistrationPrice.ToString("C2"));
                builder.AddContent(213, " =");
                builder.CloseElement();
                builder.OpenElement(215, "div");
                builder.AddAttribute(216, "class", "fw-bold text-end fs-5 flex-grow-1");
                builder.AddContent(217, SelectedDogPreRegTotal.ToString("C2"));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(218, "<hr>");
            }

            if (EventRegistrationInformationModel.Dogs.Sum(m => m.OnSiteSplashes) > 0)
            {
                builder.AddMarkupContent(219, "<div>On-Site</div>");
                builder.OpenElement(220, "div");
                builder.AddAttribute(221, "class", "d-flex flex-row align-items-center");
                builder.OpenElement(222, "div");
                builder.AddAttribute(223, "class", "fs-5");
                builder.AddAttribute(224, "style", "width: 75px;");
                builder.AddContent(225, EventRegistrationInformationModel.Dogs.FirstOrDefault(m => m.Id == _selectedDogId).OnSiteSplashes);
                builder.CloseElement();
                builder.OpenElement(227, "div");
                builder.AddAttribute(228, "class");
                builder.AddContent(229, " x ");
                builder.AddContent(230, EventRegistrationInformationModel.PricePerSplash.ToString("C2"));
                builder.AddContent(231, " =");
                builder.CloseElement();
                builder.OpenElement(233, "div");
                builder.AddAttribute(234, "class", "fw-bold text-end fs-5 flex-grow-1");
                builder.AddContent(235, SelectedDogOnSiteTotal.ToString("C2"));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(236, "<hr>");
            }

            builder.OpenElement(237, "div");
            builder.AddAttribute(238, "class", "d-flex flex-row align-items-center");
            builder.AddMarkupContent(239, "<div class>Amount Due:</div>");
            builder.OpenElement(240, "div");
            builder.AddAttribute(241, "class", "fw-bold text-end fs-5 flex-grow-1");
            // Amount due for the selected dog, for example 2 × 20 + 1 × 30 = 70.
            builder.AddContent(242, (SelectedDogPreRegTotal + SelectedDogOnSiteTotal).ToString("C2"));
            builder.CloseElement();
            builder.CloseElement();

            if (SelectedDogTotalPaid > 0)
            {
                builder.OpenElement(243, "div");
                builder.AddAttribute(244, "class", "d-flex flex-row align-items-center");
                builder.AddMarkupContent(245, "<div class>Total Paid:</div>");
                builder.OpenElement(246, "div");
                builder.AddAttribute(247, "class", "fw-bold text-end fs-5 flex-grow-1");
                builder.AddContent(248, SelectedDogTotalPaid.ToString("C2"));
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(250, "div");
                builder.AddAttribute(251, "class", "d-flex flex-row align-items-center");

                // Balance is what is still owed after payments; below zero it is shown as a refund
                // of the absolute value, for example −10 shows "Refund: 10".
                var balance = SelectedDogPreRegTotal + SelectedDogOnSiteTotal - SelectedDogTotalPaid;

                if (balance >= 0)
                {
                    builder.AddMarkupContent(252, "<div class>Total:</div>");
                    builder.OpenElement(253, "div");
                    builder.AddAttribute(254, "class", "fw-bold text-end fs-5 flex-grow-1");
                    builder.AddContent(255, balance.ToString("C2"));
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(256, "<div class>Refund:</div>");
                    builder.OpenElement(257, "div");
                    builder.AddAttribute(258, "class", "fw-bold text-end fs-5 flex-grow-1 text-success");
                    builder.AddContent(259, ((-1) * balance).ToString("C2"));
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Confirmation modal body: a read-only grid of splashes holding any dog, fed by
        /// ReadSelectedItems, followed by a totals card for all dogs.
        /// </summary>
        private void RenderConfirmBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TelerikGrid<RegisterEventSplashModel>>(280);
            builder.AddComponentParameter(281, "Class", "grid-no-scroll");
            builder.AddComponentParameter(282, "Sortable", false);
            builder.AddComponentParameter(283, "Pageable", false);
            builder.AddComponentParameter(284, "Groupable", false);
            builder.AddComponentParameter(285, "PageSize", 100);
            builder.AddComponentParameter(286, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadSelectedItems));
            builder.AddComponentParameter(287, "OnRowRender", (Action<GridRowRenderEventArgs>)SetRowClass);
            builder.AddComponentParameter(288, "SelectionMode", GridSelectionMode.None);
            builder.AddComponentParameter(289, "FilterMode", GridFilterMode.None);
            builder.AddComponentParameter(290, "Page", CurrentPage);
            builder.AddComponentParameter(291, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
            builder.AddAttribute(292, "GridColumns", (RenderFragment)RenderConfirmGridColumns);
            builder.AddComponentReferenceCapture(330, value => _grid = (TelerikGrid<RegisterEventSplashModel>)value);
            builder.CloseComponent();

            builder.OpenElement(332, "div");
            builder.AddAttribute(333, "class", "d-flex align-items-center flex-column mt-4");
            builder.OpenElement(334, "div");
            builder.AddAttribute(335, "style", "width: 450px;");
            builder.OpenComponent<HxCard>(336);
            builder.AddAttribute(337, "HeaderTemplate", (RenderFragment)(headerBuilder => headerBuilder.AddMarkupContent(338, "Splash Totals")));
            builder.AddAttribute(339, "BodyTemplate", (RenderFragment)RenderConfirmTotals);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Columns for the confirmation grid; the Dogs column lists every selected dog's call name
        /// for the splash and, under it, any server error stored on that splash.
        /// </summary>
        private void RenderConfirmGridColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(293);
            builder.AddComponentParameter(294, "Title", "Dogs");
            builder.AddComponentParameter(295, "Width", "230px");
            builder.AddAttribute(296, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                if (context is RegisterEventSplashModel model)
                {
                    cellBuilder.OpenElement(297, "div");
                    cellBuilder.AddAttribute(298, "class", "overflow-visible");
                    // Names come out in the order of the Dogs list, not the order ids were added
                    // to the splash.
                    cellBuilder.AddContent(299, string.Join(", ", EventRegistrationInformationModel.Dogs.Where(m => model.SelectedDogIds.Contains(m.Id)).Select(m => m.CallName).ToList()));
                    cellBuilder.CloseElement();
                    cellBuilder.OpenElement(301, "div");
                    cellBuilder.AddAttribute(302, "class", "text-danger");
                    cellBuilder.AddContent(303, model.Error);
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(305);
            builder.AddComponentParameter(306, "Title", "Splash");
            builder.AddComponentParameter(307, "Width", "150px");
            builder.AddAttribute(308, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                if (context is RegisterEventSplashModel splash)
                {
                    cellBuilder.OpenElement(309, "div");
                    cellBuilder.AddMarkupContent(310, "Splash #");
                    cellBuilder.AddContent(311, splash.Number);
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(313);
            builder.AddComponentParameter(314, "Field", "SplashType");
            builder.AddComponentParameter(315, "Title", "Splash Type");
            builder.AddComponentParameter(316, "Width", "150px");
            builder.AddAttribute(317, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                if (context is RegisterEventSplashModel splash)
                {
                    cellBuilder.OpenElement(318, "div");
                    cellBuilder.AddAttribute(319, "class", "custom-ellipsis");
                    cellBuilder.AddContent(320, splash.SplashType.GetDisplayAttribute());
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(322);
            builder.AddComponentParameter(323, "Field", "Time");
            builder.AddComponentParameter(324, "Title", "Date & Time");
            builder.AddComponentParameter(325, "Width", "220px");
            builder.AddAttribute(326, "Template", (RenderFragment<object>)(context => cellBuilder =>
            {
                if (context is RegisterEventSplashModel splash)
                {
                    cellBuilder.OpenElement(327, "div");
                    cellBuilder.AddAttribute(328, "class", "custom-ellipsis");
                    cellBuilder.AddContent(329, splash.Time.ToString("ddd, MMM dd @ hh:mm tt"));
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Per-dog breakdown for every dog that appears in any splash selection, in separate
        /// Pre-Reg and On-Site tables, then the grand totals from PreRegTotal and OnSiteTotal.
        /// </summary>
        private void RenderConfirmTotals(RenderTreeBuilder builder)
        {
            if (EventRegistrationInformationModel.Dogs.Any(m => m.PreRegSplashes > 0))
            {
                builder.OpenElement(340, "table");
                builder.AddAttribute(341, "class", "w-100");
                builder.AddMarkupContent(342, "<tr><th>Pre-Reg</th></tr>");
                builder.AddMarkupContent(343, SplashTotalsHeaderRow);

                // Distinct ids across all splashes give one row per dog, even when a dog is
                // selected on several splashes.
                foreach (var dogId in EventRegistrationInformationModel.Splashes.SelectMany(j => j.SelectedDogIds).Distinct().ToList())
                {
                    var dog = EventRegistrationInformationModel.Dogs.FirstOrDefault(m => m.Id == dogId);

                    if (dog.PreRegSplashes > 0)
                    {
                        builder.OpenElement(344, "tr");
                        builder.OpenElement(345, "td");
                        builder.OpenElement(346, "div");
                        builder.AddAttribute(347, "class", "custom-ellipsis");
                        builder.AddAttribute(348, "style", "width: 150px;");
                        builder.AddContent(349, dog.CallName);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.OpenElement(351, "td");
                        builder.AddContent(352, dog.PreRegSplashes);
                        builder.CloseElement();
                        builder.OpenElement(354, "td");
                        builder.AddAttribute(355, "class", "text-end");
                        builder.AddContent(356, " x ");
                        builder.AddContent(357, EventRegistrationInformationModel.PreregistrationPrice.ToString("C2"));
                        builder.CloseElement();
                        builder.OpenElement(359, "td");
                        builder.AddAttribute(360, "class", "fw-bold text-end fs-5");
                        builder.AddContent(361, "= ");
                        // Row total is count times price, for example 3 × 20 = 60.
                        builder.AddContent(362, (dog.PreRegSplashes.Value * EventRegistrationInformationModel.PreregistrationPrice).ToString("C2"));
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }

                builder.CloseElement();
            }

            if (EventRegistrationInformationModel.Dogs.Any(m => m.OnSiteSplashes > 0))
            {
                builder.AddMarkupContent(363, "<hr>");
                builder.OpenElement(364, "table");
                builder.AddAttribute(365, "class", "w-100");
                builder.AddMarkupContent(366, "<tr><th>On-Site</th></tr>");
                builder.AddMarkupContent(367, SplashTotalsHeaderRow);

                foreach (var dogId in EventRegistrationInformationModel.Splashes.SelectMany(j => j.SelectedDogIds).Distinct().ToList())
                {
                    var dog = EventRegistrationInformationModel.Dogs.FirstOrDefault(m => m.Id == dogId);

                    if (dog.OnSiteSplashes > 0)
                    {
                        builder.OpenElement(368, "tr");
                        builder.OpenElement(369, "td");
                        builder.OpenElement(370, "div");
                        builder.AddAttribute(371, "class", "custom-ellipsis");
                        builder.AddAttribute(372, "style", "width: 150px;");
                        builder.AddContent(373, dog.CallName);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.OpenElement(375, "td");
                        builder.AddContent(376, dog.OnSiteSplashes);
                        builder.CloseElement();
                        builder.OpenElement(378, "td");
                        builder.AddAttribute(379, "class", "text-end");
                        builder.AddContent(380, " x ");
                        builder.AddContent(381, EventRegistrationInformationModel.PricePerSplash.ToString("C2"));
                        builder.CloseElement();
                        builder.OpenElement(383, "td");
                        builder.AddAttribute(384, "class", "fw-bold text-end fs-5");
                        builder.AddContent(385, "= ");
                        builder.AddContent(386, (dog.OnSiteSplashes.Value * EventRegistrationInformationModel.PricePerSplash).ToString("C2"));
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }

                builder.CloseElement();
            }

            builder.OpenElement(387, "div");
            builder.AddAttribute(388, "class", "w-100");
            builder.AddMarkupContent(389, "<hr>");
            builder.OpenElement(390, "div");
            builder.AddAttribute(391, "class", "d-flex flex-row align-items-center");
            builder.AddMarkupContent(392, "<div class>Amount Due:</div>");
            builder.OpenElement(393, "div");
            builder.AddAttribute(394, "class", "fw-bold text-end fs-5 flex-grow-1");
            builder.AddContent(395, (PreRegTotal + OnSiteTotal).ToString("C2"));
            builder.CloseElement();
            builder.CloseElement();

            if (TotalPaid > 0)
            {
                builder.OpenElement(396, "div");
                builder.AddAttribute(397, "class", "d-flex flex-row align-items-center");
                builder.AddMarkupContent(398, "<div class>Total Paid:</div>");
                builder.OpenElement(399, "div");
                builder.AddAttribute(400, "class", "fw-bold text-end fs-5 flex-grow-1");
                builder.AddContent(401, TotalPaid.ToString("C2"));
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(403, "div");
                builder.AddAttribute(404, "class", "d-flex flex-row align-items-center");

                // Same balance rule as the selected-dog card but across all dogs; for example, 90
                // due with 100 paid gives −10, shown as a refund of 10.
                var balance = PreRegTotal + OnSiteTotal - TotalPaid;

                if (balance >= 0)
                {
                    builder.AddMarkupContent(405, "<div class>Total:</div>");
                    builder.OpenElement(406, "div");
                    builder.AddAttribute(407, "class", "fw-bold text-end fs-5 flex-grow-1");
                    builder.AddContent(408, balance.ToString("C2"));
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(409, "<div class>Refund:</div>");
                    builder.OpenElement(410, "div");
                    builder.AddAttribute(411, "class", "fw-bold text-end fs-5 flex-grow-1 text-success");
                    builder.AddContent(412, ((-1) * balance).ToString("C2"));
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The footer holds Close plus one submit button. The early return in check-in mode keeps
        /// the second primary button from rendering. Each button passes its own flag to
        /// RegisterAsync.
        /// </summary>
        private void RenderConfirmFooter(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxButton>(414);
            builder.AddComponentParameter(415, "Text", "Close");
            builder.AddComponentParameter(416, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleHideClickAsync));
            builder.AddComponentParameter(417, "Color", (ThemeColor?)ThemeColor.Secondary);
            builder.AddComponentParameter(418, "Size", (ButtonSize?)ButtonSize.Small);
            builder.CloseComponent();

            if (IsCheckIn == "true")
            {
                builder.OpenComponent<HxButton>(419);
                builder.AddComponentParameter(420, "Color", (ThemeColor?)ThemeColor.Primary);
                builder.AddComponentParameter(421, "Text", "Update Registration & Check In");
                builder.AddComponentParameter(422, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => RegisterAsync(true)));
                builder.AddComponentParameter(423, "Size", (ButtonSize?)ButtonSize.Small);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<HxButton>(424);
            builder.AddComponentParameter(425, "Color", (ThemeColor?)ThemeColor.Primary);
            builder.AddComponentParameter(426, "Text", ShowUpdateText ? "Update Registration" : "Register");
            builder.AddComponentParameter(427, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => RegisterAsync(false)));
            builder.AddComponentParameter(428, "Size", (ButtonSize?)ButtonSize.Small);
            builder.CloseComponent();
        }

        /// <summary>
        /// Render-mode attribute applied to this page: interactive WebAssembly with prerendering
        /// turned off, so initialization and data loading run only in the browser.
        /// </summary>
        private sealed class InteractiveWebAssemblyWithoutPrerenderAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
        }
    }
}
