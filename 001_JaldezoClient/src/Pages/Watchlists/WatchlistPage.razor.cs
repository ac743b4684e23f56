/*
 * Backs an authorized watchlist page that lists the user's watched events and facilities in two
 * Telerik grids. Each grid loads its rows on demand through WatchlistService, passing along the
 * grid's own data request. A row can open the item's public page, be removed after a confirmation
 * box, or have its options changed through a shared confirm modal. Removals and modal closes
 * rebind both grids so they reload from the service.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Components.Watchlist;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Watchlists;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Watchlists;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Watchlists
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/Watchlist")]
    public partial class WatchlistPage
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; } = default!;

        [Inject]
        private IHxMessengerService MessengerService { get; set; } = default!;

        [Inject]
        private WatchlistService WatchlistService { get; set; } = default!;

        [Inject]
        protected IHxMessageBoxService MessageBox { get; set; }

        private WatchlistEditModel WatchlistEditModel { get; set; } = new WatchlistEditModel();

        /// <summary>
        /// Both grid references must be assigned before RefreshGrids or AddToWatchlistClosed runs,
        /// since those call Rebind on them directly.
        /// </summary>
        private TelerikGrid<WatchlistEventGridModel> _eventGrid;
        private TelerikGrid<WatchlistFacilityGridModel> _facilityGrid;


        private string _persistentTabId = "events";
        /// <summary>
        /// Holds the error messages from the last failed removal and is emptied at the start of
        /// each removal attempt.
        /// </summary>
        private List<string> _additionalErrors = new List<string>();

        [Parameter]
        public string? Id { get; set; }

        private bool IsNew => this.WatchlistEditModel?.Id == null;

        private bool _saving;


        WatchlistOptionsConfirmModal? _watchEventConfirmModal { get; set; }

        protected override async Task OnInitializedAsync()
        {
            WatchlistEditModel = new WatchlistEditModel();
        }

        /// <summary>
        /// Wraps the grid's request in a filter model, and ToTelerikDataClientResult writes the
        /// service response back into args so the grid shows whatever the call returned.
        /// </summary>
        private async Task ReadEvents(GridReadEventArgs args)
        {
            (await WatchlistService.GetWatchedEventsGrid(new WatchlistEventGridFilterModel()
            {
                DataSourceRequest = args.Request,
            })).ToTelerikDataClientResult(args);
        }

        private async Task ReadFacilities(GridReadEventArgs args)
        {
            (await WatchlistService.GetWatchedFacilitiesGrid(new WatchlistEventGridFilterModel()
            {
                DataSourceRequest = args.Request,
            })).ToTelerikDataClientResult(args);
        }

        private async Task ViewEvent(string id)
        {
            // Passing false for forceLoad keeps navigation inside the running client app instead
            // of forcing a full page reload.
            NavigationManager.NavigateTo($"/public/event/{id}", false);
        }

        private async Task ViewFacility(string id)
        {
            NavigationManager.NavigateTo($"/public/facility/{id}", false);
        }

        private async Task DeleteWatchlist(string watchlistId)
        {
            _additionalErrors.Clear();

            if (await MessageBox.ConfirmAsync("Remove From Watchlist", "Are you sure you want to remove this item from your watchlist?"))
            {
                var result = await WatchlistService.Delete(watchlistId);

                // Only the HTTP status decides success. On failure, the service's errors replace
                // the list rather than being appended to it.
                if (result.HttpResponseMessage.IsSuccessStatusCode)
                {
                    MessengerService.AddInformation("Watchlist item removed successfully");
                    // Both grids are rebound because the removed id could belong to either list.
                    await RefreshGrids();
                }
                else
                {
                    _additionalErrors = result.AdditionalErrors;
                }
            }
        }

        private async Task RefreshGrids()
        {
            _eventGrid.Rebind();
            _facilityGrid.Rebind();
        }

        /// <summary>
        /// The result flag is ignored, so both grids reload whenever the modal closes.
        /// </summary>
        private void AddToWatchlistClosed(bool result)
        {
            _eventGrid.Rebind();
            _facilityGrid.Rebind();
        }

        private async Task UpdateEventWatchlist(string eventId, string watchlistId)
        {
            // The type argument tells the shared modal whether the id is an event or a facility.
            // The modal field must already be set, or this call throws.
            await _watchEventConfirmModal.Confirm(WatchlistOptionsConfirmModalType.Event, eventId, watchlistId);
        }

        private async Task UpdateFacilityWatchlist(string facilityId, string watchlistId)
        {
            await _watchEventConfirmModal.Confirm(WatchlistOptionsConfirmModalType.Facility, facilityId, watchlistId);
        }
    }
}
