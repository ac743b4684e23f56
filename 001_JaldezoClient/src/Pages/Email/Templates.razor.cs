/*
 * Shows a tenant's email templates in a Telerik grid that loads its data through the server, with
 * a search box, a Clear button and an offcanvas editor for adding or changing a template. The
 * render tree is built by hand, and an AuthorizeView decides between the page and a login
 * redirect. The grid's OnRead handler, ReadItems, combines the current search text with the grid's
 * own paging, sorting and filter request and sends both to EmailTemplateService. Search changes,
 * clearing, saving and deleting all call Rebind on the captured grid, which runs ReadItems again.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.EmailTemplates;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Emails;
using System.Linq.Expressions;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Email;

/// <summary>
/// Routes the page at /email/templates and runs it interactively on WebAssembly with no prerender,
/// through the attribute nested at the end of the class.
/// </summary>
[Layout(typeof(MainLayout))]
[Route("/email/templates")]
[Templates.NoPrerenderWebAssemblyRenderMode]
public class Templates : ComponentBase
{
    /// <summary>
    /// Assigned by dependency injection and used only by ReadItems to fetch each grid page.
    /// </summary>
    [Inject] private EmailTemplateService EmailTemplateService { get; set; } = default!;

    /// <summary>
    /// Starts true so the loader covers the grid until the first read completes, and nothing here
    /// sets it back to true.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Filled by the reference capture in RenderCardBody and null until the grid has rendered,
    /// which is why every call on it uses ?.
    /// </summary>
    private TelerikGrid<EmailTemplateViewModel>? _grid;
    /// <summary>
    /// Asked by ReadItems whether a read should be skipped, using the current search text.
    /// </summary>
    private DebounceHelper DebounceHelper { get; set; } = new();

    /// <summary>
    /// Only SearchText is read from this model, and ClearFilter replaces the whole instance.
    /// </summary>
    private EmailTemplateFilterModel Filter { get; set; } = new();
    /// <summary>
    /// Filled by the reference capture in RenderPage, and AddEdit depends on it being set.
    /// </summary>
    EmailTemplateEditOffcanvas? _editOffcanvas;

    /// <summary>
    /// Called by the grid for every page, sort, group or filter change and after each Rebind, so no
    /// item list is kept on the component.
    /// </summary>
    private async Task ReadItems(GridReadEventArgs args)
    {
        // Use DebounceHelper for search input
        if (await DebounceHelper.DebounceAsync(SearchText, 0, 300))
        {
            // An early return leaves args without data for this read and also leaves _isLoading as
            // it was.
            return;
        }

        // Build filter with both search text and grid request
        var filter = new EmailTemplateFilterModel
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request // Native Telerik property used directly
        };

        // Call service
        var result = await EmailTemplateService.GetTemplatesGrid(filter);

        // Convert to Telerik format
        result.ToTelerikDataClientResult(args);

        // Reached only after the service result has been written into args, so the loader hides
        // after the first completed read.
        _isLoading = false;

        return;
    }

    /// <summary>
    /// A null id opens the editor for a new template, and a value opens that template; the id is
    /// passed on unchanged to the offcanvas.
    /// </summary>
    private async Task AddEdit(string? id = null)
    {
        await _editOffcanvas!.AddEdit(id);
    }
    /// <summary>
    /// Rebinding makes the grid call ReadItems again, so a saved template shows up with the current
    /// search and page.
    /// </summary>
    private async Task HandleTemplateSaved()
    {
        _grid?.Rebind();
    }

    /// <summary>
    /// Reloads the grid the same way after a delete so the removed row disappears.
    /// </summary>
    private async Task HandleTemplateDeleted()
    {
        _grid?.Rebind();
    }

    /// <summary>
    /// Bound both ways to the grid's Page and PageChanged parameters, so setting it here moves the
    /// grid and paging in the grid updates it.
    /// </summary>
    private int CurrentPage { get; set; } = 1;

    /// <summary>
    /// The getter turns a null filter value into an empty string for the input and the read, while
    /// the setter stores the value and reloads at once. For example, committing "welcome" sets
    /// Filter.SearchText, resets CurrentPage to 1 and triggers a read.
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

    private void OnFilter()
    {
        // Without this reset, a search typed while on page 3 would request page 3 of a result that
        // may now have fewer pages.
        CurrentPage = 1; // reset to first page when filter changes
        _grid?.Rebind();
    }

    /// <summary>
    /// The new filter model has no search text, so the getter returns "" and the input empties on
    /// the next render before OnFilter reloads.
    /// </summary>
    public void ClearFilter()
    {
        Filter = new EmailTemplateFilterModel();
        OnFilter();
    }

    /// <summary>
    /// Wraps everything in a TelerikLayout and hands the choice to AuthorizeView with the "Tenant
    /// Admin" policy. Authorized users get RenderPage, and everyone else gets RenderRedirect.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<AuthorizeView>(0);
            layout.AddComponentParameter(1, "Policy", "Tenant Admin");
            layout.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(_ => RenderPage));
            layout.AddAttribute(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(_ => RenderRedirect));
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders only the RedirectToLogin component, with no parameters.
    /// </summary>
    private void RenderRedirect(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RedirectToLogin>(0);
        builder.CloseComponent();
    }

    /// <summary>
    /// The offcanvas sits outside the card but inside the authorized content. Its save and delete
    /// callbacks rebind the grid, and its reference is captured for AddEdit.
    /// </summary>
    private void RenderPage(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mb-2");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-md-12");
        builder.OpenComponent<HxCard>(4);
        builder.AddAttribute(5, "HeaderTemplate", (RenderFragment)RenderCardHeader);
        builder.AddAttribute(6, "BodyTemplate", (RenderFragment)RenderCardBody);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<EmailTemplateEditOffcanvas>(7);
        builder.AddComponentParameter(8, "OnSave", EventCallback.Factory.Create(this, HandleTemplateSaved));
        builder.AddComponentParameter(9, "OnDelete", EventCallback.Factory.Create(this, HandleTemplateDeleted));
        builder.AddComponentReferenceCapture(10, value => _editOffcanvas = (EmailTemplateEditOffcanvas)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// The button calls AddEdit with no id, so it always opens the editor for a new template.
    /// </summary>
    private void RenderCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex w-100 justify-content-between");
        builder.AddMarkupContent(2, "<h5 class=\"mb-0\">Email Templates</h5>");
        builder.OpenComponent<HxButton>(3);
        builder.AddComponentParameter(4, "Size", (ButtonSize?)ButtonSize.Small);
        builder.AddComponentParameter(5, "Color", (ThemeColor?)ThemeColor.Primary);
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEdit()));
        builder.AddComponentParameter(7, "Icon", (IconBase)BootstrapIcon.PlusCircle);
        builder.AddComponentParameter(8, "Text", "Add Template");
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Lays out the search input and Clear button in one row, then places the loader overlay and
    /// the grid inside a relatively positioned container so the loader can cover the grid.
    /// </summary>
    private void RenderCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row gy-2");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-12 col-sm-6");
        builder.OpenComponent<HxInputText>(4);
        // OnChange sends the value when the input is committed rather than on every keystroke, so
        // each committed search causes one reload through the SearchText setter.
        builder.AddComponentParameter(5, "BindEvent", BindEvent.OnChange);
        builder.AddComponentParameter(6, "Placeholder", "Search Name or Subject");
        builder.AddComponentParameter(7, "Value", SearchText);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText = value));
        builder.AddComponentParameter(9, "ValueExpression", (Expression<Func<string>>)(() => SearchText));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-12 col-sm-3");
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
        // Tied to _isLoading, so the loader shows only until the first read has finished.
        builder.AddComponentParameter(24, "Visible", _isLoading);
        builder.AddComponentParameter(25, "Text", "Please wait...");
        builder.CloseComponent();

        builder.OpenComponent<TelerikGrid<EmailTemplateViewModel>>(26);
        builder.AddComponentParameter(27, "Height", "calc(100vh - 170px)");
        builder.AddComponentParameter(28, "Sortable", true);
        builder.AddComponentParameter(29, "Pageable", true);
        builder.AddComponentParameter(30, "Groupable", true);
        builder.AddComponentParameter(31, "PageSize", 25);
        // Server-style binding: the grid gets no Data and asks ReadItems for each page of 25 rows.
        builder.AddComponentParameter(32, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
        builder.AddComponentParameter(33, "OnRowRender", (Action<GridRowRenderEventArgs>)(row => row.Class = "row-hover"));
        builder.AddComponentParameter(34, "SelectionMode", GridSelectionMode.None);
        builder.AddComponentParameter(35, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddComponentParameter(36, "Page", CurrentPage);
        builder.AddComponentParameter(37, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
        builder.AddAttribute(38, "GridColumns", (RenderFragment)RenderGridColumns);
        // This is the reference that OnFilter and the save and delete handlers rebind.
        builder.AddComponentReferenceCapture(39, value => _grid = (TelerikGrid<EmailTemplateViewModel>)value);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The Name column opens the editor when clicked, Created By uses the grid's default cell,
    /// Created On shows a local short date, and Actions is a locked column with an edit icon.
    /// </summary>
    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", "Name");
        builder.AddComponentParameter(2, "Title", "Name");
        builder.AddComponentParameter(3, "Width", "200px");
        // The template context is typed as object, and a row that is not an EmailTemplateViewModel
        // renders an empty cell.
        builder.AddAttribute(4, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is EmailTemplateViewModel model)
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "custom-ellipsis hover-link");
                cell.AddAttribute(2, "style", "cursor: pointer;");
                cell.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEdit(model.Id)));
                cell.AddContent(4, model.Name);
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddComponentParameter(6, "Field", "Subject");
        builder.AddComponentParameter(7, "Title", "Subject");
        builder.AddComponentParameter(8, "Width", "200px");
        builder.AddAttribute(9, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is EmailTemplateViewModel model)
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "custom-ellipsis");
                cell.AddContent(2, model.Subject);
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(10);
        builder.AddComponentParameter(11, "Field", "CreatedByUserName");
        builder.AddComponentParameter(12, "Title", "Created By");
        builder.AddComponentParameter(13, "Width", "100px");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(14);
        builder.AddComponentParameter(15, "Field", "CreatedDate");
        builder.AddComponentParameter(16, "Title", "Created On");
        builder.AddComponentParameter(17, "Width", "80px");
        builder.AddAttribute(18, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is EmailTemplateViewModel model)
            {
                cell.OpenElement(0, "span");
                // A null CreatedDate passes null content, so the cell stays empty. Otherwise the
                // stored value is converted to local time first.
                cell.AddContent(1, model.CreatedDate?.ToLocalTime().ToShortDateString());
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(19);
        builder.AddComponentParameter(20, "Title", "Actions");
        builder.AddComponentParameter(21, "Width", "70px");
        // Locked keeps the Actions column in place when the grid scrolls sideways.
        builder.AddComponentParameter(22, "Locked", true);
        builder.AddAttribute(23, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is EmailTemplateViewModel model)
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "hover-target");
                cell.OpenComponent<HxTooltip>(2);
                cell.AddComponentParameter(3, "Text", "Edit Template");
                cell.AddAttribute(4, "ChildContent", (RenderFragment)(tooltip =>
                {
                    tooltip.OpenComponent<HxIcon>(0);
                    tooltip.AddComponentParameter(1, "Icon", (IconBase)BootstrapIcon.PencilFill);
                    tooltip.AddComponentParameter(2, "style", "cursor: pointer; margin-left: 10px;");
                    // Opens the same editor as clicking the name, for this row's id.
                    tooltip.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) => AddEdit(model.Id)));
                    tooltip.CloseComponent();
                }));
                cell.CloseComponent();
                cell.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Turns off prerendering, so the page renders only after the WebAssembly runtime starts in the
    /// browser and not first on the server.
    /// </summary>
    private sealed class NoPrerenderWebAssemblyRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
