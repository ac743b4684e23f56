/*
 * Backs an authorized, routed Blazor page that lists divisions in a Telerik grid which loads its
 * data on demand. The grid calls ReadItems, which builds a request from the search text, the
 * inactive toggle and the grid's own paging and sorting request, then passes the service's reply
 * back to the grid. Changing either filter value, or clearing the filter, resets to page one and
 * rebinds the grid, which runs ReadItems again.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Divisions;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Extensions;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Divisions
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/Divisions")]
    public partial class DivisionsPage : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private DivisionService DivisionService { get; set; }

        private DivisionEditModal DivisionEditModal { get; set; }
        private DivisionGridFilterModel Filter { get; set; } = new DivisionGridFilterModel();

        private TelerikGrid<DivisionGridModel> _grid;
        
        private DebounceHelper DebounceHelper { get; set; } = new DebounceHelper();
        private bool _initialLoad = true;
        private int CurrentPage { get; set; } = 1;
        protected override Task OnAfterRenderAsync(bool firstRender)
        {
            return base.OnAfterRenderAsync(firstRender);
        }

        protected override async Task OnParametersSetAsync()
        {
        }
        private async Task ReadItems (GridReadEventArgs args)
        {
            // When the debounce helper returns true, this read ends before any request is sent.
            if (await DebounceHelper.DebounceAsync(this.SearchText))
                return;

            var request = new DivisionGridFilterModel
            {
                SearchText = this.SearchText,
                DataSourceRequest = args.Request,
                ShowInactive = ShowInactive
            };

            var divisionTypeGridResponse = await DivisionService.GetGrid(request);

            // The service response is written into the grid's event args, which is how the grid
            // receives its rows.
            divisionTypeGridResponse.ToTelerikDataClientResult(args);
            _initialLoad = false;
        }

        private async Task AddEdit(string id = null)
        {
            // The modal reference may not be set yet, in which case the call does nothing.
            if (DivisionEditModal == null)
                return;

            await DivisionEditModal.AddEdit(id);
        }
        private string SearchText
        {
            // A null search text reads as an empty string, so request building and debouncing
            // never see null.
            get => Filter.SearchText ?? "";
            set
            {
                Filter.SearchText = value;
                OnFilter();
            }
        }

        private bool ShowInactive
        {
            get => Filter.ShowInactive;
            set
            {
                Filter.ShowInactive = value;
                OnFilter();
            }
        }

        private void OnFilter()
        {
            CurrentPage = 1;
            // The rebind is skipped while no grid reference is set.
            if (_grid != null)
                _grid.Rebind();
        }
        public void ClearFilter()
        {
            // Assigning a new model bypasses the property setters, so OnFilter is called
            // explicitly.
            Filter = new DivisionGridFilterModel();
            OnFilter();
        }
    }
}
