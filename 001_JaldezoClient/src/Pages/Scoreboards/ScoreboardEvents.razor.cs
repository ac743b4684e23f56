/*
 * Shows a members-only page listing events of one type in a Telerik grid that is paged on the
 * server and filtered by search text and season. The numeric route segment chooses the event type.
 * The render tree is built by hand: an AuthorizeView wraps a card holding a search box, a season
 * dropdown and the grid. Editing the search text or the season writes into the shared Filter model
 * and calls OnFilter, which resets the page to 1 and rebinds the grid. The grid then calls
 * ReadItems, which debounces and loads one page through EventService. Clicking an event's name or
 * icon navigates to its results.
 */
using System.Linq.Expressions;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Scoreboard;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace Jaldezo.Client.Pages.Scoreboards;

[Layout(typeof(MainLayout))]
[Route("/scoreboard/{StringType}")]
[ScoreboardEvents.NoPrerenderRenderMode]
public class ScoreboardEvents : ComponentBase
{
    /// <summary>
    /// Set by the reference capture in BuildCardBody after the first render, so it is null until
    /// the grid exists.
    /// </summary>
    private TelerikGrid<ScoreboardEventModel>? _grid;

    [Parameter]
    public string? StringType { get; set; }
    
    /// <summary>
    /// Whatever value is supplied here, OnParametersSetAsync overwrites it from StringType.
    /// </summary>
    [Parameter]
    public EventType EventType { get; set; }
    /// <summary>
    /// Reads return "" when the filter holds null. Writes always go through OnFilter, so picking a
    /// season resets paging and reloads the grid.
    /// </summary>
    private string? SeasonId
    {
        get => Filter.SeasonId ?? "";
        set
        {
            Filter.SeasonId = value;
            OnFilter();
        }
    }
    /// <summary>
    /// Has the same pattern as SeasonId: the dropdown and the search box both write the shared
    /// Filter, and each change restarts the grid at page 1.
    /// </summary>
    private string? SearchText
    {
        get => Filter.SearchText ?? "";
        set
        {
            Filter.SearchText = value;
            OnFilter();
        }
    }

    [Inject] public SeasonService SeasonService { get; set; } = default!;
    [Inject] public EventService EventService { get; set; } = default!;
    [Inject] public NavigationManager NavigationManager { get; set; } = default!;

    public List<DropdownItem> Seasons { get; set; } = new List<DropdownItem>();
    
    private DebounceHelper DebounceHelper { get; set; } = new();
    private ScoreboardEventFilterModel Filter { get; set; } = new();
    
    /// <summary>
    /// Drives the loader overlay, which stays visible until the first ReadItems call gets past its
    /// early returns and completes.
    /// </summary>
    private bool _initialLoad { get; set; } = true;
    private int CurrentPage { get; set; } = 1;
    
    /// <summary>
    /// Any value not matched explicitly falls into the default arm, which also shows "National".
    /// </summary>
    public string EventTypeName => EventType switch
    {
        EventType.Qualifier => "Qualifier",
        EventType.Regional => "Regional",
        EventType.National => "National",
        _ => "National"
    };

    /// <summary>
    /// Sorts seasons numerically by name, newest first, and selects the first one as the default.
    /// For example, "2023" and "2024" give "2024" first, and its Value becomes SeasonId. Every
    /// season name must parse as an int, or int.Parse throws. At this point _grid is still null, so
    /// the OnFilter call inside the setter only resets CurrentPage.
    /// </summary>
    protected override async Task OnInitializedAsync(){
        var seasons = await SeasonService.GetDropdownAsync();
        Seasons = seasons.OrderByDescending(m => int.Parse(m.Name)).ToList();
        SeasonId = Seasons.FirstOrDefault()?.Value;
    }

    /// <summary>
    /// Runs whenever the route parameter changes. StringType must hold an integer, or int.Parse
    /// throws. The int is cast to EventType without a range check, and an unmatched value still
    /// shows as "National" in the header.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Parse the Type string into the enum 
        EventType = (EventType)int.Parse(StringType!);
        // The menu's other types reuse this page, so their events are read again from page 1.
        OnFilter();
    }

    /// <summary>
    /// The grid's OnRead handler is reached on first render, paging, sorting and every Rebind. It
    /// passes the grid's own DataSourceRequest with the current filter values, so paging and
    /// sorting are done by the service.
    /// </summary>
    private async Task ReadItems(GridReadEventArgs args)
    {
        // Waits on the debounce helper keyed by the search text. When the helper reports the call
        // is superseded, nothing is loaded, so rapid edits send only the last request.
        var cancel = await DebounceHelper.DebounceAsync(SearchText);
        if (cancel)
            return;

        if (SeasonId == null)
            return;
        
        // A new model is built for each request rather than sending Filter, so the grid request
        // and EventType are attached to that request only.
        var model = new ScoreboardEventFilterModel
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            SeasonId = SeasonId,
            EventType = EventType,
        };
        var response = await EventService.GetScoreboardGridAsync(model);
        // Passes the service response back to the grid through args, which is how the grid
        // receives its page of data and total count.
        response.ToTelerikDataClientResult(args);
        
        //turn the initial load to false after first request
        _initialLoad = false;
    }
    
    /// <summary>
    /// Resetting CurrentPage matters because the grid's Page parameter is bound to it. Without the
    /// reset, a new filter could request a page past the end of the smaller result set.
    /// </summary>
    private void OnFilter()
    {
        CurrentPage = 1;
        _grid?.Rebind();
    }

    /// <summary>
    /// Qualifier listings navigate to a route that carries only the id. Every other listing adds
    /// the event type name to the path, taken from the row's own type.
    /// </summary>
    private async Task ViewEvent(string id, EventType type)
    {
        if (EventType == EventType.Qualifier)
            NavigationManager.NavigateTo($"scoreboard/qualifier/event/{id}", false);
        else
            NavigationManager.NavigateTo($"scoreboard/event/{id}/{type.ToString()}",false);
    }

    /// <summary>
    /// Only users meeting the "Member" policy see the card. Anyone else gets RedirectToLogin.
    /// Sequence numbers are hard-coded per call site so Blazor's diff can match frames between
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthorizeView>(0);
        builder.AddComponentParameter(1, "Policy", "Member");
        builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(authState => content =>
        {
            content.OpenComponent<TelerikLayout>(0);
            content.AddAttribute(1, "ChildContent", (RenderFragment)BuildCard);
            content.CloseComponent();
        }));
        builder.AddAttribute(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(authState => content =>
        {
            content.OpenComponent<RedirectToLogin>(0);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildCard(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-md");
        builder.OpenComponent<HxCard>(4);
        builder.AddAttribute(5, "HeaderTemplate", (RenderFragment)BuildCardHeader);
        builder.AddAttribute(6, "BodyTemplate", (RenderFragment)BuildCardBody);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex w-100 justify-content-between");
        builder.OpenElement(2, "h5");
        builder.AddAttribute(3, "class", "mb-0");
        builder.AddContent(4, EventTypeName);
        builder.AddContent(5, " Event Scoreboards");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the filter row and the grid. The season dropdown is emitted only once seasons have
    /// loaded, and its sequence numbers stay fixed either way so the diff stays stable.
    /// </summary>
    private void BuildCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row gy-2");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-lg-8 col-md-12");
        builder.OpenComponent<HxInputText>(4);
        // OnChange binding updates SearchText when the input commits rather than on each
        // keystroke, which makes fewer reloads than per-key input.
        builder.AddComponentParameter(5, "BindEvent", BindEvent.OnChange);
        builder.AddComponentParameter(6, "Placeholder", "Search by  Event or Facility Name");
        builder.AddComponentParameter(7, "Value", SearchText);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText = value));
        builder.AddComponentParameter(9, "ValueExpression", (Expression<Func<string?>>)(() => SearchText));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-lg-2 col-md-6");
        if (Seasons.Any())
        {
            builder.OpenComponent<HxSelect<string, DropdownItem>>(12);
            builder.AddComponentParameter(13, "NullText", "Season");
            builder.AddComponentParameter(14, "Data", (IEnumerable<DropdownItem>)Seasons);
            builder.AddComponentParameter(15, "AutoSort", false);
            // Turning off Nullable prevents clearing the season, so a season is always selected
            // once the list is loaded.
            builder.AddComponentParameter(16, "Nullable", (bool?)false);
            builder.AddComponentParameter(17, "TextSelector", (Func<DropdownItem, string>)(s => s.Name));
            builder.AddComponentParameter(18, "ValueSelector", (Func<DropdownItem, string>)(s => s.Value));
            builder.AddComponentParameter(19, "Value", SeasonId);
            builder.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SeasonId = value));
            builder.AddComponentParameter(21, "ValueExpression", (Expression<Func<string?>>)(() => SeasonId));
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "mt-3");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "position-relative");

        builder.OpenComponent<TelerikLoaderContainer>(26);
        builder.AddComponentParameter(27, "Visible", _initialLoad);
        builder.AddComponentParameter(28, "Text", "Please wait...");
        builder.CloseComponent();

        // OnRead puts data loading under this component's control. The Page and PageChanged pair
        // keeps CurrentPage in sync, so OnFilter can force page 1.
        builder.OpenComponent<TelerikGrid<ScoreboardEventModel>>(29);
        builder.AddComponentParameter(30, "Class", "defaultgridheight");
        builder.AddComponentParameter(31, "Sortable", true);
        builder.AddComponentParameter(32, "Pageable", true);
        builder.AddComponentParameter(33, "PageSize", 25);
        builder.AddComponentParameter(34, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
        builder.AddComponentParameter(35, "OnRowRender", (Action<GridRowRenderEventArgs>)(row => row.Class = "row-hover"));
        builder.AddComponentParameter(36, "SelectionMode", GridSelectionMode.None);
        builder.AddComponentParameter(37, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(38, "Page", CurrentPage);
        builder.AddComponentParameter(39, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
        builder.AddAttribute(40, "GridColumns", (RenderFragment)BuildGridColumns);
        // Captures the grid instance so OnFilter can call Rebind. Until this runs, OnFilter only
        // resets the page.
        builder.AddComponentReferenceCapture(41, component => _grid = (TelerikGrid<ScoreboardEventModel>)component);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", "Name");
        builder.AddComponentParameter(2, "Title", "Name");
        builder.AddComponentParameter(3, "Width", "300px");
        // Column templates receive the row as object. The type test skips rendering if the row is
        // not a ScoreboardEventModel.
        builder.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is not ScoreboardEventModel model)
                return;

            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "custom-ellipsis hover-link");
            cell.AddAttribute(2, "style", "cursor: pointer;");
            // Clicking the name opens the same results page as the icon in the Actions column.
            cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ViewEvent(model.Id, model.EventType)));
            cell.AddContent(4, model.Name);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddComponentParameter(6, "Field", "StartDate");
        builder.AddComponentParameter(7, "Title", "Start Date");
        builder.AddComponentParameter(8, "Width", "200px");
        builder.AddAttribute(9, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is not ScoreboardEventModel model)
                return;

            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "custom-ellipsis");
            cell.AddContent(2, model.StartDate);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(10);
        builder.AddComponentParameter(11, "Field", "Splashes");
        builder.AddComponentParameter(12, "Title", "Splashes");
        builder.AddComponentParameter(13, "Width", "100px");
        builder.AddAttribute(14, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is not ScoreboardEventModel model)
                return;

            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "custom-ellipsis");
            cell.AddContent(2, model.Splashes);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(15);
        builder.AddComponentParameter(16, "Title", "Actions");
        builder.AddComponentParameter(17, "Width", "75px");
        // Keeps the Actions column visible when the grid scrolls horizontally.
        builder.AddComponentParameter(18, "Locked", true);
        builder.AddAttribute(19, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is not ScoreboardEventModel model)
                return;

            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "hover-target");
            cell.OpenComponent<HxTooltip>(2);
            cell.AddComponentParameter(3, "Text", "View Results");
            cell.AddAttribute(4, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<HxIcon>(0);
                tooltip.AddComponentParameter(1, "Icon", (IconBase)BootstrapIcon.CardList);
                tooltip.AddComponentParameter(2, "style", "cursor: pointer; margin-left: 10px;");
                // Uses the same navigation as the name cell. The lambda discards the mouse
                // arguments and captures the row's model.
                tooltip.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => ViewEvent(model.Id, model.EventType)));
                tooltip.CloseComponent();
            }));
            cell.CloseComponent();
            cell.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Used as the page's render-mode attribute. Each read of Mode returns a WebAssembly mode with
    /// prerendering turned off.
    /// </summary>
    private sealed class NoPrerenderRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
