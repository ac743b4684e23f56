/*
 * Authorized users reach this page at /CombineJaldezoIds inside MainLayout, where they send a
 * dog-merge request built from Model. CombineJaldezoIdsAsync passes Model to DogService, replaces
 * it with a new empty instance, and then shows a success message box.
 */
using System.Net.Http.Json;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Shared.Models.Dogs;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.FontIcons;
using Telerik.SvgIcons;

namespace Jaldezo.Client.Pages.CombineJaldezoIds;

[Layout(typeof(MainLayout))]
[Route("/CombineJaldezoIds")]
[Authorize]
public partial class CombineJaldezoIdsPage : ComponentBase
{
    [Inject]
    private DogService DogService { get; set; } = null!;

    public MergeDogsModel Model { get; set; } = new();

    [Inject]
    protected IHxMessageBoxService MessageBox { get; set; } = null!;


    protected override async Task OnParametersSetAsync()
    {
    }

    public async Task CombineJaldezoIdsAsync()
    {
        // If this call throws, the later steps are skipped, so Model keeps its values and no
        // success box appears.
        await DogService.MergeDogsAsync(Model);

        // Model is swapped for a new instance, not cleared in place.
        Model = new MergeDogsModel();

        await MessageBox.ShowAsync(new MessageBoxRequest
        {
            Text = "Dogs merged successfully.",
            Title = "Success",
            Buttons = MessageBoxButtons.OK
        });
    }
}
