/*
 * Renders a login-gated page that lists seasons in a Telerik grid, built directly with
 * RenderTreeBuilder. The page has a search box, an inactive toggle, an add/edit modal and per-row
 * actions. The grid fetches its own rows through its OnRead callback, ReadItems, which debounces
 * and then asks SeasonService for a page using the Filter state and the grid's request. Editing
 * the search text, toggling inactive, clearing, or closing the modal all go through OnFilter,
 * which returns to page 1 and rebinds the grid, and that triggers ReadItems again. References to
 * the grid and the modal are captured during rendering, so both are null until the first render
 * has run.
 */
using System.Linq.Expressions;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Seasons;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Seasons;

namespace Jaldezo.Client.Pages.Seasons;

/// <summary>
/// The page uses MainLayout, requires an authenticated user through [Authorize], and runs in the
/// browser through the nested render-mode attribute declared at the bottom of this class.
/// </summary>
[Layout(typeof(MainLayout))]
[Route("/Seasons")]
[Authorize]
[WebAssemblyRenderMode]
public class SeasonsPage : ComponentBase
{
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private SeasonService SeasonService { get; set; } = null!;
    /// <summary>
    /// Filled by the reference capture in BuildCardBody, so it stays null before the first render
    /// even though it is initialised with default!.
    /// </summary>
    private TelerikGrid<SeasonGridModel> _grid = default!;
    /// <summary>
    /// Set by the reference capture in BuildAuthorizedContent; AddEdit checks it for null before
    /// use.
    /// </summary>
    private SeasonEditModal? SeasonEditModal { get; set; }
    /// <summary>
    /// Holds the search text and inactive flag that the inputs display; ReadItems copies these
    /// values into a fresh model on each read.
    /// </summary>
    private SeasonGridFilterModel Filter { get; set; } = new();
    private DebounceHelper DebounceHelper { get; set; } = new();
    /// <summary>
    /// Drives the loader overlay, which is shown until the first ReadItems call gets past the
    /// debounce and receives a result.
    /// </summary>
    private bool _initialLoad = true;
    /// <summary>
    /// Two-way bound to the grid's Page parameter, so resetting it to 1 in OnFilter moves the grid
    /// back to its first page on the next render.
    /// </summary>
    private int CurrentPage { get; set; } = 1;

    protected override Task OnAfterRenderAsync(bool firstRender)
    {
        return base.OnAfterRenderAsync(firstRender);
    }

    protected override async Task OnParametersSetAsync()
    {
    }

    #region Methods
    /// <summary>
    /// Grid OnRead handler. Because it is wrapped with EventCallback.Factory.Create(this, ...),
    /// Blazor re-renders this page when it finishes, and that render is what hides the loader once
    /// _initialLoad turns false.
    /// </summary>
    private async Task ReadItems(GridReadEventArgs args)
    {
        // Wait for debounce
        if (await DebounceHelper.DebounceAsync(SearchText, debounceDelay: 300))
            return;
        
        // A new model is built for each read rather than reusing Filter, pairing the current
        // search and inactive values with the grid's paging, sorting, filtering and grouping
        // request.
        var model = new SeasonGridFilterModel
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            ShowInactive = ShowInactive
        };

        var res = await SeasonService.GetGrid(model);
        // Passes the args along with the service result, so the grid's rows come from this call.
        res.ToTelerikDataClientResult(args);
        _initialLoad = false;
    }

    /// <summary>
    /// Opens the modal for a new season when id is null (the header button) or for an existing one
    /// when a row Id is given; before the reference is captured, the call does nothing.
    /// </summary>
    private async Task AddEdit(string? id = null)
    {
        if (SeasonEditModal != null)
            await SeasonEditModal.AddEdit(id);
    }

    /// <summary>
    /// Sets the chosen season as current on the server, then rebinds so the Current column reflects
    /// the new state.
    /// </summary>
    private async Task SetCurrentSeason(string id)
    {
        await SeasonService.SetNewCurrentSeason(id);
        _grid.Rebind();
        StateHasChanged();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Bound to the search box. The getter turns null into an empty string, so ReadItems and the
    /// input never see null even though the type allows it.
    /// </summary>
    private string? SearchText
    {
        get => Filter.SearchText ?? "";
        // Each assignment resets paging and rebinds immediately; DebounceHelper in ReadItems is
        // what spaces out the resulting reads.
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

    /// <summary>
    /// Shared refresh path for filters, Clear and modal close. The null check covers calls made
    /// before the grid reference has been captured.
    /// </summary>
    private void OnFilter()
    {
        CurrentPage = 1;
        if (_grid != null)
            _grid.Rebind();
    }

    /// <summary>
    /// Swaps in a brand-new filter model, so both search text and the inactive flag return to that
    /// model's defaults. The inputs pick these up on the next render because their Value reads from
    /// Filter.
    /// </summary>
    public void ClearFilter()
    {
        Filter = new SeasonGridFilterModel();
        OnFilter();
    }
    #endregion

    #region Rendering
    /// <summary>
    /// Sequence numbers passed to the builder must stay fixed for each source position so Blazor's
    /// diff can match old and new frames. Reusing numbers inside separate fragments, as the
    /// templates below do, is allowed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<AuthorizeView>(2);
            // Only users satisfying the "Tenant Admin" policy see the page content; all others get
            // RedirectToLogin instead.
            layoutBuilder.AddAttribute(3, "Policy", "Tenant Admin");
            // The authentication state is ignored, and the method group BuildAuthorizedContent is
            // returned as the fragment.
            layoutBuilder.AddAttribute(4, "Authorized", (RenderFragment<AuthenticationState>)(authContext => BuildAuthorizedContent));
            layoutBuilder.AddAttribute(5, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => notAuthorizedBuilder =>
            {
                notAuthorizedBuilder.OpenComponent<RedirectToLogin>(6);
                notAuthorizedBuilder.CloseComponent();
            }));
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildAuthorizedContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EnvironmentPageTitle>(10);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(12, "Seasons - ");
            titleBuilder.AddContent(13, "JALDEZO");
        }));
        builder.CloseComponent();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "row");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "col-md");
        builder.OpenComponent<HxCard>(18);
        builder.AddAttribute(19, "HeaderTemplate", (RenderFragment)BuildCardHeader);
        builder.AddAttribute(20, "BodyTemplate", (RenderFragment)BuildCardBody);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<SeasonEditModal>(21);
        // Closing the modal runs OnFilter, so any added or edited season shows up after a fresh
        // read from page 1.
        builder.AddAttribute(22, "ModalClosed", EventCallback.Factory.Create(this, OnFilter));
        builder.AddComponentReferenceCapture(23, value => SeasonEditModal = (SeasonEditModal)value);
        builder.CloseComponent();
    }

    private void BuildCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "d-flex w-100 justify-content-between");
        // A static heading written as raw markup, so Blazor does not diff its inner elements.
        builder.AddMarkupContent(32, "<h5 class=\"mb-0\">Seasons</h5>");
        builder.OpenComponent<HxButton>(33);
        builder.AddAttribute(34, "Size", (ButtonSize?)ButtonSize.Small);
        builder.AddAttribute(35, "Color", (ThemeColor?)ThemeColor.Primary);
        builder.AddAttribute(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEdit()));
        builder.AddAttribute(37, "Icon", (IconBase)BootstrapIcon.PlusCircle);
        builder.AddAttribute(38, "Text", "Add Season");
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "row gy-2");

        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "col-lg-8 col-md-12");
        builder.OpenComponent<HxInputText>(44);
        // OnChange commits the text only when the input changes and loses focus or Enter is
        // pressed, not on every keystroke. The debounce in ReadItems then adds its 300 ms delay.
        builder.AddAttribute(45, "BindEvent", BindEvent.OnChange);
        builder.AddAttribute(46, "Placeholder", "Search Year");
        builder.AddAttribute(47, "Value", SearchText);
        builder.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { SearchText = value; }));
        // ValueExpression lets the Havit input find the bound property for its validation and
        // display metadata.
        builder.AddAttribute(49, "ValueExpression", (Expression<Func<string?>>)(() => SearchText));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "col-lg-4 col-md-12");
        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "d-inline-flex align-items-center");
        builder.OpenComponent<HxCheckbox>(54);
        builder.AddAttribute(55, "CssClass", "me-4 small text-muted");
        builder.AddAttribute(56, "Text", "Show Inactive");
        builder.AddAttribute(57, "Value", ShowInactive);
        builder.AddAttribute(58, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { ShowInactive = value; }));
        builder.AddAttribute(59, "ValueExpression", (Expression<Func<bool>>)(() => ShowInactive));
        builder.CloseComponent();
        builder.OpenComponent<HxButton>(60);
        builder.AddAttribute(61, "Text", "Clear");
        builder.AddAttribute(62, "Color", (ThemeColor?)ThemeColor.Secondary);
        builder.AddAttribute(63, "Outline", (bool?)true);
        // The Clear button resets both filter inputs and the page number at once through
        // ClearFilter.
        builder.AddAttribute(64, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilter));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(70, "div");
        builder.AddAttribute(71, "class", "mt-3");
        builder.OpenElement(72, "div");
        builder.AddAttribute(73, "class", "position-relative");
        builder.OpenComponent<TelerikLoaderContainer>(74);
        // The overlay sits in a position-relative wrapper so it covers only the grid area.
        builder.AddAttribute(75, "Visible", _initialLoad);
        builder.AddAttribute(76, "Text", "Please wait...");
        builder.CloseComponent();
        builder.OpenComponent<TelerikGrid<SeasonGridModel>>(77);
        builder.AddAttribute(78, "Class", "defaultgridheight");
        builder.AddAttribute(79, "Sortable", true);
        builder.AddAttribute(80, "Pageable", true);
        builder.AddAttribute(81, "Groupable", true);
        builder.AddAttribute(82, "PageSize", 25);
        // Setting OnRead puts the grid in manual data mode: it holds no Data of its own and calls
        // ReadItems whenever paging, sorting, filtering, grouping or Rebind asks for rows.
        builder.AddAttribute(83, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
        // Every row gets the same CSS class; nothing here depends on the row's data.
        builder.AddAttribute(84, "OnRowRender", (Action<GridRowRenderEventArgs>)(args => args.Class = "row-hover"));
        builder.AddAttribute(85, "SelectionMode", GridSelectionMode.None);
        builder.AddAttribute(86, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(87, "Page", CurrentPage);
        builder.AddAttribute(88, "PageChanged", EventCallback.Factory.Create<int>(this, value => { CurrentPage = value; }));
        builder.AddAttribute(89, "GridColumns", (RenderFragment)BuildGridColumns);
        builder.AddComponentReferenceCapture(90, value => _grid = (TelerikGrid<SeasonGridModel>)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(100);
        // Field names are strings matched to SeasonGridModel properties. They are sent in the grid
        // request for sorting, filtering and grouping, so renaming a property without changing
        // these strings breaks those features for that column.
        builder.AddAttribute(101, "Field", "SeasonYear");
        builder.AddAttribute(102, "Title", "Year");
        builder.AddAttribute(103, "Width", "100px");
        builder.AddAttribute(104, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Right);
        builder.AddAttribute(105, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            if (context is SeasonGridModel model)
            {
                cellBuilder.OpenElement(106, "div");
                cellBuilder.AddAttribute(107, "class", "custom-ellipsis hover-link");
                cellBuilder.AddAttribute(108, "style", "cursor: pointer;");
                // Clicking the year opens the edit modal for that row, the same action as the
                // pencil icon in the Actions column.
                cellBuilder.AddAttribute(109, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEdit(model.Id)));
                cellBuilder.AddContent(110, model.SeasonYear);
                cellBuilder.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(120);
        builder.AddAttribute(121, "Field", "CurrentSeason");
        builder.AddAttribute(122, "Title", "Current");
        builder.AddAttribute(123, "Width", "120px");
        builder.AddAttribute(124, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            // The cell shows a check icon only when the season is flagged as current; otherwise it
            // stays empty.
            if (((SeasonGridModel)context).CurrentSeason)
            {
                cellBuilder.OpenElement(125, "div");
                cellBuilder.AddAttribute(126, "class", "d-flex justify-content-center text-success");
                cellBuilder.OpenComponent<HxIcon>(127);
                cellBuilder.AddAttribute(128, "Icon", (IconBase)BootstrapIcon.CheckCircleFill);
                cellBuilder.CloseComponent();
                cellBuilder.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(130);
        builder.AddAttribute(131, "Field", "ChampionshipName");
        builder.AddAttribute(132, "Title", "Championship Event Name");
        builder.AddAttribute(133, "Width", "350px");
        builder.AddAttribute(134, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            if (context is SeasonGridModel model)
            {
                cellBuilder.OpenElement(135, "div");
                cellBuilder.AddAttribute(136, "class", "custom-ellipsis");
                cellBuilder.AddContent(137, model.ChampionshipName);
                cellBuilder.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(140);
        builder.AddAttribute(141, "Field", "JrChampionshipEventName");
        builder.AddAttribute(142, "Title", "Jr Championship Event Name");
        builder.AddAttribute(143, "Width", "350px");
        builder.AddAttribute(144, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            if (context is SeasonGridModel model)
            {
                cellBuilder.OpenElement(145, "div");
                cellBuilder.AddAttribute(146, "class", "custom-ellipsis");
                cellBuilder.AddContent(147, model.JrChampionshipEventName);
                cellBuilder.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(150);
        builder.AddAttribute(151, "Field", "StartDate");
        builder.AddAttribute(152, "Title", "Start");
        builder.AddAttribute(153, "Width", "110px");
        builder.AddAttribute(154, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Left);
        builder.AddAttribute(155, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            // ToShortDateString formats using the browser's current culture. A null date produces
            // null content, which renders an empty span.
            var startDate = ((SeasonGridModel)context).StartDate?.ToShortDateString();
            cellBuilder.OpenElement(156, "span");
            cellBuilder.AddContent(157, startDate);
            cellBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(160);
        builder.AddAttribute(161, "Field", "EndDate");
        builder.AddAttribute(162, "Title", "End");
        builder.AddAttribute(163, "Width", "110px");
        builder.AddAttribute(164, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Left);
        builder.AddAttribute(165, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            var endDate = ((SeasonGridModel)context).EndDate?.ToShortDateString();
            cellBuilder.OpenElement(166, "span");
            cellBuilder.AddContent(167, endDate);
            cellBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(170);
        // This column has no Field, so it cannot be sorted, filtered or grouped by, and only hosts
        // the row buttons.
        builder.AddAttribute(171, "Title", "Actions");
        builder.AddAttribute(172, "Width", "75px");
        // Locked pins the column in place during horizontal scrolling, so the actions stay visible
        // beside the wide name columns.
        builder.AddAttribute(173, "Locked", true);
        builder.AddAttribute(174, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            if (context is SeasonGridModel model)
            {
                cellBuilder.OpenElement(175, "div");
                cellBuilder.AddAttribute(176, "class", "hover-target");

                cellBuilder.OpenComponent<HxTooltip>(177);
                cellBuilder.AddAttribute(178, "Text", "Edit");
                cellBuilder.AddAttribute(179, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<HxIcon>(180);
                    tooltipBuilder.AddAttribute(181, "Icon", (IconBase)BootstrapIcon.PencilFill);
                    tooltipBuilder.AddAttribute(182, "style", "cursor: pointer; margin-left: 10px;");
                    tooltipBuilder.AddAttribute(183, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEdit(model.Id)));
                    tooltipBuilder.CloseComponent();
                }));
                cellBuilder.CloseComponent();

                cellBuilder.OpenComponent<HxTooltip>(184);
                cellBuilder.AddAttribute(185, "Text", "Set To Current Season");
                cellBuilder.AddAttribute(186, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<HxIcon>(187);
                    tooltipBuilder.AddAttribute(188, "Icon", (IconBase)BootstrapIcon.Calendar);
                    tooltipBuilder.AddAttribute(189, "style", "cursor: pointer; margin-left: 10px;");
                    // SetCurrentSeason rebinds the grid after the server call, so the check mark
                    // moves to the chosen row.
                    tooltipBuilder.AddAttribute(190, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => SetCurrentSeason(model.Id)));
                    tooltipBuilder.CloseComponent();
                }));
                cellBuilder.CloseComponent();

                cellBuilder.CloseElement();
            }
        }));
        builder.CloseComponent();
    }
    #endregion

    /// <summary>
    /// Gives this page a fixed interactive WebAssembly render mode with prerendering turned off.
    /// The page therefore renders only in the browser after the WebAssembly runtime loads, and
    /// never on the server first. A new mode instance is created each time Mode is read.
    /// </summary>
    private sealed class WebAssemblyRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
