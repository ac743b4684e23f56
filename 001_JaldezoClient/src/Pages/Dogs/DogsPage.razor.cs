/*
 * Shows signed-in users a searchable, server-paged Telerik grid of dogs, and runs only in the
 * browser under WebAssembly with prerendering turned off. The grid's OnRead callback, ReadItems,
 * is the only data path. It builds a request from the current search text, the inactive flag and
 * the grid's own paging and sorting request, fetches rows from DogService, then writes that
 * request back through the service. On the first read it restores the stored filter before
 * building the request. Setting SearchText or ShowInactive resets the page to 1 and calls Rebind,
 * which sends the grid back through ReadItems. Cell templates turn each DogGridModel row into
 * links, badges and icons, and the owner cell is a link only when the claim check in
 * OnInitializedAsync sets _isAdmin.
 */
using System.Linq.Expressions;
using Agilx.Extensions;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Icons;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Pages.Administration.Users;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Dogs;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Dogs;

/// <summary>
/// Authorize only requires a signed-in user, while BuildRenderTree also checks the Tenant Admin
/// policy. A signed-in user who fails that policy reaches this route but gets RedirectToLogin
/// instead of the grid.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/Dogs")]
[InteractiveWebAssemblyWithoutPrerender]
public class DogsPage : ComponentBase
{
    /// <summary>
    /// Added with no value to every plain HTML element this page writes, including inside the raw
    /// header markup, so style rules keyed to this attribute reach elements emitted from C#.
    /// Components are not given it.
    /// </summary>
    private const string ScopeAttribute = "b-o0trtwquzx";

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private DogService DogService { get; set; }

    /// <summary>
    /// Holds the authentication state provider despite its method-like name, and it is queried
    /// once, in OnInitializedAsync.
    /// </summary>
    [Inject]
    private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    /// <summary>
    /// Filled by the reference capture at the end of BuildCardBody, so it stays null until the body
    /// has rendered once.
    /// </summary>
    private UserEditModal UserEditModal { get; set; }

    /// <summary>
    /// Set by the reference capture on the grid and null until the first render completes, which is
    /// why OnFilter calls Rebind through a null check.
    /// </summary>
    private TelerikGrid<DogGridModel> _grid;
    /// <summary>
    /// Holds the search text and inactive flag that SearchText and ShowInactive read and write.
    /// ReadItems replaces it with the stored filter on the first read, and ClearFilter replaces it
    /// with an empty one.
    /// </summary>
    private DogGridFilterModel Filter { get; set; } = new DogGridFilterModel();
    /// <summary>
    /// One helper lives as long as the page, so every ReadItems call passes through the same
    /// instance.
    /// </summary>
    private DebounceHelper DebounceHelper { get; set; } = new DebounceHelper();
    /// <summary>
    /// Computed once at initialization; only OwnerTemplate reads it.
    /// </summary>
    private bool _isAdmin;
    /// <summary>
    /// Stays true until a first ReadItems call gets through fetch and save. It controls both the
    /// loading overlay and the one-time restore of the stored filter.
    /// </summary>
    private bool _initialLoad = true;

    protected override async Task OnInitializedAsync()
    {
        var authState = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();
        // Takes the result of HasClaimAnyValue for the AccountType claim with the values Admin and
        // System Admin. Because it is computed only here, the owner cells reflect the claims held
        // when the page initialized.
        _isAdmin = authState.User.Claims.HasClaimAnyValue("AccountType", "Admin", "System Admin");
    }

    protected override Task OnAfterRenderAsync(bool firstRender)
    {
        return base.OnAfterRenderAsync(firstRender);
    }

    protected override async Task OnParametersSetAsync()
    {

    }

    #region Form Actions

    /// <summary>
    /// Called by the grid through OnRead for every paging, sorting, grouping or column-filter
    /// change, and again after each Rebind. The order is: debounce, optional restore, fetch, hand
    /// the result to the grid, save, clear the first-load flag.
    /// </summary>
    private async Task ReadItems(GridReadEventArgs args)
    {
        // When DebounceAsync returns true the method returns at once, so the grid keeps its
        // current data and neither the stored filter nor _initialLoad changes.
        var searchSkip = await DebounceHelper.DebounceAsync(SearchText);

        if (searchSkip)
            return;


        // Runs only until a read has completed, so a saved filter is read back at most once per
        // page instance and later searches are never overwritten by it.
        if (_initialLoad)
        {
            var initialFilter = await DogService.GetFilterAsync();

            // A null result leaves the default empty Filter in place. Replacing Filter changes
            // what SearchText and ShowInactive return, so the request built just below already
            // carries the restored values, and the search box shows them on the next render.
            if (initialFilter != null)
                Filter = initialFilter;
        }

        // Only the search text and inactive flag come from Filter. Paging, sorting, grouping and
        // column filters come from args.Request, which the grid supplies, so any request stored
        // inside a restored filter is not reused here.
        var localFilterModel = new DogGridFilterModel()
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            ShowInactive = ShowInactive
        };

        var response = await DogService.GetGrid(localFilterModel);

        // The response is applied to args through ToTelerikDataClientResult, which is how the grid
        // receives the data for this read.
        response.ToTelerikDataClientResult(args);

        // Saved after every completed fetch, so the stored filter holds the latest search text,
        // inactive flag and grid request for the next first load.
        await DogService.SaveFilterAsync(localFilterModel);

        // Cleared only after both the fetch and the save. If either throws, the next read tries
        // the restore again and the loading overlay stays visible.
        _initialLoad = false;
    }

    /// <summary>
    /// With no id this opens the blank edit route for a new dog; with an id it opens that dog's
    /// edit route. Both the Add Dog button and the row links use this method.
    /// </summary>
    private async Task AddEdit(string? id = null)
    {
        if (id == null)
        {
            NavigationManager.NavigateTo($"/dog/edit");
        }
        else
        {
            NavigationManager.NavigateTo($"/dog/edit/{id}");
        }
    }

    private async Task AddEditUser(string? id = null)
    {
        // Goes through JavaScript interop to the browser's window.open instead of
        // NavigationManager, so the dogs list stays where it is. A null id gives a URL ending in
        // edit/ with no user id.
        await JS.InvokeVoidAsync("open", $"/administration/user/edit/{id}");
    }

    #endregion

    #region Filter

    /// <summary>
    /// Each setter writes into Filter and then calls OnFilter, so any assignment, including one
    /// from the input's ValueChanged, triggers a new grid read. The getter maps a null search to an
    /// empty string, so the input never receives null.
    /// </summary>
    private string SearchText { get => Filter.SearchText ?? ""; set { Filter.SearchText = value; OnFilter(); } }
    private bool ShowInactive { get => Filter.ShowInactive; set { Filter.ShowInactive = value; OnFilter(); } }
    /// <summary>
    /// Bound two-way to the grid's Page parameter. OnFilter forces it back to 1 so a new search
    /// starts on the first page of its results rather than on the page the old results were
    /// showing.
    /// </summary>
    private int CurrentPage { get; set; } = 1;

    private void OnFilter()
    {
        CurrentPage = 1;
        // Rebind makes the grid call ReadItems again. Before the first render there is no grid, so
        // the call is skipped and the grid's own first OnRead does the load.
        _grid?.Rebind();
    }

    /// <summary>
    /// Replaces the whole filter, so the search text and the inactive flag both go back to their
    /// defaults. The read that follows saves this empty filter over the stored one.
    /// </summary>
    public void ClearFilter()
    {
        Filter = new DogGridFilterModel();
        OnFilter();
    }
    #endregion

    #region Layout

    /// <summary>
    /// Sequence numbers restart inside each builder method and lambda, and must stay fixed
    /// constants so the renderer can match frames between renders. New frames need new numbers, not
    /// a renumbering of existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<AuthorizeView>(2);
            // Checks the named Tenant Admin policy, which is stricter than the class-level
            // Authorize.
            layoutBuilder.AddComponentParameter(3, "Policy", "Tenant Admin");
            // The authentication state passed in is ignored, and every authorized user gets the
            // same content from BuildAuthorizedContent.
            layoutBuilder.AddAttribute(4, "Authorized", (RenderFragment<AuthenticationState>)(authContext => BuildAuthorizedContent));
            layoutBuilder.AddAttribute(5, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => redirectBuilder =>
            {
                // Users who fail the policy see only this component and never reach the grid, so
                // ReadItems does not run for them.
                redirectBuilder.OpenComponent<RedirectToLogin>(6);
                redirectBuilder.CloseComponent();
            }));
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildAuthorizedContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EnvironmentPageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            // The two pieces render next to each other, giving the title text "Dogs - JALDEZO".
            titleBuilder.AddContent(2, "Dogs - ");
            titleBuilder.AddContent(3, "JALDEZO");
        }));
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "row");
        builder.AddAttribute(6, ScopeAttribute);
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-md");
        builder.AddAttribute(9, ScopeAttribute);
        builder.OpenComponent<HxCard>(10);
        // Header and body are passed as render fragments built by the methods below, and the card
        // renders them in its own slots.
        builder.AddAttribute(11, "HeaderTemplate", (RenderFragment)BuildCardHeader);
        builder.AddAttribute(12, "BodyTemplate", (RenderFragment)BuildCardBody);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex w-100 justify-content-between");
        builder.AddAttribute(2, ScopeAttribute);
        // Raw markup goes in without HTML encoding, so the scope attribute has to be written into
        // the string by hand for the heading to get it.
        builder.AddMarkupContent(3, $"<h5 class=\"mb-0\" {ScopeAttribute}>Dogs</h5>");
        builder.OpenComponent<HxButton>(4);
        builder.AddComponentParameter(5, "Size", (ButtonSize?)ButtonSize.Small);
        builder.AddComponentParameter(6, "Color", (ThemeColor?)ThemeColor.Primary);
        // Calls AddEdit with no id, which leads to the new-dog route.
        builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async (MouseEventArgs _) => await AddEdit()));
        builder.AddComponentParameter(8, "Icon", (IconBase)BootstrapIcon.PlusCircle);
        builder.AddComponentParameter(9, "Text", "Add Dog");
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row gy-2");
        builder.AddAttribute(2, ScopeAttribute);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-lg-8 col-md-12");
        builder.AddAttribute(5, ScopeAttribute);
        builder.OpenComponent<HxInputText>(6);
        // OnChange sets SearchText when the input commits its value rather than on every
        // keystroke, so each committed search causes one rebind.
        builder.AddComponentParameter(7, "BindEvent", BindEvent.OnChange);
        builder.AddComponentParameter(8, "Placeholder", "Search by JALDEZO Id, Name, Full Name, or Owner");
        builder.AddComponentParameter(9, "Value", SearchText);
        // Goes through the SearchText setter, which resets the page and rebinds. ValueExpression
        // lets the input identify the bound property, as a generated binding would.
        builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => SearchText = value));
        builder.AddComponentParameter(11, "ValueExpression", (Expression<Func<string>>)(() => SearchText));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-lg-4 col-md-12");
        builder.AddAttribute(14, ScopeAttribute);
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "d-inline-flex align-items-center");
        builder.AddAttribute(17, ScopeAttribute);
        builder.OpenComponent<HxButton>(18);
        builder.AddComponentParameter(19, "Text", "Clear");
        builder.AddComponentParameter(20, "Color", (ThemeColor?)ThemeColor.Secondary);
        builder.AddComponentParameter(21, "Outline", (bool?)true);
        // Resets the search and inactive flag together through ClearFilter.
        builder.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilter));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "mt-3");
        builder.AddAttribute(25, ScopeAttribute);
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "position-relative");
        builder.AddAttribute(28, ScopeAttribute);

        builder.OpenComponent<TelerikLoaderContainer>(29);
        // Bound to _initialLoad, so the overlay shows only until the first read completes; later
        // reads and rebinds show no overlay from here.
        builder.AddComponentParameter(30, "Visible", _initialLoad);
        builder.AddComponentParameter(31, "Text", "Please wait...");
        builder.CloseComponent();

        builder.OpenComponent<TelerikGrid<DogGridModel>>(32);
        builder.AddComponentParameter(33, "Class", "defaultgridheight");
        builder.AddComponentParameter(34, "Sortable", true);
        builder.AddComponentParameter(35, "Pageable", true);
        builder.AddComponentParameter(36, "Groupable", true);
        // Paging happens on the server through ReadItems. With 25 rows per page, page 3 asks for
        // rows 51 to 75.
        builder.AddComponentParameter(37, "PageSize", 25);
        // With OnRead set, the grid holds no data of its own and every page, sort, group or filter
        // change goes through ReadItems.
        builder.AddComponentParameter(38, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
        // Every row gets the same row-hover class; no row is styled differently.
        builder.AddComponentParameter(39, "OnRowRender", new Action<GridRowRenderEventArgs>(row => row.Class = "row-hover"));
        builder.AddComponentParameter(40, "SelectionMode", Telerik.Blazor.GridSelectionMode.None);
        builder.AddComponentParameter(41, "FilterMode", Telerik.Blazor.GridFilterMode.FilterMenu);
        // Page and PageChanged form a two-way binding with CurrentPage, which lets OnFilter move
        // the grid back to page 1.
        builder.AddComponentParameter(42, "Page", CurrentPage);
        builder.AddComponentParameter(43, "PageChanged", EventCallback.Factory.Create<int>(this, (int value) => CurrentPage = value));
        builder.AddAttribute(44, "GridColumns", (RenderFragment)BuildGridColumns);
        // Stores the grid instance so OnFilter can call Rebind on it.
        builder.AddComponentReferenceCapture(45, value => _grid = (TelerikGrid<DogGridModel>)value);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<UserEditModal>(46);
        builder.AddComponentReferenceCapture(47, value => UserEditModal = (UserEditModal)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Each Field string has to match a DogGridModel property name for the grid to sort, group and
    /// filter on that column. Columns with a Template draw their cells through the methods below,
    /// and Class and Sex show the raw value.
    /// </summary>
    private void BuildGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", "JaldezoNumber");
        builder.AddComponentParameter(2, "Title", "JALDEZO ID");
        builder.AddComponentParameter(3, "Width", "120px");
        builder.AddAttribute(4, "Template", (RenderFragment<object>)JaldezoNumberTemplate);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddComponentParameter(6, "Field", "CallName");
        builder.AddComponentParameter(7, "Title", "Call Name");
        builder.AddComponentParameter(8, "Width", "170px");
        builder.AddAttribute(9, "Template", (RenderFragment<object>)CallNameTemplate);
        builder.CloseComponent();

        // Qualifiers has no Field, so the grid has no data member to sort, group or filter it by;
        // its cell is drawn only by QualificationsTemplate.
        builder.OpenComponent<GridColumn>(10);
        builder.AddComponentParameter(11, "Title", "Qualifiers");
        builder.AddComponentParameter(12, "Width", "100px");
        builder.AddAttribute(13, "Template", (RenderFragment<object>)QualificationsTemplate);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(14);
        builder.AddComponentParameter(15, "Field", "Breed");
        builder.AddComponentParameter(16, "Title", "Breed");
        builder.AddComponentParameter(17, "Width", "300px");
        builder.AddAttribute(18, "Template", (RenderFragment<object>)BreedTemplate);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(19);
        builder.AddComponentParameter(20, "Field", "Class");
        builder.AddComponentParameter(21, "Title", "Class");
        builder.AddComponentParameter(22, "Width", "130px");
        // Class can still be sorted and grouped, but its filter menu is turned off.
        builder.AddComponentParameter(23, "Filterable", false);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(24);
        builder.AddComponentParameter(25, "Field", "VerifiedHeight");
        builder.AddComponentParameter(26, "Title", "VH");
        builder.AddComponentParameter(27, "Width", "100px");
        builder.AddAttribute(28, "Template", (RenderFragment<object>)VerifiedHeightTemplate);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(29);
        builder.AddComponentParameter(30, "Field", "Dob");
        builder.AddComponentParameter(31, "Title", "DOB");
        builder.AddComponentParameter(32, "Width", "130px");
        // DOB offers no column filter, and its text is left-aligned.
        builder.AddComponentParameter(33, "Filterable", false);
        builder.AddComponentParameter(34, "TextAlign", (Telerik.Blazor.ColumnTextAlign?)Telerik.Blazor.ColumnTextAlign.Left);
        builder.AddAttribute(35, "Template", (RenderFragment<object>)DobTemplate);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(36);
        builder.AddComponentParameter(37, "Field", "Sex");
        builder.AddComponentParameter(38, "Title", "Sex");
        builder.AddComponentParameter(39, "Width", "90px");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(40);
        builder.AddComponentParameter(41, "Field", "Owner");
        builder.AddComponentParameter(42, "Title", "Owner");
        builder.AddComponentParameter(43, "Width", "250px");
        builder.AddAttribute(44, "Template", (RenderFragment<object>)OwnerTemplate);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(45);
        builder.AddComponentParameter(46, "Field", "Status");
        builder.AddComponentParameter(47, "Title", "Status");
        builder.AddComponentParameter(48, "Width", "130px");
        builder.AddAttribute(49, "Template", (RenderFragment<object>)StatusTemplate);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(50);
        builder.AddComponentParameter(51, "Title", "Actions");
        builder.AddComponentParameter(52, "Width", "75px");
        // Locked keeps the Actions column in place when the grid scrolls sideways.
        builder.AddComponentParameter(53, "Locked", true);
        builder.AddAttribute(54, "Template", (RenderFragment<object>)ActionsTemplate);
        builder.CloseComponent();
    }

    #endregion

    #region Helpers/UI
    private RenderFragment JaldezoNumberTemplate(object grid)
    {
        return builder =>
        {
            // The pattern check draws nothing for a context that is not a DogGridModel, and leaves
            // the cell empty.
            if (grid is DogGridModel model)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "custom-ellipsis hover-link");
                builder.AddAttribute(2, "style", "cursor: pointer;");
                // Clicking the ID opens the same dog edit route as the pencil in the Actions
                // column.
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEdit(model.Id)));
                builder.AddAttribute(4, ScopeAttribute);
                builder.AddContent(5, model.JaldezoNumber);
                builder.CloseElement();
            }
        };
    }

    private RenderFragment CallNameTemplate(object grid)
    {
        return builder =>
        {
            if (grid is DogGridModel model)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "custom-ellipsis");
                builder.AddAttribute(2, ScopeAttribute);
                builder.AddContent(3, model.CallName);
                builder.CloseElement();
            }
        };
    }

    /// <summary>
    /// Renders the three qualification badges for a dog based on the qualifications the dog has achieved for each discipline
    /// </summary>
    /// <param name="grid"></param>
    /// <returns>RenderFragment</returns>
    private RenderFragment QualificationsTemplate(object grid)
    {
        // A direct cast, so this template requires the row context to be a DogGridModel.
        var item = (DogGridModel)grid;
        return builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row justify-content-center");
            // Negative top and bottom margins let the row of badges reach 10px past its box on
            // each side.
            builder.AddAttribute(2, "style", "margin-top:-10px; margin-bottom:-10px;");
            builder.AddAttribute(3, ScopeAttribute);

            // A national invite beats a regional qualification, which beats no badge. A dog with
            // both flags true for Distance Jump shows the invite icon and the invite title.
            IconBase distanceJumpIcon = item.NationalsInviteDistanceJump ? CustomPngIcon.NationsInviteDistanceJump
                : item.QualifiedDistanceJump ? CustomPngIcon.QualifiedRegionalsDistanceJump
                : CustomSvgIcon.BadgeUnearned;
            // The title text is passed to each icon as its title parameter, and the earned titles
            // are prefixed with the row's Season.
            var distanceJumpTitle = item.NationalsInviteDistanceJump ? $"{item.Season} Invite to National Showcase in Distance Jump"
                : item.QualifiedDistanceJump ? $"{item.Season} Qualifier for Regionals in Distance Jump"
                : "Did not qualify for Distance Jump";
            // Gets the qualified class if either flag is set, so both invite and regional badges
            // get the same class. The other two disciplines follow the same rule.
            var distanceJumpCssClass = (!item.NationalsInviteDistanceJump && !item.QualifiedDistanceJump) ? "not-qualified-badge" : "qualified-badge";

            IconBase airRetrieveIcon = item.NationalsInviteAirRetrieve ? CustomPngIcon.NationsInviteAirRetrieve
                : item.QualifiedAirRetrieve ? CustomPngIcon.QualifiedRegionalsAirRetrieve
                : CustomSvgIcon.BadgeUnearned;
            var airRetrieveTitle = item.NationalsInviteAirRetrieve ? $"{item.Season} Invite to National Showcase in Air Retrieve"
                : item.QualifiedAirRetrieve ? $"{item.Season} Qualifier for Regionals in Air Retrieve"
                : "Did not qualify for Air Retrieve";
            var airRetrieveCssClass = (!item.NationalsInviteAirRetrieve && !item.QualifiedAirRetrieve) ? "not-qualified-badge" : "qualified-badge";

            IconBase hydroDashIcon = item.NationalsInviteHydroDash ? CustomPngIcon.NationsInviteHydroDash
                : item.QualifiedHydroDash ? CustomPngIcon.QualifiedRegionalsHydroDash
                : CustomSvgIcon.BadgeUnearned;
            var hydroDashTitle = item.NationalsInviteHydroDash ? $"{item.Season} Invite to National Showcase in Hydro Dash"
                : item.QualifiedHydroDash ? $"{item.Season} Qualifier for Regionals in Hydro Dash"
                : "Did not qualify for Hydro Dash";
            var hydroDashCssClass = (!item.NationalsInviteHydroDash && !item.QualifiedHydroDash) ? "not-qualified-badge" : "qualified-badge";

            // The badges always render in the same order: Distance Jump, Air Retrieve, Hydro Dash.
            builder.OpenComponent<HxIcon>(4);
            builder.AddComponentParameter(5, "CssClass", distanceJumpCssClass);
            builder.AddComponentParameter(6, "Icon", distanceJumpIcon);
            builder.AddComponentParameter(7, "title", distanceJumpTitle);
            builder.CloseComponent();

            builder.OpenComponent<HxIcon>(8);
            builder.AddComponentParameter(9, "CssClass", airRetrieveCssClass);
            builder.AddComponentParameter(10, "Icon", airRetrieveIcon);
            builder.AddComponentParameter(11, "title", airRetrieveTitle);
            builder.CloseComponent();

            builder.OpenComponent<HxIcon>(12);
            builder.AddComponentParameter(13, "CssClass", hydroDashCssClass);
            builder.AddComponentParameter(14, "Icon", hydroDashIcon);
            builder.AddComponentParameter(15, "title", hydroDashTitle);
            builder.CloseComponent();

            builder.CloseElement();
        };
    }

    private RenderFragment BreedTemplate(object grid)
    {
        return builder =>
        {
            if (grid is DogGridModel model)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "custom-ellipsis");
                builder.AddAttribute(2, ScopeAttribute);
                builder.AddContent(3, model.Breed);
                builder.CloseElement();
            }
        };
    }

    private RenderFragment VerifiedHeightTemplate(object grid)
    {
        return builder =>
        {
            // The row must be a DogGridModel here. A true VerifiedHeight draws a centered green
            // check, and false leaves the cell empty.
            if ((grid as DogGridModel).VerifiedHeight)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "d-flex justify-content-center text-success");
                builder.AddAttribute(2, ScopeAttribute);
                builder.OpenComponent<HxIcon>(3);
                builder.AddComponentParameter(4, "Icon", (IconBase)BootstrapIcon.CheckCircleFill);
                builder.CloseComponent();
                builder.CloseElement();
            }
        };
    }

    private RenderFragment DobTemplate(object grid)
    {
        return builder =>
        {
            if (grid is DogGridModel model)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "custom-ellipsis");
                builder.AddAttribute(2, ScopeAttribute);
                // DateOnly.ToString with no format uses the current culture's short date pattern.
                builder.AddContent(3, model.Dob.ToString());
                // Strict comparison with today's local date. A dog born eight years and one day
                // ago gets the star, and one born exactly eight years ago today does not.
                if (model.Dob.AddYears(8) < DateOnly.FromDateTime(DateTime.Now))
                {
                    builder.OpenComponent<HxTooltip>(4);
                    builder.AddComponentParameter(5, "Text", "This dog is a veteran");
                    builder.AddAttribute(6, "ChildContent", (RenderFragment)(tooltipBuilder =>
                    {
                        tooltipBuilder.OpenComponent<HxIcon>(7);
                        tooltipBuilder.AddComponentParameter(8, "Icon", (IconBase)BootstrapIcon.StarFill);
                        tooltipBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
        };
    }

    private RenderFragment OwnerTemplate(object grid)
    {
        return builder =>
        {
            if (grid is DogGridModel model)
            {
                // Only admins get the clickable owner link, which opens the owner's user edit page
                // through AddEditUser.
                if (_isAdmin)
                {
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "custom-ellipsis hover-link");
                    builder.AddAttribute(2, "style", "cursor: pointer;");
                    builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEditUser(model.OwnerId)));
                    builder.AddAttribute(4, ScopeAttribute);
                    builder.AddContent(5, model.Owner);
                    builder.CloseElement();
                    // Returning here stops the plain cell below from also rendering. The two
                    // branches use separate sequence numbers so the renderer treats them as
                    // different frames.
                    return;
                }

                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "custom-ellipsis");
                builder.AddAttribute(8, ScopeAttribute);
                builder.AddContent(9, model.Owner);
                builder.CloseElement();
            }
        };
    }

    private RenderFragment StatusTemplate(object grid)
    {
        return builder =>
        {
            // A direct cast, so this template requires the row context to be a DogGridModel.
            var item = (DogGridModel)grid;
            // A status without an entry here gets the plain (secondary) badge.
            var statusColors = new Dictionary<Jaldezo.Shared.Constants.Enums.DogStatus, ThemeColor>()
            {
                { Jaldezo.Shared.Constants.Enums.DogStatus.Active, ThemeColor.Success },
                { Jaldezo.Shared.Constants.Enums.DogStatus.Inactive, ThemeColor.Danger },
                { Jaldezo.Shared.Constants.Enums.DogStatus.Suspended, ThemeColor.Danger },
                { Jaldezo.Shared.Constants.Enums.DogStatus.Retired, ThemeColor.Dark },
                { Jaldezo.Shared.Constants.Enums.DogStatus.Deceased, ThemeColor.Dark },
                { Jaldezo.Shared.Constants.Enums.DogStatus.Pending, ThemeColor.Warning }
            };

            // The colour map is built anew for every cell render. Inactive and Suspended share
            // Danger, and Retired and Deceased share Dark.
            builder.OpenComponent<HxBadge>(0);
            builder.AddComponentParameter(1, "CssClass", "w-100");
            builder.AddComponentParameter(2, "Type", (BadgeType?)BadgeType.RoundedPill);
            builder.AddComponentParameter(3, "Color", (ThemeColor?)statusColors.GetValueOrDefault(item.Status, ThemeColor.Secondary));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(badgeBuilder =>
            {
                // The badge text comes from GetDisplayAttribute on the status value rather than
                // from the enum name.
                badgeBuilder.AddContent(5, item.Status.GetDisplayAttribute());
            }));
            builder.CloseComponent();
        };
    }

    private RenderFragment ActionsTemplate(object grid)
    {
        return builder =>
        {
            if (grid is DogGridModel model)
            {
                // The hover-target wrapper holds a single tooltip-wrapped pencil icon.
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "hover-target");
                builder.AddAttribute(2, ScopeAttribute);
                builder.OpenComponent<HxTooltip>(3);
                builder.AddComponentParameter(4, "Text", "Edit");
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<HxIcon>(6);
                    tooltipBuilder.AddComponentParameter(7, "Icon", (IconBase)BootstrapIcon.PencilFill);
                    tooltipBuilder.AddComponentParameter(8, "style", "cursor: pointer; margin-left: 10px;");
                    // Clicking the pencil opens the row's dog through the same AddEdit route as
                    // the ID link.
                    tooltipBuilder.AddComponentParameter(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) => AddEdit(model.Id)));
                    tooltipBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
        };
    }
    #endregion

    /// <summary>
    /// Applied to DogsPage itself. Passing false to InteractiveWebAssemblyRenderMode turns
    /// prerendering off, so the page runs only in the browser and its initialization, including the
    /// authentication lookup, is not also run on the server first.
    /// </summary>
    private sealed class InteractiveWebAssemblyWithoutPrerenderAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
    }
}
