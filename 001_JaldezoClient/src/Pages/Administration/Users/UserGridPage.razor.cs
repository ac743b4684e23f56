/*
 * Lists users in a server-paged Telerik grid, with search, account-type and inactive filters, in
 * either a general mode or a secretary mode chosen from the route. The three filter properties
 * write into the shared Filter model and call OnFilter, which resets the page to 1 and asks the
 * captured grid to rebind. The grid then raises OnRead, and ReadItems builds a fresh filter from
 * the current state, applies the secretary restriction and sends it to UserService.
 * OnParametersSetAsync loads the tenant for the tenant-scoped route and sets secretary mode,
 * because the header, the filter bar and the columns all branch on _isSecretary.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Jaldezo.Client.Services.Api.Tenants;
using Jaldezo.Client.Services.Api.Users;
using Jaldezo.Shared.Constants.Authentication;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Users;
using Havit.Blazor.Components.Web.Bootstrap;
using Havit.Blazor.Components.Web;
using Jaldezo.Shared.Models.Tenants;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Helpers;

namespace Jaldezo.Client.Pages.Administration.Users;

/// <summary>
/// Access is checked twice: the attribute gates the route by the app's default authorization
/// policy, and the AuthorizeView in BuildRenderTree also requires the "Tenant Admin" policy before
/// any grid content renders. The third route supplies tenantid, which binds to TenantId because
/// Blazor matches route parameters to properties case-insensitively; the second route supplies
/// viewType for ViewType.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/administration/users")]
[Route("/administration/users/{viewType}")]
[Route("/administration/tenant/{tenantid}/users")]
[UserGridPage.WebAssemblyRenderModeAttribute]
public class UserGridPage : ComponentBase
{
    /// <summary>
    /// True when the route's viewType is "secretary" in any letter case. It switches the header,
    /// hides the account-type filter, swaps the grid columns and makes ReadItems force the account
    /// type to Secretary.
    /// </summary>
    private bool _isSecretary;
    /// <summary>
    /// Holds the values behind SearchText, AccountType and ShowInactive. ClearFilter replaces the
    /// whole instance, so afterwards those properties read the new object's values.
    /// </summary>
    private UserGridFilterModel Filter { get; set; } = new();
    /// <summary>
    /// One instance lives for the page's lifetime, so successive ReadItems calls go through the
    /// same helper.
    /// </summary>
    DebounceHelper DebounceHelper { get; set; } = new();
    /// <summary>
    /// Drives the loader overlay. It stays true until a read gets past the debounce check and
    /// completes, so the overlay covers the grid until the first data arrives.
    /// </summary>
    private bool _initialLoad = true;
    /// <summary>
    /// Set by the reference capture in BuildCardBody after the grid first renders. Until then it is
    /// null despite the null! initializer, which is why OnFilter calls Rebind through ?.
    /// </summary>
    private TelerikGrid<UserGridModel> _grid = null!;
    /// <summary>
    /// Bound two-way to the grid's Page parameter. OnFilter sets it back to 1 so that a narrowed
    /// result set is not shown from a later page that may no longer exist.
    /// </summary>
    private int CurrentPage { get; set; } = 1;

    [Inject] NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private TenantService TenantService { get; set; } = null!;
    [Inject] private UserService UserService { get; set; } = null!;
    /// <summary>
    /// Supplied only by the tenant-scoped route. When it is set, OnParametersSetAsync loads the
    /// tenant for the header and ReadItems passes the id to the service.
    /// </summary>
    [Parameter] public string? TenantId { get; set; }
    /// <summary>
    /// Only "secretary", compared case-insensitively, has an effect; any other value, or null,
    /// gives general mode.
    /// </summary>
    [Parameter] public string? ViewType { get; set; }
    /// <summary>
    /// Stays null until a tenant-scoped route loads it. The header reads Name with ?., so
    /// tenantless routes, and renders made before the load finishes, show no name.
    /// </summary>
    private TenantEditModel _tenant = null!;

    /// <summary>
    /// Copies the route's TenantId into the shared Filter after every render. ReadItems takes
    /// TenantId directly rather than Filter.TenantId, so this only keeps Filter in step with the
    /// parameter, for example after ClearFilter has replaced it.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        Filter.TenantId = TenantId;
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Runs on first load and again whenever route parameters change while the page is reused, e.g.
    /// when moving from /administration/users to /administration/users/secretary.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        if (TenantId != null)
        {
            var tenant = await TenantService.GetById(TenantId);
            // A tenant id the service cannot resolve gives null, which is replaced with an empty
            // model so _tenant is non-null; the header then shows " - Users" with a blank name.
            _tenant = tenant ?? new TenantEditModel();
        }

        // ToLower makes the check case-insensitive, so "Secretary" and "SECRETARY" both enable
        // secretary mode. A null ViewType yields null, which does not equal the string, so general
        // mode applies.
        _isSecretary = ViewType?.ToLower() == "secretary";
        // On the first call the grid has not been captured yet, so this only resets the page. On
        // later parameter changes it rebinds the existing grid, so it reloads under the new mode
        // or tenant.
        OnFilter();
        // Requests a render so the header and columns reflect the newly set _tenant and
        // _isSecretary.
        StateHasChanged();
    }

    /// <summary>
    /// OnRead handler that the grid calls for each bind, page change, sort, group or filter-menu
    /// change. args.Request carries those grid settings and is forwarded unchanged as
    /// DataSourceRequest.
    /// </summary>
    private async Task ReadItems(GridReadEventArgs args)
    {
        // The current search text and the values 0 and 300 go to the helper. When it returns true,
        // this read stops here: the service is not called, no result is passed into args, and
        // _initialLoad keeps its value.
        if (await DebounceHelper.DebounceAsync(SearchText, 0, 300))
        {
            return;
        }

        // A new model is built for each read instead of sending Filter, so the request carries the
        // property values and the TenantId parameter as they are at the moment of the read.
        var filter = new UserGridFilterModel
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            TenantId = TenantId,
            ShowInactive = ShowInactive,
            AccountType = AccountType
        };
        // Secretary mode overrides any chosen account types. The dropdown is hidden in that mode,
        // but AccountType may still hold a selection made before the view was switched.
        if (_isSecretary)
        {
            filter.AccountType = new List<string> { "Secretary" };
        }

        var gridData = await UserService.GetGrid(filter);
        // Passes the service result to the grid by way of args.
        gridData.ToTelerikDataClientResult(args);

        // Cleared only after a completed read, which hides the loader overlay on the next render.
        _initialLoad = false;
    }

    /// <summary>
    /// Both branches open the user edit page: with the id as a path segment when editing, and with
    /// no id for a new user. Passing false keeps navigation inside the client app instead of
    /// forcing a full page load.
    /// </summary>
    private async Task AddEditAsync(string? userId = null)
    {
        if (userId != null)
        {
            NavigationManager.NavigateTo($"/administration/user/edit/{userId}", false);
        }
        else
        {
            NavigationManager.NavigateTo("/administration/user/edit/", false);
        }

        return;
    }

    /// <summary>
    /// Opens the facility edit page for the clicked row. The Facility column renders the link only
    /// when FacilityId is non-null, so this is reached with an id.
    /// </summary>
    private async Task ViewFacility(string? facilityId)
    {
        NavigationManager.NavigateTo($"/facility/edit/{facilityId}", false);
    }

    #region Filter

    /// <summary>
    /// Filled by the reference capture in BuildCardBody.
    /// </summary>
    private UserEditModal? UserEditModal { get; set; }

    /// <summary>
    /// Reads return "" when the filter holds null, so the input and the debounce call always get a
    /// string. Writes store the value and call OnFilter, which rebinds the grid.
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
    /// null means no account-type filter. The multi-select writes a new list through this setter on
    /// each change, which reloads the grid.
    /// </summary>
    private List<string>? AccountType
    {
        get => Filter.AccountType;
        set
        {
            Filter.AccountType = value;
            OnFilter();
        }
    }

    /// <summary>
    /// Toggled by the Show Inactive checkbox; each change resets the grid to page 1 and reloads it.
    /// </summary>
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
    /// Central refresh path used by all the filter setters, ClearFilter, parameter changes and the
    /// closing of the edit modal.
    /// </summary>
    private void OnFilter()
    {
        // Reset so that the next render passes page 1 to the grid.
        CurrentPage = 1;

        // Rebind makes the grid call OnRead again. The ?. skips the call while the grid reference
        // has not been captured yet.
        _grid?.Rebind();
    }

    /// <summary>
    /// Swaps in a fresh model, which resets search text, account types and the inactive toggle to
    /// that model's defaults. It then reloads once through OnFilter rather than through each
    /// setter, so the grid is rebound once instead of three times. Filter.TenantId stays empty
    /// until the next render copies it back.
    /// </summary>
    public void ClearFilter()
    {
        Filter = new UserGridFilterModel();
        OnFilter();
    }

    #endregion

    #region Layout

    /// <summary>
    /// Wraps the whole page in a TelerikLayout and an AuthorizeView for the "Tenant Admin" policy;
    /// users who fail the policy get RedirectToLogin instead of the page. The numeric arguments are
    /// Blazor sequence numbers, fixed per call site, so the diff can match frames across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<AuthorizeView>(2);
            layoutBuilder.AddComponentParameter(3, "Policy", "Tenant Admin");
            // The authorized fragment ignores the authentication state and returns
            // BuildAuthorizedContent as a RenderFragment, so the grid content is built only when
            // the policy succeeds.
            layoutBuilder.AddAttribute(4, "Authorized",
                new RenderFragment<AuthenticationState>(authContext => BuildAuthorizedContent));
            // Sequence 203 follows the numbers used inside the nested builders, which keeps the
            // values distinct across the whole page.
            layoutBuilder.AddAttribute(203, "NotAuthorized",
                new RenderFragment<AuthenticationState>(authContext => redirectBuilder =>
                {
                    redirectBuilder.OpenComponent<RedirectToLogin>(204);
                    redirectBuilder.CloseComponent();
                }));
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Sets the page title and lays out one card; BuildCardHeader and BuildCardBody supply the
    /// card's header and body.
    /// </summary>
    private void BuildAuthorizedContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EnvironmentPageTitle>(5);
        builder.AddAttribute(6, "ChildContent", new RenderFragment(titleBuilder =>
        {
            titleBuilder.AddContent(7, "Users - ");
            titleBuilder.AddContent(8, "JALDEZO");
        }));
        builder.CloseComponent();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-md");
        builder.OpenComponent<HxCard>(14);
        builder.AddAttribute(15, "HeaderTemplate", new RenderFragment(BuildCardHeader));
        builder.AddAttribute(30, "BodyTemplate", new RenderFragment(BuildCardBody));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Secretary mode takes precedence over a tenant id. The three title branches use different
    /// sequence numbers (18, 19 and 23), so switching mode replaces the heading instead of patching
    /// it.
    /// </summary>
    private void BuildCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "d-flex w-100 justify-content-between");
        if (_isSecretary)
        {
            builder.AddMarkupContent(18, "<h5>Secretaries</h5>");
        }
        else if (TenantId != null)
        {
            builder.OpenElement(19, "h5");
            builder.AddAttribute(20, "class", "mb-0");
            builder.AddContent(21, _tenant?.Name);
            builder.AddContent(22, " - Users");
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(23, "<h5 class=\"mb-0\">Users</h5>");
        }

        builder.OpenComponent<HxButton>(24);
        builder.AddComponentParameter(25, "Size", (ButtonSize?)ButtonSize.Small);
        builder.AddComponentParameter(26, "Color", (ThemeColor?)ThemeColor.Primary);
        // Add User calls AddEditAsync with no id, which opens the empty edit page.
        builder.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEditAsync()));
        builder.AddComponentParameter(28, "Icon", (IconBase)BootstrapIcon.PlusCircle);
        builder.AddComponentParameter(29, "Text", "Add User");
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the filter row, the loader and grid, and the edit modal. The filter inputs bind
    /// through the properties above, so every committed change reloads the grid.
    /// </summary>
    private void BuildCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "row gy-2");

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "col-12 col-sm-6");
        builder.OpenComponent<HxInputText>(35);
        // OnChange commits the text when the input loses focus or Enter is pressed, not on each
        // keystroke, so each search triggers one rebind.
        builder.AddComponentParameter(36, "BindEvent", BindEvent.OnChange);
        builder.AddComponentParameter(37, "Placeholder", "Search Name, Phone Number");
        builder.AddComponentParameter(38, "Value", SearchText);
        builder.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText = value));
        builder.AddComponentParameter(40, "ValueExpression", (Expression<Func<string>>)(() => SearchText));
        builder.CloseComponent();
        builder.CloseElement();

        // The account-type dropdown is left out in secretary mode, where ReadItems fixes the type
        // to Secretary.
        if (!_isSecretary)
        {
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "col-12 col-sm-3");
            builder.OpenComponent<HxMultiSelect<string, DropdownItem>>(43);
            builder.AddComponentParameter(44, "Label", "");
            builder.AddComponentParameter(45, "EmptyText", "Account Types");
            // Options come from the tenant-admin account type list. TextSelector shows each
            // DropdownItem's Name, and ValueSelector puts its Value into AccountType.
            builder.AddComponentParameter(46, "Data", Shared.Constants.Authentication.AccountTypes.TenantAdminList);
            builder.AddComponentParameter(47, "TextSelector", new Func<DropdownItem, string>(p => p.Name));
            builder.AddComponentParameter(48, "ValueSelector", new Func<DropdownItem, string>(p => p.Value));
            builder.AddComponentParameter(49, "AutoSort", false);
            builder.AddComponentParameter(50, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
            builder.AddComponentParameter(51, "Value", AccountType);
            builder.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<List<string>?>(this, value => AccountType = value));
            builder.AddComponentParameter(53, "ValueExpression", (Expression<Func<List<string>?>>)(() => AccountType));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "col-12 col-sm-3");
        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "d-inline-flex align-items-center");
        builder.OpenComponent<HxCheckbox>(58);
        builder.AddComponentParameter(59, "CssClass", "me-4 small text-muted");
        builder.AddComponentParameter(60, "Text", "Show Inactive");
        builder.AddComponentParameter(61, "Value", ShowInactive);
        builder.AddComponentParameter(62, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => ShowInactive = value));
        builder.AddComponentParameter(63, "ValueExpression", (Expression<Func<bool>>)(() => ShowInactive));
        builder.CloseComponent();
        builder.OpenComponent<HxButton>(65);
        builder.AddComponentParameter(66, "Text", "Clear");
        builder.AddComponentParameter(67, "Color", (ThemeColor?)ThemeColor.Secondary);
        builder.AddComponentParameter(68, "Outline", (bool?)true);
        // ClearFilter is passed as a parameterless handler, so the factory wraps it and the
        // MouseEventArgs is ignored.
        builder.AddComponentParameter(69, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilter));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(71, "div");
        builder.AddAttribute(72, "class", "mt-3");
        builder.OpenElement(73, "div");
        builder.AddAttribute(74, "class", "position-relative");
        builder.OpenComponent<TelerikLoaderContainer>(75);
        // Bound to _initialLoad, so the overlay shows until the first read that gets past the
        // debounce check completes.
        builder.AddComponentParameter(76, "Visible", _initialLoad);
        builder.AddComponentParameter(77, "Text", "Please wait...");
        builder.CloseComponent();

        // Data comes only from OnRead (ReadItems), so sorting, paging, grouping and the filter
        // menu all go through the server request, 25 rows per page.
        builder.OpenComponent<TelerikGrid<UserGridModel>>(79);
        builder.AddComponentParameter(80, "Class", "defaultgridheight");
        builder.AddComponentParameter(81, "Sortable", true);
        builder.AddComponentParameter(82, "Pageable", true);
        builder.AddComponentParameter(83, "Groupable", true);
        builder.AddComponentParameter(84, "PageSize", 25);
        builder.AddComponentParameter(85, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
        builder.AddComponentParameter(86, "OnRowRender", new Action<GridRowRenderEventArgs>(row => row.Class = "row-hover"));
        builder.AddComponentParameter(87, "SelectionMode", Telerik.Blazor.GridSelectionMode.None);
        builder.AddComponentParameter(88, "FilterMode", Telerik.Blazor.GridFilterMode.FilterMenu);
        // Page and PageChanged make CurrentPage a two-way binding, which lets OnFilter move the
        // grid back to page 1.
        builder.AddComponentParameter(89, "Page", CurrentPage);
        builder.AddComponentParameter(90, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
        builder.AddAttribute(91, "GridColumns", new RenderFragment(BuildGridColumns));
        // Captures the grid instance so OnFilter can call Rebind on it.
        builder.AddComponentReferenceCapture(198, value => _grid = (TelerikGrid<UserGridModel>)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<UserEditModal>(200);
        // Closing the modal's off-canvas panel reloads the grid through OnFilter, so edits made
        // there appear in the list.
        builder.AddComponentParameter(201, "OffCanvasClosed", EventCallback.Factory.Create(this, OnFilter));
        builder.AddComponentReferenceCapture(202, value => UserEditModal = (UserEditModal)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// General mode shows First Name, Last Name, Email, Phone and Type. Secretary mode shows a
    /// combined Name, Email, City/State, Facility, Events and Pending. Both modes end with Active
    /// and Actions.
    /// </summary>
    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        if (!_isSecretary)
        {
            builder.OpenComponent<GridColumn>(92);
            builder.AddComponentParameter(93, "Field", "FirstName");
            builder.AddComponentParameter(94, "Title", "First Name");
            builder.AddComponentParameter(95, "Width", "140px");
            builder.AddAttribute(96, "Template", new RenderFragment<object>(context => cellBuilder =>
            {
                // Template context arrives as object; the pattern check renders nothing for
                // anything that is not a UserGridModel.
                if (context is UserGridModel model)
                {
                    cellBuilder.OpenElement(97, "div");
                    cellBuilder.AddAttribute(98, "class", "custom-ellipsis hover-link");
                    cellBuilder.AddAttribute(99, "style", "cursor: pointer;");
                    // Clicking the first name opens the edit page for that row's user.
                    cellBuilder.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEditAsync(model.Id)));
                    cellBuilder.AddContent(101, model.FirstName);
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(103);
            builder.AddComponentParameter(104, "Field", "LastName");
            builder.AddComponentParameter(105, "Title", "Last Name");
            builder.AddComponentParameter(106, "Width", "140px");
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<GridColumn>(107);
            // The combined Name column sorts and filters on LastName while it displays first name,
            // a space, then last name, so rows order by last name.
            builder.AddComponentParameter(108, "Field", "LastName");
            builder.AddComponentParameter(109, "Title", "Name");
            builder.AddComponentParameter(110, "Width", "140px");
            builder.AddAttribute(111, "Template", new RenderFragment<object>(context => cellBuilder =>
            {
                if (context is UserGridModel model)
                {
                    cellBuilder.OpenElement(112, "div");
                    cellBuilder.AddAttribute(113, "class", "custom-ellipsis hover-link");
                    cellBuilder.AddAttribute(114, "style", "cursor: pointer;");
                    cellBuilder.AddAttribute(115, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEditAsync(model.Id)));
                    cellBuilder.AddContent(116, model.FirstName);
                    cellBuilder.AddContent(117, " ");
                    cellBuilder.AddContent(118, model.LastName);
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<GridColumn>(119);
        builder.AddComponentParameter(120, "Field", "Email");
        builder.AddComponentParameter(121, "Title", "Email");
        builder.AddComponentParameter(122, "Width", "250px");
        builder.CloseComponent();

        if (!_isSecretary)
        {
            builder.OpenComponent<GridColumn>(123);
            builder.AddComponentParameter(124, "Field", "PhoneNumber");
            builder.AddComponentParameter(125, "Title", "Phone");
            builder.AddComponentParameter(126, "Width", "140px");
            builder.AddAttribute(127, "Template", new RenderFragment<object>(context => cellBuilder =>
            {
                var user = (UserGridModel)context;
                // Only numbers of exactly ten characters are formatted; any other value, including
                // null or empty, leaves the cell empty. Example: "5551234567" parses to 5551234567
                // and formats as "(555) 123-4567".
                if (!string.IsNullOrEmpty(user.PhoneNumber) && user.PhoneNumber.Length == 10)
                {
                    cellBuilder.OpenElement(128, "span");
                    cellBuilder.AddContent(129, long.Parse(user.PhoneNumber).ToString("(###) ###-####"));
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<GridColumn>(130);
            builder.AddComponentParameter(131, "Field", "City");
            builder.AddComponentParameter(132, "Title", "City, State");
            builder.AddComponentParameter(133, "Width", "180px");
            builder.AddAttribute(134, "Template", new RenderFragment<object>(context => cellBuilder =>
            {
                // Shows City, a comma, then State; the ", " separator is written even when either
                // value is missing.
                if (context is UserGridModel user)
                {
                    cellBuilder.OpenElement(135, "span");
                    cellBuilder.AddContent(136, user.City);
                    cellBuilder.AddContent(137, ", ");
                    cellBuilder.AddContent(138, user.State);
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        if (!_isSecretary)
        {
            builder.OpenComponent<GridColumn>(139);
            builder.AddComponentParameter(140, "Field", "AccountType");
            builder.AddComponentParameter(141, "Title", "Type");
            builder.AddComponentParameter(142, "Width", "140px");
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<GridColumn>(143);
            builder.AddComponentParameter(144, "Field", "FacilityName");
            builder.AddComponentParameter(145, "Title", "Facility");
            builder.AddComponentParameter(146, "Width", "180px");
            builder.AddAttribute(147, "Template", new RenderFragment<object>(context => cellBuilder =>
            {
                // Rows without a facility get an empty cell, so ViewFacility is only reached with
                // a facility id.
                if (context is UserGridModel model && model.FacilityId != null)
                {
                    cellBuilder.OpenElement(148, "div");
                    cellBuilder.AddAttribute(149, "class", "custom-ellipsis hover-link");
                    cellBuilder.AddAttribute(150, "style", "cursor: pointer;");
                    cellBuilder.AddAttribute(151, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ViewFacility(model.FacilityId)));
                    cellBuilder.AddContent(152, model.FacilityName);
                    cellBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(154);
            // Events and Pending show counts straight from the row, right-aligned.
            builder.AddComponentParameter(155, "Field", "EventCount");
            builder.AddComponentParameter(156, "Title", "Events");
            builder.AddComponentParameter(157, "Width", "100px");
            builder.AddComponentParameter(158, "TextAlign", (Telerik.Blazor.ColumnTextAlign?)Telerik.Blazor.ColumnTextAlign.Right);
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(160);
            builder.AddComponentParameter(161, "Field", "PendingEventsCount");
            builder.AddComponentParameter(162, "Title", "Pending");
            builder.AddComponentParameter(163, "Width", "100px");
            builder.AddComponentParameter(164, "TextAlign", (Telerik.Blazor.ColumnTextAlign?)Telerik.Blazor.ColumnTextAlign.Right);
            builder.CloseComponent();
        }

        builder.OpenComponent<GridColumn>(165);
        builder.AddComponentParameter(166, "Field", "IsActive");
        builder.AddComponentParameter(167, "Title", "Active");
        builder.AddComponentParameter(168, "TextAlign", (Telerik.Blazor.ColumnTextAlign?)Telerik.Blazor.ColumnTextAlign.Center);
        builder.AddComponentParameter(169, "Width", "100px");
        // Active rows get a Success-colored "Active" pill and all other rows a Danger-colored
        // "Inactive" one; the early return keeps the two badges exclusive.
        builder.AddAttribute(170, "Template", new RenderFragment<object>(context => cellBuilder =>
        {
            if (((UserGridModel)context).IsActive)
            {
                cellBuilder.OpenComponent<HxBadge>(171);
                cellBuilder.AddComponentParameter(172, "Type", (BadgeType?)BadgeType.RoundedPill);
                cellBuilder.AddComponentParameter(173, "CssClass", "w-100");
                cellBuilder.AddComponentParameter(174, "Color", (ThemeColor?)ThemeColor.Success);
                cellBuilder.AddAttribute(175, "ChildContent", new RenderFragment(badgeBuilder => badgeBuilder.AddContent(176, "Active")));
                cellBuilder.CloseComponent();
                return;
            }

            cellBuilder.OpenComponent<HxBadge>(177);
            cellBuilder.AddComponentParameter(178, "Type", (BadgeType?)BadgeType.RoundedPill);
            cellBuilder.AddComponentParameter(179, "CssClass", "w-100");
            cellBuilder.AddComponentParameter(180, "Color", (ThemeColor?)ThemeColor.Danger);
            cellBuilder.AddAttribute(181, "ChildContent", new RenderFragment(badgeBuilder => badgeBuilder.AddContent(182, "Inactive")));
            cellBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(184);
        builder.AddComponentParameter(185, "Title", "Actions");
        builder.AddComponentParameter(186, "Width", "70px");
        // Locked keeps the Actions column in view while the grid scrolls horizontally.
        builder.AddComponentParameter(187, "Locked", true);
        builder.AddAttribute(188, "Template", new RenderFragment<object>(context => cellBuilder =>
        {
            if (context is UserGridModel model)
            {
                cellBuilder.OpenElement(189, "div");
                cellBuilder.AddAttribute(190, "class", "hover-target");
                cellBuilder.OpenComponent<HxTooltip>(191);
                cellBuilder.AddComponentParameter(192, "Text", "Edit User");
                cellBuilder.AddAttribute(193, "ChildContent", new RenderFragment(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<HxIcon>(194);
                    tooltipBuilder.AddComponentParameter(195, "Icon", (IconBase)BootstrapIcon.PencilFill);
                    tooltipBuilder.AddComponentParameter(196, "style", "cursor: pointer; margin-left: 10px;");
                    // The pencil icon opens the same edit page as the name link.
                    tooltipBuilder.AddComponentParameter(197, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEditAsync(model.Id)));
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
    /// Gives the page a fixed interactive WebAssembly render mode through an attribute. Passing
    /// false turns off prerendering, so the component renders only interactively in the browser.
    /// </summary>
    private sealed class WebAssemblyRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
    }
}
