/*
 * A routed administration page that lists tenants in a Telerik grid whose data is fetched page by
 * page through the grid's OnRead callback, with a search box, a "Show Inactive" checkbox, an
 * add/edit modal and links to each tenant's users. The render tree is built by hand, and the
 * authorized content is shown only when AuthorizeView passes the "System Admin" policy; otherwise
 * RedirectToLogin is rendered. Filter state lives in one Filter model: changing SearchText or
 * ShowInactive, clearing the filter, or closing the modal resets the page to 1 and rebinds the
 * captured grid. Rebinding makes the grid call ReadItems, which debounces, sends the filter plus
 * the grid's request to TenantService.GetGrid and hands the result back to the grid.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Tenants;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Tenants;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Grid.Models;
using Telerik.Blazor.Components.Tabs.Shared;

namespace Jaldezo.Client.Pages.Administration.Tenants;

/// <summary>
/// The route and authorization attributes apply to the whole page, and the "System Admin" policy is
/// checked again inside the render tree.
/// </summary>
[Authorize]
[Route("/administration/tenants")]
[Layout(typeof(MainLayout))]
[TenantGridPage.WebAssemblyWithoutPrerender]
public class TenantGridPage : ComponentBase
{
  /// <summary>
  /// Set by the component reference capture in RenderCardBody, so it is only usable after the first
  /// render; OnFilter calls Rebind on it directly.
  /// </summary>
  TelerikGrid<TenantGridModel> _grid;

  /// <summary>
  /// Backing store for SearchText and ShowInactive; ClearFilter swaps it for a fresh instance
  /// rather than resetting fields.
  /// </summary>
  TenantGridFilterModel Filter { get; set; } = new TenantGridFilterModel();
  /// <summary>
  /// One instance per page, shared by every ReadItems call, so successive grid reads pass through
  /// the same debounce.
  /// </summary>
  DebounceHelper DebounceHelper { get; set; } = new DebounceHelper();
  /// <summary>
  /// Drives the full-page loader; it turns false only when a read runs to the end, so a cancelled
  /// or failed read leaves the loader showing.
  /// </summary>
  bool _initialLoad = true;

  [Inject]
  NavigationManager NavigationManager { get; set; } = default!;

  [Inject]
  TenantService TenantService { get; set; } = default!;

  /// <summary>
  /// Captured by reference when the modal renders; AddEditAsync does nothing while it is still
  /// null.
  /// </summary>
  TenantEditModal? TenantEditModal { get; set; }

  /// <summary>
  /// Grid OnRead handler: debounces on the current search text, and if DebounceHelper reports the
  /// call as cancelled it returns without supplying data for that read. Otherwise it fills the
  /// filter and fetches one grid page from the service.
  /// </summary>
  async Task ReadItems(GridReadEventArgs args)
  {
    bool cancelled = await DebounceHelper.DebounceAsync(SearchText, 0, 300);
    if (cancelled)
      return;

    // Filter is the same object the page properties read from, so the assignments below write to
    // the model's own properties, not to the page's SearchText or ShowInactive setters, and do not
    // trigger another OnFilter and Rebind.
    var filter = Filter ?? new TenantGridFilterModel();
    filter.SearchText = SearchText;
    filter.ShowInactive = ShowInactive;
    // Carries the grid's paging, sorting, grouping and column filter state, so the service
    // receives the full request along with the search fields.
    filter.DataSourceRequest = args.Request;

    var result = await TenantService.GetGrid(filter);

    // Writes the service result back into the grid's read arguments; if GetGrid throws, this and
    // the loader flag below are never reached.
    result.ToTelerikDataClientResult(args);
    _initialLoad = false;
  }

  /// <summary>
  /// Forwards the optional id to the modal unchanged; the header button passes no id, while the
  /// Name cell and the pencil icon pass the row's Id.
  /// </summary>
  async Task AddEditAsync(string? tenantId = null)
  {
    if (TenantEditModal == null)
      return;

    await TenantEditModal.AddEditAsync(tenantId);
  }

  /// <summary>
  /// Two-way bound to the grid's Page parameter. It is reset to 1 on every filter change so that a
  /// narrower result is not requested at a page past its end, for example page 4 of 25 rows when
  /// only 30 rows now match.
  /// </summary>
  int CurrentPage { get; set; } = 1;

  /// <summary>
  /// The getter turns a null search text into an empty string for the input; the setter stores the
  /// value and reloads. Because the input binds on change, this runs when the field is committed,
  /// not on every keystroke.
  /// </summary>
  string SearchText { get => (Filter.SearchText ?? ""); set { Filter.SearchText = value; OnFilter(); } }
  /// <summary>
  /// Same pattern as SearchText: the value is stored in Filter and the grid is reloaded from page
  /// 1.
  /// </summary>
  bool ShowInactive
  {
    get => Filter.ShowInactive;
    set
    {
      Filter.ShowInactive = value;
      OnFilter();
    }
  }

  /// <summary>
  /// Shared reload path for filter edits, ClearFilter and the modal's close callback; Rebind causes
  /// the grid to invoke ReadItems again.
  /// </summary>
  void OnFilter()
  {
    CurrentPage = 1;
    _grid.Rebind();
  }

  /// <summary>
  /// Replacing the model resets every filter field at once, and the inputs show the new model's
  /// defaults on the next render because they read through the getters.
  /// </summary>
  public void ClearFilter()
  {
    Filter = new TenantGridFilterModel();
    OnFilter();
  }

  /// <summary>
  /// Each RenderFragment has its own sequence numbering, so nested fragments and the helper methods
  /// below restart at 0. The AuthenticationState argument is not used by either branch.
  /// </summary>
  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenComponent<TelerikLayout>(0);
    builder.AddAttribute(1, "ChildContent", (RenderFragment)(layout =>
    {
      layout.OpenComponent<AuthorizeView>(2);
      layout.AddComponentParameter(3, "Policy", "System Admin");
      layout.AddAttribute(4, "Authorized", (RenderFragment<AuthenticationState>)(authContext => RenderAuthorized));
      layout.AddAttribute(5, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => view =>
      {
        view.OpenComponent<RedirectToLogin>(6);
        view.CloseComponent();
      }));
      layout.CloseComponent();
    }));
    builder.CloseComponent();
  }

  /// <summary>
  /// Renders the environment page title and a card whose header and body come from the two methods
  /// below.
  /// </summary>
  void RenderAuthorized(RenderTreeBuilder builder)
  {
    builder.OpenComponent<EnvironmentPageTitle>(0);
    builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
    {
      title.AddContent(2, "Manage Tenants - ");
      title.AddContent(3, "JALDEZO");
    }));
    builder.CloseComponent();

    builder.OpenElement(4, "div");
    builder.AddAttribute(5, "class", "row");
    builder.OpenElement(6, "div");
    builder.AddAttribute(7, "class", "col-md");
    builder.OpenComponent<HxCard>(8);
    builder.AddAttribute(9, "HeaderTemplate", (RenderFragment)RenderCardHeader);
    builder.AddAttribute(10, "BodyTemplate", (RenderFragment)RenderCardBody);
    builder.CloseComponent();
    builder.CloseElement();
    builder.CloseElement();
  }

  /// <summary>
  /// Card header: title on the left, and on the right an Add button that opens the modal without a
  /// tenant id.
  /// </summary>
  void RenderCardHeader(RenderTreeBuilder builder)
  {
    builder.OpenElement(0, "div");
    builder.AddAttribute(1, "class", "d-flex w-100 justify-content-between");

    builder.OpenElement(2, "h5");
    builder.AddAttribute(3, "class", "mb-0");
    builder.AddContent(4, "Tenant Management");
    builder.CloseElement();

    builder.OpenComponent<HxButton>(5);
    builder.AddComponentParameter(6, "Size", (ButtonSize?)ButtonSize.Small);
    builder.AddComponentParameter(7, "Color", (ThemeColor?)ThemeColor.Primary);
    builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEditAsync()));
    builder.AddComponentParameter(9, "Icon", (IconBase)BootstrapIcon.PlusCircle);
    builder.AddComponentParameter(10, "Text", "Add Tenant");
    builder.CloseComponent();

    builder.CloseElement();
  }

  /// <summary>
  /// Card body: filter row, grid with its first-load overlay, and the edit modal whose reference
  /// AddEditAsync needs.
  /// </summary>
  void RenderCardBody(RenderTreeBuilder builder)
  {
    builder.OpenElement(0, "div");
    builder.AddAttribute(1, "class", "row gy-2");

    builder.OpenElement(2, "div");
    builder.AddAttribute(3, "class", "col-lg-8 col-md-12");
    builder.OpenComponent<HxInputText>(4);
    builder.AddComponentParameter(5, "BindEvent", BindEvent.OnChange);
    builder.AddComponentParameter(6, "Placeholder", "Search Name, Admin Name");
    builder.AddComponentParameter(7, "Value", SearchText);
    builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText = value));
    builder.AddComponentParameter(9, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => SearchText));
    builder.CloseComponent();
    builder.CloseElement();

    builder.OpenElement(10, "div");
    builder.AddAttribute(11, "class", "col-lg-4 col-md-12");
    builder.OpenElement(12, "div");
    builder.AddAttribute(13, "class", "d-inline-flex align-items-center");

    builder.OpenComponent<HxCheckbox>(14);
    builder.AddComponentParameter(15, "CssClass", "me-4 small text-muted");
    builder.AddComponentParameter(16, "Text", "Show Inactive");
    builder.AddComponentParameter(17, "Value", ShowInactive);
    builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => ShowInactive = value));
    builder.AddComponentParameter(19, "ValueExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => ShowInactive));
    builder.CloseComponent();

    builder.OpenComponent<HxButton>(20);
    builder.AddComponentParameter(21, "Text", "Clear");
    builder.AddComponentParameter(22, "Color", (ThemeColor?)ThemeColor.Secondary);
    builder.AddComponentParameter(23, "Outline", (bool?)true);
    builder.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilter));
    builder.CloseComponent();

    builder.CloseElement();
    builder.CloseElement();
    builder.CloseElement();

    builder.OpenElement(25, "div");
    builder.AddAttribute(26, "class", "mt-3");
    builder.OpenElement(27, "div");
    builder.AddAttribute(28, "class", "position-relative");

    // Shown only until the first completed read; later reloads use the grid's own loader container
    // enabled below.
    builder.OpenComponent<TelerikLoaderContainer>(29);
    builder.AddComponentParameter(30, "Visible", _initialLoad);
    builder.AddComponentParameter(31, "Text", "Please wait...");
    builder.CloseComponent();

    builder.OpenComponent<TelerikGrid<TenantGridModel>>(32);
    builder.AddComponentParameter(33, "Class", "defaultgridheight");
    builder.AddComponentParameter(34, "Sortable", true);
    builder.AddComponentParameter(35, "Pageable", true);
    builder.AddComponentParameter(36, "Groupable", true);
    builder.AddComponentParameter(37, "PageSize", 25);
    builder.AddComponentParameter(38, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
    builder.AddComponentParameter(39, "OnRowRender", (Action<GridRowRenderEventArgs>)(row => row.Class = "row-hover"));
    builder.AddComponentParameter(40, "SelectionMode", GridSelectionMode.None);
    builder.AddComponentParameter(41, "EnableLoaderContainer", true);
    builder.AddComponentParameter(42, "FilterMode", GridFilterMode.FilterMenu);
    // Page and PageChanged keep CurrentPage in step with the grid, so OnFilter's reset to 1 is
    // reflected on the next render.
    builder.AddComponentParameter(43, "Page", CurrentPage);
    builder.AddComponentParameter(44, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
    builder.AddAttribute(45, "GridColumns", (RenderFragment)RenderGridColumns);
    // Assigns _grid on render; OnFilter depends on this having run.
    builder.AddComponentReferenceCapture(46, value => _grid = (TelerikGrid<TenantGridModel>)value);
    builder.CloseComponent();

    builder.CloseElement();
    builder.CloseElement();

    builder.OpenComponent<TenantEditModal>(47);
    // Closing the modal reloads the grid from page 1, so added or edited tenants appear without a
    // manual refresh.
    builder.AddComponentParameter(48, "OffCanvasClosed", EventCallback.Factory.Create(this, OnFilter));
    builder.AddComponentReferenceCapture(49, value => TenantEditModal = (TenantEditModal)value);
    builder.CloseComponent();
  }

  /// <summary>
  /// Defines five columns: a clickable Name, Active Accounts, Creation Date, an Active badge and a
  /// locked Actions column. The first four set Field, which names the model property the grid uses
  /// for sorting, grouping and filtering.
  /// </summary>
  void RenderGridColumns(RenderTreeBuilder builder)
  {
    builder.OpenComponent<GridColumn>(0);
    builder.AddComponentParameter(1, "Field", "Name");
    builder.AddComponentParameter(2, "Title", "Name");
    builder.AddComponentParameter(3, "Width", "200px");
    builder.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
    {
      // The pattern check renders an empty cell if the row is not a TenantGridModel, unlike the
      // date and badge templates, which cast directly.
      if (context is TenantGridModel model)
      {
        cell.OpenElement(5, "div");
        cell.AddAttribute(6, "class", "custom-ellipsis hover-link");
        cell.AddAttribute(7, "style", "cursor: pointer;");
        cell.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEditAsync(model.Id)));
        cell.AddContent(9, model.Name);
        cell.CloseElement();
      }
    }));
    builder.CloseComponent();

    builder.OpenComponent<GridColumn>(10);
    builder.AddComponentParameter(11, "Field", "NumActiveAccounts");
    builder.AddComponentParameter(12, "Title", "Active Accounts");
    builder.AddComponentParameter(13, "Width", "140px");
    builder.CloseComponent();

    builder.OpenComponent<GridColumn>(14);
    builder.AddComponentParameter(15, "Field", "DateCreatedUtc");
    builder.AddComponentParameter(16, "Title", "Creation Date");
    builder.AddComponentParameter(17, "Width", "140px");
    builder.AddAttribute(18, "Template", (RenderFragment<object>)(context => cell =>
    {
      var model = (TenantGridModel)context;
      cell.OpenElement(19, "span");
      // Converts the stored UTC value to the browser's local time and formats it month/day/year.
      cell.AddContent(20, model.DateCreatedUtc.ToLocalTime().ToString("MM/dd/yyyy"));
      cell.CloseElement();
    }));
    builder.CloseComponent();

    builder.OpenComponent<GridColumn>(21);
    builder.AddComponentParameter(22, "Field", "IsActive");
    builder.AddComponentParameter(23, "Title", "Active");
    builder.AddComponentParameter(24, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Center);
    builder.AddComponentParameter(25, "Width", "120px");
    builder.AddAttribute(26, "Template", (RenderFragment<object>)(context => cell =>
    {
      // Active rows get a green "Active" pill and return early; every other row falls through to
      // the red "Inactive" pill.
      if (((TenantGridModel)context).IsActive)
      {
        cell.OpenComponent<HxBadge>(27);
        cell.AddComponentParameter(28, "Type", (BadgeType?)BadgeType.RoundedPill);
        cell.AddComponentParameter(29, "CssClass", "w-100");
        cell.AddComponentParameter(30, "Color", (ThemeColor?)ThemeColor.Success);
        cell.AddAttribute(31, "ChildContent", (RenderFragment)(badge => badge.AddContent(32, "Active")));
        cell.CloseComponent();
        return;
      }

      cell.OpenComponent<HxBadge>(33);
      cell.AddComponentParameter(34, "Type", (BadgeType?)BadgeType.RoundedPill);
      cell.AddComponentParameter(35, "CssClass", "w-100");
      cell.AddComponentParameter(36, "Color", (ThemeColor?)ThemeColor.Danger);
      cell.AddAttribute(37, "ChildContent", (RenderFragment)(badge => badge.AddContent(38, "Inactive")));
      cell.CloseComponent();
    }));
    builder.CloseComponent();

    builder.OpenComponent<GridColumn>(39);
    builder.AddComponentParameter(40, "Title", "Actions");
    builder.AddComponentParameter(41, "Width", "100px");
    // Locked keeps the Actions column in view when the grid scrolls horizontally.
    builder.AddComponentParameter(42, "Locked", true);
    builder.AddAttribute(43, "Template", (RenderFragment<object>)(context => cell =>
    {
      if (context is TenantGridModel model)
      {
        cell.OpenElement(44, "div");
        cell.AddAttribute(45, "class", "hover-target");

        cell.OpenComponent<HxTooltip>(46);
        cell.AddComponentParameter(47, "Text", "Edit Tenant");
        cell.AddAttribute(48, "ChildContent", (RenderFragment)(tooltip =>
        {
          tooltip.OpenComponent<HxIcon>(49);
          tooltip.AddComponentParameter(50, "Icon", (IconBase)BootstrapIcon.PencilFill);
          tooltip.AddComponentParameter(51, "style", "cursor: pointer; margin-left: 10px;");
          tooltip.AddComponentParameter(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) => AddEditAsync(model.Id)));
          tooltip.CloseComponent();
        }));
        cell.CloseComponent();

        cell.OpenComponent<HxTooltip>(53);
        cell.AddComponentParameter(54, "Text", "Edit Accounts");
        cell.AddAttribute(55, "ChildContent", (RenderFragment)(tooltip =>
        {
          tooltip.OpenComponent<HxIcon>(56);
          tooltip.AddComponentParameter(57, "Icon", (IconBase)BootstrapIcon.People);
          tooltip.AddComponentParameter(58, "style", "cursor: pointer; margin-left: 10px;");
          // Opens the tenant's users page by building its path from the row Id.
          tooltip.AddComponentParameter(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) =>
            NavigationManager.NavigateTo("/administration/tenant/" + model.Id + "/users")));
          tooltip.CloseComponent();
        }));
        cell.CloseComponent();

        cell.CloseElement();
      }
    }));
    builder.CloseComponent();
  }

  /// <summary>
  /// Passing false to InteractiveWebAssemblyRenderMode turns prerendering off, so the page renders
  /// only once it is running interactively on WebAssembly.
  /// </summary>
  sealed class WebAssemblyWithoutPrerenderAttribute : RenderModeAttribute
  {
    public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
  }
}
