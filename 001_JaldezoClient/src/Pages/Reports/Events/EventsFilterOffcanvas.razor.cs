/*
 * Offcanvas panel for choosing event report filters. On initialization it loads the secretary,
 * facility and season dropdown lists from three services. A parent opens it through OpenAsync with
 * its current filter model. The close and filter handlers hide the panel before notifying the
 * parent, and the filter handler also hands back the edited model.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Client.Pages.Reports.Events;

[Authorize]
public partial class EventsFilterOffcanvas
{
    private HxOffcanvas?                                  _eventsFilterOffcanvas;
    /// <summary>
    /// Replaced on each OpenAsync call by the caller's model; HandleFilteredClick passes it back.
    /// </summary>
    private EventReportGridFilterModel                    EventReportGridFilterModel { get; set; } = new EventReportGridFilterModel();
    private List<DropdownItem>                            Secretaries                { get; set; } = new List<DropdownItem>();
    private List<DropdownItem>                            Facilities                 { get; set; } = new List<DropdownItem>();
    private List<DropdownItem>                            Seasons                    { get; set; } = new List<DropdownItem>();
    [Inject] protected IHxMessageBoxService?              MessageBox                 { get; set; }
    [Inject] public            UserService                UserService                { get; set; } = null!;
    [Inject] public            FacilityService            FacilityService            { get; set; } = null!;
    [Inject] public            SeasonService              SeasonService              { get; set; } = null!;
    [Parameter] public         EventCallback              OffCanvasClosed            { get; set; }
    [Parameter] public         EventCallback<EventReportGridFilterModel?> OffCanvasFiltered { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // A null result from any service falls back to an empty list, so that dropdown renders
        // with no options.
        Secretaries = await UserService.GetSecretariesDropdown(null)         ?? new List<DropdownItem>();
        Facilities  = await FacilityService.GetDropdown()                    ?? new List<DropdownItem>();
        Seasons     = await SeasonService.GetDropdownAsync() ?? new List<DropdownItem>();
    }

    public async Task OpenAsync(EventReportGridFilterModel eventReportGridFilterModel)
    {
        EventReportGridFilterModel = eventReportGridFilterModel;
        // Needs the component to have rendered so the offcanvas reference is bound; calling it
        // earlier dereferences null.
        await _eventsFilterOffcanvas!.ShowAsync();
    }

    private async Task HandleCloseClick()
    {
        // With no bound reference, neither the hide nor the parent callback runs.
        if (_eventsFilterOffcanvas == null) return;
        await _eventsFilterOffcanvas.HideAsync();
        await OffCanvasClosed.InvokeAsync();
    }

    private async Task HandleFilteredClick()
    {
        if (_eventsFilterOffcanvas == null) return;
        await _eventsFilterOffcanvas.HideAsync();
        // The panel is hidden before the parent receives the model.
        await OffCanvasFiltered.InvokeAsync(EventReportGridFilterModel);
    }
}
