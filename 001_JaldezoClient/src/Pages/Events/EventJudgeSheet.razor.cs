/*
 * Blazor page that shows the judge sheet for one splash of an event, split into a checked-in grid
 * and a not-checked-in grid. On initialization it loads the event's splash list and the judge
 * sheet, then pushes sorted data into both grids. Choosing another splash reloads the sheet and
 * reapplies the current sort. Choosing a sort re-feeds both grids from the loaded Model.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.EventSplashes;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Client.Layouts;

namespace Jaldezo.Client.Pages.Events
{
    [Authorize]
    [Layout(typeof(NoSidebardLayout))]
    [Route("/event/judgesheet/{eventId}/{splashId}")]
    public partial class EventJudgeSheet
    {

        /// <summary>
        /// Dropdown entries for the splashes of EventId, filled once during initialization.
        /// </summary>
        public List<DropdownItem<string>> Splashes;

        [Inject]
        EventService EventService { get; set; }

        [Inject]
        EventSplashService EventSplashService { get; set; }

        [Inject]
        IJSRuntime JS { get; set; }

        [Parameter]
        public string EventId { get; set; }

        [Parameter]
        public string SplashId { get; set; }

        public JudgeSheetGrid CheckedInGrid { get; set; }
        public JudgeSheetGrid NotCheckedInGrid { get; set; }

        /// <summary>
        /// Defaults to CallNameAsc, the first Sorts member (value 0), until a sort is chosen.
        /// </summary>
        public Sorts Sort { get; set; }

        public async Task SplashChangedAsync(string splashId)
        {
            SplashId = splashId;
            // SplashId is updated first so this fetch and later reloads use the newly chosen
            // splash.
            Model = await EventService.GetJudgeSheetAsync(EventId, SplashId);
            StateHasChanged();
            await SortChangedAsync(Sort);
        }

        public async Task SortChangedAsync(Sorts sort)
        {
            Sort = sort;
            // Both grids must already be assigned here; ToList gives each grid its own new list
            // rather than the Model's collection.
            CheckedInGrid.UpdateData(Sort, Model.CheckedIn.ToList());
            NotCheckedInGrid.UpdateData(Sort, Model.NotCheckedIn.ToList());
        }

        protected override async Task OnInitializedAsync()
        {
            Splashes = await EventSplashService.GetSplashesForEventAsync(EventId);
            Model = await EventService.GetJudgeSheetAsync(EventId, SplashId);
            await SortChangedAsync(Sort);
        }

        async Task PrintAsync()
        {
            await JS.InvokeVoidAsync("printPage");
        }

        public EventJudgeSheetModel Model { get; set; } = new EventJudgeSheetModel();

        public List<DropdownItem<Sorts>> SortOptions = new List<DropdownItem<Sorts>>()
        {
            new DropdownItem<Sorts> { Name = "Call Name ASC", Value = Sorts.CallNameAsc },
            new DropdownItem<Sorts> { Name = "Call Name DESC", Value = Sorts.CallNameDesc },
            new DropdownItem<Sorts> { Name = "Breed", Value = Sorts.Breed },
            new DropdownItem<Sorts> { Name = "Class", Value = Sorts.Class },
            new DropdownItem<Sorts> { Name = "Owner Name", Value = Sorts.Owner },
        };

        /// <summary>
        /// CallNameAsc must stay first because it is the default of Sort.
        /// </summary>
        public enum Sorts
        {
            CallNameAsc,
            CallNameDesc,
            Breed,
            Class,
            Owner
        }
    }
}
