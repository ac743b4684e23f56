/*
 * Lets the user choose dogs for each splash of an event, sign, register, and optionally pay. On
 * init it loads the user's registration data for EventId, the watch status, and the signer's IP
 * and name. The Telerik grid reads from the in-memory Splashes list. RegisterAsync checks the
 * signature, posts the selections, shows errors, then reloads the model and rebinds the grid.
 * RegisterAndPayAsync runs RegisterAsync, then creates a pending payment and redirects to
 * checkout.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using Jaldezo.Client.Components.Watchlist;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Client.Services.Api.Watchlists;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Breeds;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Payments;
using System.Net;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Events
{
    [Layout(typeof(MainLayout))]
    [Route("/eventregistration/{EventId}")]
    public partial class EventRegistrationPage
    {
        [Parameter] public string? EventId { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private EventService EventService { get; set; }
        [Inject] private WatchlistService WatchlistService { get; set; }
        [Inject] protected IHxMessageBoxService MessageBox { get; set; } = default!;
        [Inject] private EventRegistrationService EventRegistrationService { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private IHxMessengerService MessengerService { get; set; }
        [Inject] private PaymentService PaymentService { get; set; }

        public EventRegistrationInformation EventRegistrationInformationModel { get; set; } = new EventRegistrationInformation();
        public int CurrentPage { get; set; }
        /// <summary>
        /// Counts every (splash, dog) selection and multiplies by the preregistration price. For
        /// example, splashes with 3 and 1 selected dogs at 10 each give 4 × 10 = 40.
        /// </summary>
        public decimal Total => (decimal)EventRegistrationInformationModel.Splashes.SelectMany(j => j.SelectedDogIds).Count() * EventRegistrationInformationModel.PreregistrationPrice;
        public bool ShowUpdateText { get; set; }
        /// <summary>
        /// Subtracts what the dogs have already paid. The ?? applies to the whole difference, and
        /// Math.Max keeps the result from going below zero. For example, 40 − 25 = 15, and 40 − 50
        /// gives 0.
        /// </summary>
        public decimal AmountDue => Math.Max(Total - EventRegistrationInformationModel.Dogs.Sum(m => m.TotalPaid) ?? 0, 0);
        private WatchlistOptionsConfirmModal _watchlistOptionsConfirmModal { get; set; }
        private bool IsQuickRegistration { get; set; }
        private bool _isAcknowledged { get; set; }
        private EventRegistrationESigEditModel _eSigModel { get; set; } = new EventRegistrationESigEditModel();
        protected override async Task OnInitializedAsync()
        {
            EventRegistrationInformationModel = await EventRegistrationService.GetUserEventRegistrationInformationAsync(EventId);
            _IsWatched = await WatchlistService.IsEventWatched(EventId);
            // True when any dog is already selected, meaning the user is updating an existing
            // registration.
            ShowUpdateText = EventRegistrationInformationModel.Splashes.SelectMany(m => m.SelectedDogIds).Any();
            _grid.Rebind();
            // Becomes an empty string if the JS call fails, because GetIpAddress catches every
            // exception.
            _eSigModel.SignerIpAddress = await GetIpAddress();
            _eSigModel.SignerName = $"{EventRegistrationInformationModel.Owner.FirstName} {EventRegistrationInformationModel.Owner.LastName}";
        }

        private async Task ReadItems(GridReadEventArgs args)
        {
            args.Total = EventRegistrationInformationModel.Splashes.Count;
            // Shows every splash sorted by Number, whether or not dogs are selected.
            args.Data = EventRegistrationInformationModel.Splashes.OrderBy(m => m.Number).ToList();
        }
        private async Task ReadSelectedItems(GridReadEventArgs args)
        {
            // Keeps only splashes that have at least one selected dog, in Number order.
            var s = EventRegistrationInformationModel.Splashes.OrderBy(m => m.Number).Where(m => m.SelectedDogIds.Any()).ToList();
            args.Data = s;
            args.Total = s.Count;
        }
        private async Task<RegisterEventResponseModel?> RegisterAsync()
        {

            // we don't show the form/esig when editing
            if (EventRegistrationInformationModel.ESigEditModel == null)
            {
                // Clears errors on each attempt so an old mismatch message does not stay after the
                // user corrects the signature.
                _eSigModel.SignatureErrors.Clear();
                if (!_eSigModel.SignatureMatch)
                {
                    _eSigModel.SignatureErrors.Add("Signature does not match name");
                    // Returning null makes RegisterAndPayAsync stop before any payment is created.
                    return null;
                }
            }
            //validate


            EventRegistrationInformationModel.Splashes.ForEach(m =>
            {
                // Clears per-splash errors from the previous submit. Fresh errors are set again
                // below from ModelStateErrors.
                m.Error = null;
            });


            foreach (DogGridModel item in EventRegistrationInformationModel.Dogs)
            {
                // Counts how many splashes select this dog. A dog picked in splashes 1 and 3 gets
                // 2.
                item.PreRegSplashes = EventRegistrationInformationModel.Splashes.Count(m => m.SelectedDogIds.Contains(item.Id));
            }
            var model = new RegisterEventModel
            {
                EventId = EventId,
                Splashes = EventRegistrationInformationModel.Splashes,
                Dogs = EventRegistrationInformationModel.Dogs,
                SignatureModel = _eSigModel
            };
            EventRegistrationInformation updatedData = new EventRegistrationInformation();
            var response = await EventRegistrationService.OwnerEventRegistrationAsync(model);

            // Fetches server state after submitting, so the registered counts shown include this
            // registration.
            var i = await EventRegistrationService.GetUserEventRegistrationInformationAsync(EventId);

            updatedData = i;
            if (updatedData != null)
            {
                ShowUpdateText = updatedData.Splashes.SelectMany(m => m.SelectedDogIds).Any();
            }
            EventRegistrationInformationModel.Splashes.ForEach(m =>
            {
                // Copies each splash's RegisteredCount from the refreshed data, matched by
                // SplashId. Local selections and errors are left as they are.
                m.RegisteredCount = updatedData.Splashes.FirstOrDefault(j => j.SplashId == m.SplashId).RegisteredCount;
            });

            // Hides the modal before any result message or error is shown.
            await HandleHideClickAsync();
            if (response.ModelStateErrors.Any())
            {
                foreach (var error in response.ModelStateErrors)
                {
                    // Errors are keyed by SplashId. Each error is attached to its splash's row as
                    // a comma-joined string.
                    EventRegistrationInformationModel.Splashes.FirstOrDefault(m => m.SplashId == error.Key).Error = (string.Join(',', error.Value));
                }
            }
            else if (response.AdditionalErrors.Any() || !response.HttpResponseMessage.IsSuccessStatusCode)
            {
                await MessageBox.ShowAsync("There was a problem during registration", string.Join(Environment.NewLine, response.AdditionalErrors));
            }
            else
            {
                // When prepayment is required, no message is shown here and the payment step
                // follows in RegisterAndPayAsync.
                if (!EventRegistrationInformationModel.PrepaymentRequired)
                {
                    // Total is computed from the model as submitted, before it is replaced by the
                    // reload below.
                    await MessageBox.ShowAsync("Registration Successful", $"You have successfully registered for a total of {Total.ToString("C2")}. Please pay for this event when you check-in on the day of the event with cash, check or credit card. No refunds.");
                }
            }
            i = await EventRegistrationService.GetUserEventRegistrationInformationAsync(EventId);
            // Replaces the whole model with server data, so Total, AmountDue and the grid reflect
            // what was saved.
            EventRegistrationInformationModel = i;
            _grid.Rebind();
            return response.Data;
        }

        private async Task RegisterAndPayAsync()
        {
            var response = await RegisterAsync();

            // Stops if the signature check failed, or if nothing is due after the reload, for
            // example when it was already paid.
            if (response == null || AmountDue <= 0)
            {
                return;
            }


            var paymentModel = new CreatePendingPaymentModel
            {
                Amount = AmountDue,
                EventId = EventId,
                PaymentType = PaymentType.Registration,
                EventRegistrationIds = response.EventRegistrationIds,
            };

            var paymentResults = await PaymentService.CreatePendingPayment(paymentModel);

            // Only an exact 200 status continues to checkout. Any other status shows an error
            // message.
            if (paymentResults.HttpResponseMessage.StatusCode == HttpStatusCode.OK)
            {
                var paymentCode = paymentResults.Data;
                var hostUrl = NavigationManager.BaseUri ?? "";

                // Encodes the base URI as UTF-8, then URL-safe Base64, so it fits into one path
                // segment of the checkout route.
                var base64Url = WebEncoders.Base64UrlEncode(System.Text.Encoding.UTF8.GetBytes(hostUrl));

                // Passing true forces a full page load instead of client-side routing.
                NavigationManager.NavigateTo($"/checkout/{paymentCode}/{base64Url}", true);
            }
            else
            {
                MessengerService.AddError("Error creating payment");

            }

        }
        private async Task RemoveFromWatchlist()
        {
            await WatchlistService.UnwatchEvent(EventId);
            // Updates the flag locally once the unwatch call has been awaited.
            _IsWatched = false;
        }
        private async Task AddToWatchlist()
        {
            // Watch status is not set here. The modal's closed callback, AddToWatchlistClosed,
            // sets it.
            await _watchlistOptionsConfirmModal.Confirm(WatchlistOptionsConfirmModalType.Event, EventId);
        }
        private void AddToWatchlistClosed(bool result)
        {
            // Stores whatever result the confirm modal reports.
            _IsWatched = result;
        }


        private async Task GoToEvent()
        {
            NavigationManager.NavigateTo($"/public/event/{EventId}");
        }
        private async Task HandleShowClickAsync()
        {
            await myModal.ShowAsync();
        }
        private async Task HandleHideClickAsync()
        {
            await myModal.HideAsync();
        }
        private HxModal myModal { get; set; }
        private TelerikGrid<RegisterEventSplashModel> _grid { get; set; }
        public bool _editingDifferentUser;
        /// <summary>
        /// Nullable, so it is null until OnInitializedAsync has loaded the watch status.
        /// </summary>
        private bool? _IsWatched;
        private async Task DownloadFile(string originalFileName, string url)
        {
            // Runs the page's DownloadFile JS function with the file name and URL.
            await JsRuntime.InvokeAsync<object>("DownloadFile", originalFileName, url);
        }

        /// <summary>
        /// Gets the IP.
        /// </summary>
        public async Task<string> GetIpAddress()
        {
            try
            {
                // Calls the JS function getIpAddress. Any JS or interop failure falls through to
                // the catch and returns an empty string.
                return await JsRuntime.InvokeAsync<string>("getIpAddress").ConfigureAwait(true);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
