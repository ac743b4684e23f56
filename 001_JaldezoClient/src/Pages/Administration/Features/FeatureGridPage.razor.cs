/*
 * A routed Blazor page that lists features in a paged, sortable, groupable Telerik grid, with its
 * whole markup built by hand in BuildRenderTree. The grid pulls rows through ReadItems, which
 * debounces the search text, copies the grid's request into the shared Filter model and asks
 * FeatureService for the data. Typing a search, pressing Clear or closing the edit modal all go
 * through OnFilter, which sets the page back to 1 and rebinds the grid so that ReadItems runs
 * again. Clicking a name cell or the pencil icon opens FeatureEditModal for that row's id.
 */
using System.Linq.Expressions;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Features;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Features;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Administration.Features;

/// <summary>
/// This attribute only requires a signed-in user; the narrower "System Admin" policy is checked in
/// BuildRenderTree, where anyone failing it gets RedirectToLogin instead of the grid.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/administration/features")]
[RenderModeInteractiveWebAssembly(false)]
public class FeatureGridPage : ComponentBase
{
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private FeatureService FeatureService { get; set; } = null!;

    /// <summary>
    /// This holds the state shared between the search box and ReadItems; ClearFilter swaps in a new
    /// instance, so no code should keep a reference to an old one.
    /// </summary>
    private FeatureGridFilterModel Filter { get; set; } = new();
    /// <summary>
    /// This is set by the reference capture on the grid during the first render, and OnFilter calls
    /// Rebind on it, so OnFilter can only run once the body has rendered.
    /// </summary>
    private TelerikGrid<FeatureGridModel> _grid = null!;
    private FeatureEditModal FeatureEditModal { get; set; } = null!;
    private DebounceHelper DebounceHelper { get; set; } = new();
    /// <summary>
    /// This drives the loader shown over the grid and stays true until the first read gets past the
    /// debounce and completes.
    /// </summary>
    private bool _initialLoad = true;
    /// <summary>
    /// The setter writes straight into Filter and then calls OnFilter, so each committed edit in
    /// the search box resets paging and reloads the grid. The getter turns null into "", so the
    /// input and the debounce always get a string.
    /// </summary>
    private string SearchText
    {
        get => Filter.SearchText ?? "";
        set
        {
            Filter.SearchText = value;
            OnFilter();
        }
    }
    /// <summary>
    /// This is bound two-way to the grid's Page and PageChanged parameters; OnFilter sets it to 1
    /// so a narrower search does not ask for a page that no longer exists.
    /// </summary>
    private int CurrentPage { get; set; } = 1;

    private async Task ReadItems(GridReadEventArgs args)
    {

        // When the helper returns true, the read stops here without touching args, so only the
        // reads the helper lets through reach the service.
        if (await DebounceHelper.DebounceAsync(SearchText)) return;
        // Because the getter maps null to "", this turns a null search into "". For example, right
        // after ClearFilter the service gets "" and not null.
        Filter.SearchText = SearchText;
        // This passes the grid's current paging, sorting, grouping and filter-menu state to the
        // service together with the search text.
        Filter.DataSourceRequest = args.Request;
        var gridModel = await FeatureService.GetGrid(Filter);
        gridModel.ToTelerikDataClientResult(args);
        // This is cleared only after a read completes, so a read cut short by the debounce leaves
        // the loader showing.
        _initialLoad = false;
    }

    private async Task AddEditAsync(string? id = null)
    {
        // The modal reference is only captured once the card body has rendered; before that, a
        // click does nothing.
        if (FeatureEditModal is null)
        {
            return;
        }
        await FeatureEditModal.AddEditAsync(id);
    }

    private void OnFilter()
    {
        // The page is reset before Rebind so the reload starts from the first page of the new
        // result set.
        CurrentPage = 1;
        _grid.Rebind();
    }

    public void ClearFilter()
    {
        // Replacing the model drops the search text and the last grid request alike; the next
        // ReadItems call fills the request in again from the grid.
        Filter = new();
        OnFilter();
    }

    /// <summary>
    /// Sequence numbers are fixed per call site so the renderer can match frames between renders.
    /// Each nested RenderFragment gets its own builder, which is why its numbering starts again at
    /// 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<AuthorizeView>(2);
            layout.AddComponentParameter(3, "Policy", "System Admin");
            // The authentication state passed to the fragment is ignored; both branches just
            // render the page's own methods.
            layout.AddAttribute(4, "Authorized", (RenderFragment<AuthenticationState>)(_ => RenderAuthorized));
            layout.AddAttribute(5, "NotAuthorized", (RenderFragment<AuthenticationState>)(_ => RenderNotAuthorized));
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderNotAuthorized(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RedirectToLogin>(0);
        builder.CloseComponent();
    }

    private void RenderAuthorized(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EnvironmentPageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "Manage Features - ");
            title.AddContent(3, "JALDEZO");
        }));
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "row");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "col-md");
        builder.OpenComponent<HxCard>(8);
        builder.AddAttribute(9, "HeaderTemplate", (RenderFragment)(header =>
            header.AddMarkupContent(10, "<div class=\"d-flex w-100 justify-content-between\"><h5 class=\"mb-0\">Feature Management</h5></div>")));
        builder.AddAttribute(11, "BodyTemplate", (RenderFragment)RenderCardBody);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row gy-2");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-md-8");
        builder.OpenComponent<HxInputText>(4);
        // Binding on change means the value commits on blur or Enter rather than on each
        // keystroke, so each commit triggers one OnFilter.
        builder.AddComponentParameter(5, "BindEvent", BindEvent.OnChange);
        builder.AddComponentParameter(6, "Placeholder", "Search Name, Admin Name");
        builder.AddComponentParameter(7, "Value", SearchText);
        // Assigning through the SearchText property, not Filter directly, is what makes an edit
        // rebind the grid.
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText = value));
        builder.AddComponentParameter(9, "ValueExpression", (Expression<Func<string>>)(() => SearchText));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-md-4");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "d-inline-flex align-items-center");
        builder.OpenComponent<HxButton>(14);
        builder.AddComponentParameter(15, "Text", "Clear");
        builder.AddComponentParameter(16, "Color", (ThemeColor?)ThemeColor.Secondary);
        builder.AddComponentParameter(17, "Outline", (bool?)true);
        builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilter));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "mt-3");
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "position-relative");

        builder.OpenComponent<TelerikLoaderContainer>(23);
        // This loader covers only the first load; after that, the grid's own loader container
        // (EnableLoaderContainer) shows during later reads.
        builder.AddComponentParameter(24, "Visible", _initialLoad);
        builder.AddComponentParameter(25, "Text", "Please wait...");
        builder.CloseComponent();

        builder.OpenComponent<TelerikGrid<FeatureGridModel>>(26);
        builder.AddComponentParameter(27, "Class", "defaultgridheight");
        builder.AddComponentParameter(28, "Sortable", true);
        builder.AddComponentParameter(29, "Pageable", true);
        builder.AddComponentParameter(30, "Groupable", true);
        builder.AddComponentParameter(31, "PageSize", 25);
        // With OnRead the grid holds no data of its own and calls ReadItems for every page, sort,
        // group or filter change, as well as on Rebind.
        builder.AddComponentParameter(32, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
        builder.AddComponentParameter(33, "OnRowRender", (Action<GridRowRenderEventArgs>)(row => row.Class = "row-hover"));
        builder.AddComponentParameter(34, "SelectionMode", Telerik.Blazor.GridSelectionMode.None);
        builder.AddComponentParameter(35, "EnableLoaderContainer", true);
        builder.AddComponentParameter(36, "FilterMode", Telerik.Blazor.GridFilterMode.FilterMenu);
        builder.AddComponentParameter(37, "Page", CurrentPage);
        builder.AddComponentParameter(38, "PageChanged", EventCallback.Factory.Create<int>(this, page => CurrentPage = page));
        builder.AddAttribute(39, "GridColumns", (RenderFragment)RenderGridColumns);
        builder.AddComponentReferenceCapture(40, grid => _grid = (TelerikGrid<FeatureGridModel>)grid);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<FeatureEditModal>(41);
        // Closing the modal reruns the filter, so saved edits show up, and the grid also returns
        // to page 1.
        builder.AddComponentParameter(42, "OffCanvasClosed", EventCallback.Factory.Create(this, OnFilter));
        builder.AddComponentReferenceCapture(43, modal => FeatureEditModal = (FeatureEditModal)modal);
        builder.CloseComponent();
    }

    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", "Name");
        builder.AddComponentParameter(2, "Title", "Name");
        builder.AddComponentParameter(3, "Width", "200px");
        builder.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is FeatureGridModel model)
            {
                cell.OpenElement(5, "div");
                cell.AddAttribute(6, "class", "custom-ellipsis hover-link");
                cell.AddAttribute(7, "style", "cursor: pointer;");
                // Clicking the name opens the edit modal for that row's id, the same as the pencil
                // icon in the Actions column.
                cell.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEditAsync(model.Id)));
                cell.AddContent(9, model.Name);
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(10);
        builder.AddComponentParameter(11, "Field", "IsEnabled");
        builder.AddComponentParameter(12, "Title", "Enabled");
        builder.AddComponentParameter(13, "TextAlign", (Telerik.Blazor.ColumnTextAlign?)Telerik.Blazor.ColumnTextAlign.Center);
        builder.AddComponentParameter(14, "Width", "140px");
        builder.AddAttribute(15, "Template", (RenderFragment<object>)(context => cell =>
        {
            // A true value gets a green "Enabled" pill and anything else a red "Disabled" pill;
            // the return keeps the second badge from being added as well.
            if (((FeatureGridModel)context).IsEnabled)
            {
                cell.OpenComponent<HxBadge>(16);
                cell.AddComponentParameter(17, "Type", (BadgeType?)BadgeType.RoundedPill);
                cell.AddComponentParameter(18, "CssClass", "w-100");
                cell.AddComponentParameter(19, "Color", (ThemeColor?)ThemeColor.Success);
                cell.AddAttribute(20, "ChildContent", (RenderFragment)(badge => badge.AddContent(21, "Enabled")));
                cell.CloseComponent();
                return;
            }
            cell.OpenComponent<HxBadge>(22);
            cell.AddComponentParameter(23, "Type", (BadgeType?)BadgeType.RoundedPill);
            cell.AddComponentParameter(24, "CssClass", "w-100");
            cell.AddComponentParameter(25, "Color", (ThemeColor?)ThemeColor.Danger);
            cell.AddAttribute(26, "ChildContent", (RenderFragment)(badge => badge.AddContent(27, "Disabled")));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(28);
        builder.AddComponentParameter(29, "Title", "Actions");
        builder.AddComponentParameter(30, "Width", "100px");
        // Locking keeps the Actions column in view while the grid scrolls sideways.
        builder.AddComponentParameter(31, "Locked", true);
        builder.AddAttribute(32, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is FeatureGridModel model)
            {
                cell.OpenElement(33, "div");
                cell.AddAttribute(34, "class", "hover-target");
                cell.OpenComponent<HxTooltip>(35);
                cell.AddComponentParameter(36, "Text", "Edit Feature");
                cell.AddAttribute(37, "ChildContent", (RenderFragment)(tooltip =>
                {
                    tooltip.OpenComponent<HxIcon>(38);
                    tooltip.AddComponentParameter(39, "Icon", (IconBase)BootstrapIcon.PencilFill);
                    tooltip.AddComponentParameter(40, "style", "cursor: pointer; margin-left: 10px;");
                    // The click handler on the icon passes the row id to AddEditAsync, which does
                    // nothing if the modal has not been captured yet.
                    tooltip.AddComponentParameter(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEditAsync(model.Id)));
                    tooltip.CloseComponent();
                }));
                cell.CloseComponent();
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();
    }
}
