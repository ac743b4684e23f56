/*
 * Page for saving division top 10 national invites. On load it fetches the current year's
 * championship event and the division list. The user's class and splash-type choices live in two
 * string properties. SaveInvitesAsync turns that pair into a filter, checks for invites already
 * saved, asks for confirmation and then saves.
 */
using Agilx.Extensions;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Services.Api.DogInvites;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.SplashJumps;
using Jaldezo.Client.Services.Api.Divisions;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.NationalInvites;
using Jaldezo.Shared.Extensions;
using Jaldezo.Client.Layouts;
using Jaldezo.Shared.Models.Divisions;
using System.Collections.Generic;

namespace Jaldezo.Client.Pages.NationalInviteDivisionTop10;

public partial class NationalInviteTop10 : ComponentBase
{
    [Inject]
    public DogInviteService DogInviteService { get; set; }

    [Inject]
    public EventService EventService { get; set; }

    [Inject]
    public SplashJumpService SplashJumpService { get; set; }

    [Inject]
    public DivisionService DivisionService { get; set; }

    [Inject]
    public IJSRuntime JS { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    [Inject]
    protected IHxMessageBoxService MessageBox { get; set; }

    /// <summary>
    /// Starts as an empty model so it is never null before the awaited championship load replaces
    /// it.
    /// </summary>
    public EventGridModel EventModel { get; set; } = new();

    public List<DivisionGridModel> Divisions { get; set; } = new();

    public List<string> Classes = new() { "Open", "Lap", "Veteran" };

    public string SelectedClass { get; set; } = "Open";

    /// <summary>
    /// Holds an enum member name; SaveInvitesAsync parses it back with Enum.Parse, so any tab value
    /// must match a SplashType name exactly or parsing throws.
    /// </summary>
    public string SelectedSplashType { get; set; } = SplashType.Distance.ToString();

    protected override async Task OnInitializedAsync()
    {
        EventModel = await EventService.GetChampionshipForCurrentYear();
        Divisions = await DivisionService.GetList();
    }

    public async Task TabChanged(string tab)
    {
        SelectedSplashType = tab;
        // Forces a re-render because the selection drives what the page shows.
        StateHasChanged();
    }

    public async Task ClassChanged(string selectedClass)
    {
        SelectedClass = selectedClass;
        // Reuses the tab handler with the unchanged splash type just to trigger the same re-render
        // for the new class.
        await TabChanged(SelectedSplashType);
    }

    private async Task PrintPageAsync()
    {
        // Relies on a JavaScript function named printPage being available to the page.
        await JS.InvokeVoidAsync("printPage");
    }

    public async Task SaveInvitesAsync()
    {
        var model = new NationalInviteSplashesFilter() { SplashType = Enum.Parse<SplashType>(SelectedSplashType), Class = SelectedClass };
        var hasInvites = (await DogInviteService.HasExistingTop10InvitesAsync(model)).Data;
        // The "already saved" warning is prefixed only when the check reports existing invites,
        // e.g. "Top 10 invites for Open <splash display name> have already been saved."
        var message = $"{(hasInvites ? $"Top 10 invites for {SelectedClass} {Enum.Parse<SplashType>(SelectedSplashType).GetDisplayAttribute()} have already been saved. " : "")}Are you sure you want to save division top 10 national invites";

        var result = await MessageBox.ShowAsync("Save top 10 Invites", message, buttons: MessageBoxButtons.CustomCancel, customButtonText: "Save");

        // Only the custom Save button proceeds; Cancel or closing the dialog leaves everything
        // unchanged.
        if (result == MessageBoxButtons.Custom)
        {
            await DogInviteService.SaveTop10InvitesAsync(model);
            await MessageBox.ShowAsync("Top 10 Invites Saved", "Top 10 invites have been saved successfully.", buttons: MessageBoxButtons.Ok);
        }
    }
}
