/*
 * Lists vet excuse notes in a Telerik grid that loads each page from VetNoteService, building its
 * markup by hand in a render tree. The grid's OnRead event calls ReadItems, which passes a
 * debounce check, builds a filter request from the search text, the show-inactive flag and the
 * grid's own request state, and fills the grid with the service result. Changing either filter
 * value or closing the edit modal resets the page to 1 and rebinds the grid, which raises OnRead
 * again. _isAdmin is worked out from claims in OnParametersSetAsync. It decides whether requests
 * are flagged for non-admins and whether owner names open the user edit page. The Actions column
 * opens the edit modal through the component reference captured while rendering.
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
using Jaldezo.Client.Components.Generic;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.VetNotes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.VetNotes;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.VetNotes;

/// <summary>
/// Requires an authenticated user, and uses the nested attribute at the end of the class to render
/// interactively in WebAssembly with prerendering off.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/VetNotes")]
[VetNotesPage.RenderModeInteractiveWebAssemblyAlways]
public class VetNotesPage : ComponentBase
{
    // injected objects
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private VetNoteService VetNoteService { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    /// <summary>
    /// Despite the member name, this holds the provider itself; OnParametersSetAsync calls its
    /// GetAuthenticationStateAsync method.
    /// </summary>
    [Inject] private AuthenticationStateProvider GetAuthenticationStateAsync { get; set; }
    /// <summary>
    /// Backing store for the SearchText and ShowInactive properties; ClearFilter swaps in a fresh
    /// instance to reset both at once.
    /// </summary>
    private VetNoteGridFilterModel Filter { get; set; } = new();
    /// <summary>
    /// ReadItems asks this helper on every grid read whether the read should be abandoned.
    /// </summary>
    private DebounceHelper DebounceHelper { get; set; } = new();
    /// <summary>
    /// Drives the loader overlay; it only turns false once a read gets past the debounce and calls
    /// the service.
    /// </summary>
    private bool _initialLoad = true;
    /// <summary>
    /// Assigned by reference capture in RenderCardBody, so it is null until the grid first renders;
    /// OnFilter uses ?. for that reason.
    /// </summary>
    private TelerikGrid<VetNoteGridModel> _grid;
    /// <summary>
    /// Set in OnParametersSetAsync; read both when building requests and when rendering owner
    /// cells.
    /// </summary>
    private bool _isAdmin;
    /// <summary>
    /// Two-way bound to the grid's Page, so resetting it here moves the grid back to the first page
    /// on the next render.
    /// </summary>
    private int CurrentPage { get; set; } = 1;
    /// <summary>
    /// Captured in RenderPage and null before the modal has rendered, which is why AddEdit checks
    /// it.
    /// </summary>
    private VetNoteEditModal VetNoteEditModal { get; set; }

    /// <summary>
    /// Only delegates to the base implementation and adds no post-render work.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Runs on every parameter set, so _isAdmin follows the current authentication state; it passes
    /// the AccountType claim type and the two admin account values to HasClaimAnyValue.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        var authState = await GetAuthenticationStateAsync.GetAuthenticationStateAsync();
        var claimsPrincipal = authState.User;
        _isAdmin = claimsPrincipal.Claims.HasClaimAnyValue("AccountType", "Admin", "System Admin");
    }


    /// <summary>
    /// Handles the grid's OnRead: the grid supplies paging, sorting, grouping and filter state in
    /// args.Request, and the result is written back into args.
    /// </summary>
    private async Task ReadItems(GridReadEventArgs args)
    {
        // When the helper says to abort, the method returns without fetching, so the grid keeps
        // its rows and _initialLoad is left as it was.
        var shouldAbort = await DebounceHelper.DebounceAsync(SearchText, 0, 300);
        if (shouldAbort)
        {
            return;
        }

        // Builds a new request from the current property values rather than sending Filter, so the
        // grid's DataSourceRequest travels with the search text and flag.
        var request = new VetNoteGridFilterModel()
        {
            SearchText = this.SearchText,
            DataSourceRequest = args.Request,
            ShowInactive = ShowInactive
        };

        // Only non-admins get IsSecretary set; for admins it keeps the model's default.
        if (!_isAdmin)
        {
            request.IsSecretary = true;
        }

        (await VetNoteService.GetGrid(request)).ToTelerikDataClientResult(args);

        // Cleared after the first completed fetch, which hides the loader from then on.
        _initialLoad = false;
    }

    /// <summary>
    /// The id defaults to null; the Actions column passes the row's Id. The call is skipped if the
    /// modal reference hasn't been captured yet.
    /// </summary>
    private async Task AddEdit(string id = null)
    {
        if (VetNoteEditModal == null)
        {
            return;
        }
        await VetNoteEditModal.AddEdit(id);
    }
    
    /// <summary>
    /// Calls window.open through JS interop with the user edit route built from the id; a null id
    /// leaves the route ending in a slash.
    /// </summary>
    private async Task EditUser(string id = null) 
    {
        await JS.InvokeVoidAsync("open", CancellationToken.None, new object[] { $"/administration/user/edit/{id}" });
    }
    
    /// <summary>
    /// The getter turns null into an empty string, so the debounce helper and the request never
    /// receive null search text.
    /// </summary>
    private string SearchText
    {
        get { return Filter.SearchText ?? ""; }
        // Every assignment, including the one from the search box's ValueChanged, resets the page
        // and rebinds the grid.
        set
        {
            Filter.SearchText = value;
            OnFilter();
        }
    }
    
    /// <summary>
    /// Same pattern as SearchText: the setter writes to Filter and then triggers a reload.
    /// </summary>
    private bool ShowInactive
    {
        get { return Filter.ShowInactive; }
        set
        {
            Filter.ShowInactive = value;
            OnFilter();
        }
    }

    /// <summary>
    /// Resetting to page 1 first means the rebind requests the first page of the new results rather
    /// than the page the user was on, which may no longer exist after filtering.
    /// </summary>
    private void OnFilter()
    {
        CurrentPage = 1;
        _grid?.Rebind();
    }

    /// <summary>
    /// Assigns Filter directly rather than going through the setters, so OnFilter runs once instead
    /// of once per field.
    /// </summary>
    public void ClearFilter()
    {
        Filter = new VetNoteGridFilterModel();
        OnFilter();
    }

    /// <summary>
    /// Wraps the page in TelerikLayout and an AuthorizeView using the "Any User" policy; authorized
    /// users get RenderPage and others are sent to RedirectToLogin. Sequence numbers restart at 0
    /// inside each nested fragment because each fragment has its own builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<AuthorizeView>(0);
            layoutBuilder.AddComponentParameter(1, "Policy", "Any User");
            // The authentication state argument is ignored; the RenderPage method group is used
            // directly as the fragment.
            layoutBuilder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(authContext => RenderPage));
            layoutBuilder.AddAttribute(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => notAuthorizedBuilder =>
            {
                notAuthorizedBuilder.OpenComponent<RedirectToLogin>(0);
                notAuthorizedBuilder.CloseComponent();
            }));
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the page title, a card whose body comes from RenderCardBody, and the edit modal
    /// placed after the card.
    /// </summary>
    private void RenderPage(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EnvironmentPageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(0, "Excuse Notes - ");
            titleBuilder.AddContent(1, "JALDEZO");
        }));
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "col-md");
        builder.OpenComponent<HxCard>(6);
        builder.AddAttribute(7, "HeaderTemplate", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.AddMarkupContent(0, "<div class=\"d-flex w-100 justify-content-between\"><h5 class=\"mb-0\">Excuse Notes</h5></div>");
        }));
        builder.AddAttribute(8, "BodyTemplate", (RenderFragment)RenderCardBody);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<VetNoteEditModal>(9);
        // Reuses OnFilter as the close handler, so closing the modal reloads the grid from page 1
        // and shows any saved changes.
        builder.AddComponentParameter(10, "ModalClosed", EventCallback.Factory.Create(this, OnFilter));
        // Stores the modal instance that AddEdit calls into.
        builder.AddComponentReferenceCapture(11, value => VetNoteEditModal = (VetNoteEditModal)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the search box, the show-inactive checkbox, the Clear button and the grid with its
    /// loader overlay.
    /// </summary>
    private void RenderCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row gy-2");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-lg-8 col-md-12");
        builder.OpenComponent<HxInputText>(4);
        // OnChange commits the text when the input's change event fires rather than on every
        // keystroke, so each committed value causes one reload.
        builder.AddComponentParameter(5, "BindEvent", BindEvent.OnChange);
        builder.AddComponentParameter(6, "Placeholder", "Search Name");
        // Value, ValueChanged and ValueExpression together form a manual two-way binding; the
        // callback goes through the SearchText setter and so triggers OnFilter.
        builder.AddComponentParameter(7, "Value", SearchText);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText = value));
        builder.AddComponentParameter(9, "ValueExpression", (Expression<Func<string>>)(() => SearchText));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-lg-4 col-md-12");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "d-inline-flex align-items-center");
        builder.OpenComponent<HxCheckbox>(14);
        builder.AddComponentParameter(15, "CssClass", "me-4 small text-muted");
        builder.AddComponentParameter(16, "Text", "Show Inactive");
        // Bound the same way as the search box, so toggling the checkbox goes through the
        // ShowInactive setter and reloads the grid.
        builder.AddComponentParameter(17, "Value", ShowInactive);
        builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => ShowInactive = value));
        builder.AddComponentParameter(19, "ValueExpression", (Expression<Func<bool>>)(() => ShowInactive));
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
        builder.OpenComponent<TelerikLoaderContainer>(29);
        // Shown only while _initialLoad is true, i.e. until the first read reaches the service.
        builder.AddComponentParameter(30, "Visible", _initialLoad);
        builder.AddComponentParameter(31, "Text", "Please wait...");
        builder.CloseComponent();
        builder.OpenComponent<TelerikGrid<VetNoteGridModel>>(32);
        builder.AddComponentParameter(33, "Class", "defaultgridheight");
        builder.AddComponentParameter(34, "Sortable", true);
        builder.AddComponentParameter(35, "Pageable", true);
        builder.AddComponentParameter(36, "Groupable", true);
        // The page size of 25 reaches the server inside args.Request in ReadItems.
        builder.AddComponentParameter(37, "PageSize", 25);
        // With OnRead set, the grid does not hold the data itself; every page, sort, filter or
        // group change calls ReadItems.
        builder.AddComponentParameter(38, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
        builder.AddComponentParameter(39, "OnRowRender", (Action<GridRowRenderEventArgs>)(args => args.Class = "row-hover"));
        builder.AddComponentParameter(40, "SelectionMode", GridSelectionMode.None);
        builder.AddComponentParameter(41, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(42, "Page", CurrentPage);
        // Keeps CurrentPage in step with user paging, so OnFilter's reset to 1 is a real change
        // the grid picks up.
        builder.AddComponentParameter(43, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
        builder.AddAttribute(44, "GridColumns", (RenderFragment)RenderGridColumns);
        builder.AddComponentReferenceCapture(45, value => _grid = (TelerikGrid<VetNoteGridModel>)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", nameof(VetNoteGridModel.UserName));
        builder.AddComponentParameter(2, "Title", "Owner");
        builder.AddComponentParameter(3, "Width", "200px");
        // Admins get a clickable owner name that opens the user edit page for the row's UserId;
        // others get plain text. The two branches use different sequence numbers so the diff can
        // tell their elements apart.
        builder.AddAttribute(4, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            var item = (VetNoteGridModel)context;
            if (_isAdmin)
            {
                cellBuilder.OpenElement(0, "div");
                cellBuilder.AddAttribute(1, "class", "custom-ellipsis hover-link");
                cellBuilder.AddAttribute(2, "style", "cursor: pointer;");
                cellBuilder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditUser(item.UserId)));
                cellBuilder.AddContent(4, item.UserName);
                cellBuilder.CloseElement();
                return;
            }
            cellBuilder.OpenElement(5, "div");
            cellBuilder.AddAttribute(6, "class", "custom-ellipsis");
            cellBuilder.AddContent(7, item.UserName);
            cellBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddComponentParameter(6, "Field", nameof(VetNoteGridModel.DogName));
        builder.AddComponentParameter(7, "Title", "Dog Name");
        builder.AddComponentParameter(8, "Width", "200px");
        // Plain text columns share TextCellTemplate, which wraps the selected value in an ellipsis
        // div.
        builder.AddAttribute(9, "Template", TextCellTemplate(item => item.DogName));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(10);
        builder.AddComponentParameter(11, "Field", nameof(VetNoteGridModel.VetName));
        builder.AddComponentParameter(12, "Title", "Vet/Doctor Name");
        builder.AddComponentParameter(13, "Width", "200px");
        builder.AddAttribute(14, "Template", TextCellTemplate(item => item.VetName));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(15);
        builder.AddComponentParameter(16, "Field", nameof(VetNoteGridModel.VetClinic));
        builder.AddComponentParameter(17, "Title", "Clinic Name");
        builder.AddComponentParameter(18, "Width", "200px");
        builder.AddAttribute(19, "Template", TextCellTemplate(item => item.VetClinic));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(20);
        builder.AddComponentParameter(21, "Field", nameof(VetNoteGridModel.Type));
        builder.AddComponentParameter(22, "Title", "Type");
        builder.AddComponentParameter(23, "Width", "100px");
        // Dog and Handler share the primary badge, Other uses secondary, and the badge text comes
        // from the enum's display attribute. Any other value leaves the cell empty.
        builder.AddAttribute(24, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            var type = ((VetNoteGridModel)context).Type;
            switch (type)
            {
                case NoteType.Dog:
                case NoteType.Handler:
                    RenderBadge(cellBuilder, ThemeColor.Primary, type.GetDisplayAttribute());
                    break;
                case NoteType.Other:
                    RenderBadge(cellBuilder, ThemeColor.Secondary, type.GetDisplayAttribute());
                    break;
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(25);
        builder.AddComponentParameter(26, "Field", nameof(VetNoteGridModel.Status));
        builder.AddComponentParameter(27, "Title", "Status");
        builder.AddComponentParameter(28, "Width", "100px");
        // Maps Pending to warning, Rejected to danger and Approved to success, using the enum name
        // as the text. Other values render nothing.
        builder.AddAttribute(29, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            var status = ((VetNoteGridModel)context).Status;
            switch (status)
            {
                case VetNoteStatus.Pending:
                    RenderBadge(cellBuilder, ThemeColor.Warning, status.ToString());
                    break;
                case VetNoteStatus.Rejected:
                    RenderBadge(cellBuilder, ThemeColor.Danger, status.ToString());
                    break;
                case VetNoteStatus.Approved:
                    RenderBadge(cellBuilder, ThemeColor.Success, status.ToString());
                    break;
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(30);
        builder.AddComponentParameter(31, "Title", "Actions");
        builder.AddComponentParameter(32, "Width", "75px");
        // Locked keeps the actions column in place when the grid scrolls horizontally.
        builder.AddComponentParameter(33, "Locked", true);
        builder.AddAttribute(34, "Template", (RenderFragment<object>)(context => cellBuilder =>
        {
            // Renders nothing if the cell context is not a VetNoteGridModel, so the model's Id is
            // only read from a real row.
            if (context is not VetNoteGridModel model)
            {
                return;
            }
            cellBuilder.OpenElement(0, "div");
            cellBuilder.AddAttribute(1, "class", "d-flex flex-row");
            cellBuilder.AddAttribute(2, "style", "gap:10px;");
            cellBuilder.OpenElement(3, "div");
            cellBuilder.AddAttribute(4, "class", "hover-target");
            cellBuilder.OpenComponent<HxTooltip>(5);
            cellBuilder.AddComponentParameter(6, "Text", "Edit");
            cellBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(tooltipBuilder =>
            {
                tooltipBuilder.OpenComponent<HxIcon>(0);
                tooltipBuilder.AddComponentParameter(1, "Icon", (IconBase)BootstrapIcon.PencilFill);
                tooltipBuilder.AddComponentParameter(2, "style", "cursor: pointer; margin-left: 10px;");
                // Clicking the pencil icon opens the edit modal for this row's Id through AddEdit.
                tooltipBuilder.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEdit(model.Id)));
                tooltipBuilder.CloseComponent();
            }));
            cellBuilder.CloseComponent();
            cellBuilder.CloseElement();
            cellBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Static helper that builds a cell template from a field selector. It casts the context to
    /// VetNoteGridModel without checking, and runs the selector once per rendered cell.
    /// </summary>
    private static RenderFragment<object> TextCellTemplate(Func<VetNoteGridModel, string> selector)
    {
        return context => cellBuilder =>
        {
            var item = (VetNoteGridModel)context;
            cellBuilder.OpenElement(0, "div");
            cellBuilder.AddAttribute(1, "class", "custom-ellipsis");
            cellBuilder.AddContent(2, selector(item));
            cellBuilder.CloseElement();
        };
    }

    /// <summary>
    /// Renders a full-width rounded-pill badge. Its sequence numbers are local to the passed
    /// builder, so the same helper serves both the type and the status cells.
    /// </summary>
    private static void RenderBadge(RenderTreeBuilder builder, ThemeColor color, string text)
    {
        builder.OpenComponent<HxBadge>(0);
        builder.AddComponentParameter(1, "Type", (BadgeType?)BadgeType.RoundedPill);
        builder.AddComponentParameter(2, "CssClass", "w-100");
        builder.AddComponentParameter(3, "Color", (ThemeColor?)color);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(badgeBuilder => badgeBuilder.AddContent(0, text)));
        builder.CloseComponent();
    }

    /// <summary>
    /// With prerendering off, the page is never rendered on the server, so the claim check and
    /// first grid read happen in the browser once WebAssembly has loaded.
    /// </summary>
    private sealed class RenderModeInteractiveWebAssemblyAlwaysAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
