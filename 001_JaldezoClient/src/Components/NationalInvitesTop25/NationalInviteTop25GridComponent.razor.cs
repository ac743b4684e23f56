/*
 * Builds one division's slice of a national top-25 invite grid and saves invites for the dogs a
 * user has ticked. GetGridData filters the Data parameter to the requested division, sorts it by
 * the splash type's scoring rules, numbers the ranks and keeps the result in the data field.
 * SaveInvitesAsync reads that field, so it only sees rows from the latest GetGridData call, and
 * after confirmation sends the ticked dog ids to DogInviteService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Jaldezo.Client.Services.Api.DogInvites;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.DogInvites;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.NationalInvites;
using Jaldezo.Shared.Models.Dogs;

namespace Jaldezo.Client.Components.NationalInvitesTop25
{
    public partial class NationalInviteTop25GridComponent : ComponentBase
    {
        [Inject]
        public NavigationManager NavigationManager { get; set; } = default!;

        [Inject]
        public DogInviteService DogInviteService { get; set; } = default!;

        [Inject]
        protected IHxMessageBoxService MessageBox { get; set; } = default!;

        [Parameter]
        public DropdownItem<SplashType> SplashTypeDropdown { get; set; }

        [Parameter]
        public string EventId { get; set; } = default!;

        [Parameter]
        public string SelectedClass { get; set; } = default!;

        [Parameter]
        public DivisionGridModel Division { get; set; } = default!;

        [Parameter]
        public List<NationalInviteTop25Model> Data { get; set; } = new();

        [Parameter]
        public List<DivisionGridModel> Divisions { get; set; } = new();

        /// <summary>
        /// Ranked rows from the latest GetGridData call; invites are picked from here, not from
        /// Data.
        /// </summary>
        private List<NationalInviteTop25Model> data = new();


        public async Task<GridDataProviderResult<NationalInviteTop25Model>> GetGridData(string divisionId, SplashType splashType, GridDataProviderRequest<NationalInviteTop25Model> request)
        {
            // Filter and process the data
            data = Data.Where(m =>
            {
                try
                {
                    // A dog moves up into the division of the same splash type and SelectedClass
                    // whose Start to End range holds its TopScore, if that division's Order is
                    // higher than its own; otherwise it stays in its own division. For example, a
                    // dog in an Order 1 division with TopScore 22 and an Order 2 range of 20 to 25
                    // is listed only under the Order 2 division.
                    var dogDiv = Divisions.Where(j => j.Id == m.Division).FirstOrDefault();
                    var test = Divisions.Where(j => j.Start <= m.TopScore && j.End >= m.TopScore && j.Type == splashType && j.Class == SelectedClass).FirstOrDefault();
                    if (test != null && test.Order > dogDiv.Order)
                    {
                        return divisionId == test.Id;
                    }

                    return divisionId == dogDiv.Id;
                }
                catch (Exception ex)
                {
                    // If a dog's own division is not in Divisions, reading dogDiv throws and the
                    // dog is left out of every division.
                    return false;
                }
            })
                .ToList();

            StateHasChanged();

            // Air retrieve breaks TopScore ties by fewer Missses, then higher FirstMiss, then
            // higher RecentAverage; other non-dock types rank the lowest TopScore first.
            data = splashType switch
            {
                SplashType.DockJumping =>
                    data.OrderByDescending(m => m.TopScore)
                        .ThenByDescending(m => m.Score2)
                        .ToList(),

                SplashType.AirRetrieve =>
                    data.OrderByDescending(m => m.TopScore)
                        .ThenBy(m => m.Missses)
                        .ThenByDescending(m => m.FirstMiss)
                        .ThenByDescending(m => m.RecentAverage)
                        .ToList(),

                _ =>
                    data.OrderBy(m => m.TopScore)
                        .ToList()
            };

            for (int i = 0; i < data.Count; i++)
            {
                // Rank is based on the whole section, so it's index + 1
                data[i].Rank = i + 1;
            }

            // Paging is applied only after ranking the full list.
            return request.ApplyTo(data);
        }

        private void ViewDog(string dogId)
        {
            NavigationManager.NavigateTo("/dog/edit/" + dogId);
        }

        private async Task SaveInvitesAsync()
        {
            var invitesToAdd = data.Where(m => m.CreateInvite).ToList();

            // With nothing ticked, no dialog is shown and no request is sent.
            if(invitesToAdd.Count == 0)
            {
                return;
            }
            Console.WriteLine(invitesToAdd.Count);
            var res = await MessageBox.ShowAsync("Save new invites", $"Are you sure you want to save {invitesToAdd.Count} new {Division.Name} invites?", MessageBoxButtons.Custom | MessageBoxButtons.Cancel, null, "Save");

            // Custom is the button captioned Save; Cancel skips saving.
            if (res == MessageBoxButtons.Custom)
            {
                await DogInviteService.SaveTop25InvitesAsync(new SaveTop25DogInvites { DivisionId = Division.Id, DogIds = invitesToAdd.Select(m => m.DogId).ToList(), EventId = EventId, SplashType = SplashTypeDropdown.Value });
                // Flagging the rows after the save shows them as invited and keeps a later save
                // from sending them again.
                foreach (var item in invitesToAdd)
                {
                    item.InvitedByTop25 = true;
                    item.HasNationalInvite = true;
                    item.CreateInvite = false;
                }

                StateHasChanged();

                await MessageBox.ShowAsync("Success", $"{Division.Name} invites saved.", MessageBoxButtons.Ok);

            }
        }


    }
}
