/*
 * Shows an authorized, client-only page that lists photos in a paged, sortable Telerik grid and
 * lets users add or edit a photo in a modal, download one file, or request a zip of selected
 * photos by email. The grid pulls each page through ReadItems, which builds a request from the
 * shared Filter state and calls PhotoService. Changing the search text, the inactive flag or
 * closing the modal all go through OnFilter, which resets to page one and rebinds the grid, so the
 * grid calls ReadItems again. The markup is written by hand in BuildRenderTree and its helper
 * methods, using fixed sequence numbers.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Photos;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Photos;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;


namespace Jaldezo.Client.Pages.Photos;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/photos")]
[WebAssemblyRenderMode]
public class PhotosGridPage : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute to every element this page renders, so the page's scoped CSS
    /// selectors match them.
    /// </summary>
    private const string CssScope = "b-ks17ia5738";

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private PhotoService PhotoService { get; set; } = null!;

    [Inject]
    protected IHxMessageBoxService MessageBox { get; set; } = null!;

    [Inject]
    public IJSRuntime JS { get; set; } = null!;
    /// <summary>
    /// Holds the current search text and inactive flag; the SearchText and ShowInactive properties
    /// read and write it, and ClearFilter replaces it.
    /// </summary>
    private PhotoGridFilterModel Filter { get; set; } = new PhotoGridFilterModel();
    /// <summary>
    /// One instance serves every read, so earlier calls can be compared with later keystrokes.
    /// </summary>
    private DebounceHelper DebounceHelper { get; set; } = new DebounceHelper();
    /// <summary>
    /// Kept in step with the grid through SelectedItemsChanged; it drives the download button's
    /// count and its Disabled state.
    /// </summary>
    private IEnumerable<PhotoGridModel> SelectedPhotos { get; set; } = Enumerable.Empty<PhotoGridModel>();
    private PhotosEditModal PhotosEditModal { get; set; } = null!;
    /// <summary>
    /// Set by the reference capture in RenderCardBody, so it stays null until the grid has rendered
    /// once.
    /// </summary>
    private TelerikGrid<PhotoGridModel> _grid;
    /// <summary>
    /// Keeps the loader overlay visible until the first read has finished; it is never set back to
    /// true.
    /// </summary>
    private bool _initialLoad = true;

    protected override Task OnAfterRenderAsync(bool firstRender)
    {
        return base.OnAfterRenderAsync(firstRender);
    }

    protected override async Task OnParametersSetAsync()
    {
    }

    /// <summary>
    /// The grid calls this for every page, sort or rebind, and args.Request carries the grid's own
    /// paging and sort state.
    /// </summary>
    private async Task ReadItems(GridReadEventArgs args)
    {
        // This is to debounce the searchbox so it doesn't fire off API calls 
        // on each key press.  It prevents search results rendering out of order.
        if (await DebounceHelper.DebounceAsync(SearchText, 0, 300))
            return;

        // Built fresh on each read rather than reusing Filter; because the SearchText getter maps
        // null to "", the request never carries a null search string.
        PhotoGridFilterModel filter = new()
        {
            SearchText = SearchText,
            DataSourceRequest = args.Request,
            ShowInactive = ShowInactive
        };

        var result = await PhotoService.GetGrid(filter);
        // Copies the service result into args so the grid shows the rows and the total count.
        result.ToTelerikDataClientResult(args);
        
        // Runs only after a read that got past the debounce, so a read abandoned there leaves the
        // loader showing.
        _initialLoad = false;
    }
    /// <summary>
    /// A null id is passed from the Add Photo button, while grid cells pass the id of an existing
    /// photo.
    /// </summary>
    private async Task AddEditAsync(string? id = null)
    {
        // The modal reference is captured only once it has rendered, so a click that comes before
        // that does nothing.
        if (PhotosEditModal == null)
        {
            return;
        }

        await PhotosEditModal.AddEditAsync(id);
    }

    private async Task OnRowClick(GridRowClickEventArgs obj)
    {
        if (PhotosEditModal == null)
        {
            return;
        }

        // Ignores any row whose item is not a PhotoGridModel.
        if (obj.Item is not PhotoGridModel org)
            return;
        await PhotosEditModal.AddEditAsync(org.Id);
    }

    /// <summary>
    /// Loads the full photo record to get its original file name and URL, then asks a script
    /// function named DownloadFile in the page to save it; that function must be defined in the
    /// page's JavaScript or the call throws.
    /// </summary>
    private async Task DownloadAsync(string id)
    {
        var result = await PhotoService.GetById(id);

        await JS.InvokeAsync<object>("DownloadFile", result.OriginalFileName, result.Url);
    }

    private async Task DownloadSelectedPhotosAsync()
    {
      // Sends only the ids of the selected rows; for example, with three rows ticked, the header
      // reads Download (3) and PhotoIds holds those three ids. The zip is not returned here, so
      // the user is told to wait for an email.
      await PhotoService.EmailZip(new PhotoZipModel() 
      { 
          PhotoIds = SelectedPhotos.Select(m => m.Id).ToList()
      });
      await MessageBox.ShowAsync("Request Sent", "You should receive an email shortly with a download link.");

      return;
    }
      

    /// <summary>
    /// Because the grid calls this through an EventCallback bound to this page, the page re-renders
    /// afterwards and the Download header shows the new count.
    /// </summary>
    private void OnSelect(IEnumerable<PhotoGridModel> selectionList)
    {
        SelectedPhotos = selectionList;
    }

    /// <summary>
    /// Setting this from the UI triggers a rebind at once; the debounce inside ReadItems is what
    /// spaces out the requests.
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
    /// Going back to page 1 keeps a smaller filtered result from leaving the grid on a page that no
    /// longer exists. This needs _grid to have been captured.
    /// </summary>
    private void OnFilter()
    {
        _grid.CurrentPage = 1;
        _grid.Rebind();
    }

    public void ClearFilter()
    {
        // Replacing the model resets both search text and inactive flag to the model's defaults in
        // one step before the reload.
        Filter = new PhotoGridFilterModel();
        OnFilter();
    }

    /// <summary>
    /// Sequence numbers are fixed literals that Blazor's diff uses to match frames between renders,
    /// so each must stay unique and unchanged within its builder. Editing one part of the tree
    /// should not renumber the rest.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<AuthorizeView>(2);
            layout.AddComponentParameter(3, "Policy", "Any User");
            // The authentication state is not used; an authorized user simply gets the page body
            // from RenderAuthorized.
            layout.AddAttribute(4, "Authorized", (RenderFragment<AuthenticationState>)(authContext => RenderAuthorized));
            // Users who fail the "Any User" policy are sent to the login redirect component
            // instead of seeing the page.
            layout.AddAttribute(115, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => notAuthorized =>
            {
                notAuthorized.OpenComponent<RedirectToLogin>(116);
                notAuthorized.CloseComponent();
            }));
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderAuthorized(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EnvironmentPageTitle>(5);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(7, "Manage Photos - ");
            title.AddContent(8, "JALDEZO");
        }));
        builder.CloseComponent();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row");
        builder.AddAttribute(12, CssScope);
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "col-md");
        builder.AddAttribute(15, CssScope);
        builder.OpenComponent<HxCard>(16);
        // The card's header and body come from separate methods so each fragment is built on its
        // own when the card renders it.
        builder.AddAttribute(17, "HeaderTemplate", (RenderFragment)RenderCardHeader);
        builder.AddAttribute(28, "BodyTemplate", (RenderFragment)RenderCardBody);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "d-flex w-100 justify-content-between");
        builder.AddAttribute(20, CssScope);
        builder.AddMarkupContent(21, "<h5 class=\"mb-0\" " + CssScope + ">Photo Management</h5>");
        builder.OpenComponent<HxButton>(22);
        builder.AddComponentParameter(23, "Size", (ButtonSize?)ButtonSize.Small);
        builder.AddComponentParameter(24, "Color", (ThemeColor?)ThemeColor.Primary);
        builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ => await AddEditAsync(null)));
        builder.AddComponentParameter(26, "Icon", (IconBase)BootstrapIcon.Paperclip);
        builder.AddComponentParameter(27, "Text", "Add Photo");
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderCardBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "mt-3");
        builder.AddAttribute(31, CssScope);
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "position-relative");
        builder.AddAttribute(34, CssScope);

        builder.OpenComponent<TelerikLoaderContainer>(35);
        // Bound to _initialLoad, so the overlay covers the grid only until the first completed
        // read.
        builder.AddComponentParameter(36, "Visible", _initialLoad);
        builder.AddComponentParameter(37, "Text", "Please wait...");
        builder.CloseComponent();

        builder.OpenComponent<TelerikGrid<PhotoGridModel>>(39);
        builder.AddComponentParameter(40, "Class", "photogridheight");
        builder.AddComponentParameter(41, "Sortable", true);
        builder.AddComponentParameter(42, "Pageable", true);
        builder.AddComponentParameter(43, "Groupable", false);
        builder.AddComponentParameter(44, "PageSize", 25);
        // All data comes through this callback, so the grid itself holds no data source and
        // refreshes only when it calls ReadItems.
        builder.AddComponentParameter(45, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
        builder.AddComponentParameter(46, "OnRowRender", new Action<GridRowRenderEventArgs>(row => row.Class = "row-hover"));
        builder.AddComponentParameter(47, "SelectionMode", GridSelectionMode.Multiple);
        // SelectedItems and SelectedItemsChanged form a two-way binding with SelectedPhotos
        // through OnSelect.
        builder.AddComponentParameter(48, "SelectedItems", SelectedPhotos);
        builder.AddComponentParameter(49, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<PhotoGridModel>>(this, OnSelect));
        builder.AddComponentParameter(50, "FilterMode", GridFilterMode.FilterMenu);
        builder.AddAttribute(51, "GridColumns", (RenderFragment)RenderGridColumns);
        // Reference captures must follow all parameters of the component, which is why this comes
        // after GridColumns.
        builder.AddComponentReferenceCapture(110, value => _grid = (TelerikGrid<PhotoGridModel>)value);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<PhotosEditModal>(112);
        // Closing the modal reloads from page 1, so edits or new photos appear without a manual
        // refresh.
        builder.AddComponentParameter(113, "OffCanvasClosed", EventCallback.Factory.Create(this, OnFilter));
        builder.AddComponentReferenceCapture(114, value => PhotosEditModal = (PhotosEditModal)value);
        builder.CloseComponent();
    }

    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridCheckboxColumn>(52);
        builder.AddComponentParameter(53, "Width", "130px");
        builder.AddComponentParameter(54, "HeaderClass", "text-center");
        builder.AddAttribute(55, "HeaderTemplate", (RenderFragment)(header =>
        {
            // Rebuilt on each render; with nothing selected it reads Download (0) and the button
            // below is disabled.
            string downloadText = $"Download ({SelectedPhotos.Count()})";
            header.OpenComponent<HxButton>(56);
            header.AddComponentParameter(57, "Text", downloadText);
            header.AddComponentParameter(58, "Color", (ThemeColor?)ThemeColor.Secondary);
            header.AddComponentParameter(59, "Outline", (bool?)true);
            header.AddComponentParameter(60, "Size", (ButtonSize?)ButtonSize.Small);
            header.AddComponentParameter(61, "Disabled", SelectedPhotos.Count() == 0);
            header.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => DownloadSelectedPhotosAsync()));
            header.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(64);
        builder.AddComponentParameter(65, "Field", nameof(PhotoGridModel.Url));
        builder.AddComponentParameter(66, "Title", "Photo");
        builder.AddComponentParameter(67, "Width", "150px;");
        builder.AddAttribute(68, "Template", (RenderFragment<object>)(context => cell =>
        {
            // A direct cast, unlike the other columns, which skip any item that is not a
            // PhotoGridModel.
            var photo = (PhotoGridModel)context;
            cell.OpenElement(69, "img");
            cell.AddAttribute(70, "src", photo.Url);
            cell.AddAttribute(71, "class", "rounded img-fluid");
            cell.AddAttribute(72, "title", photo.OriginalFileName);
            cell.AddAttribute(73, CssScope);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(75);
        builder.AddComponentParameter(76, "Field", nameof(PhotoGridModel.OriginalFileName));
        builder.AddComponentParameter(77, "Title", "File Name");
        builder.AddComponentParameter(78, "Width", "200px");
        builder.AddAttribute(79, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is not PhotoGridModel model)
                return;
            cell.OpenElement(80, "div");
            cell.AddAttribute(81, "class", "custom-ellipsis hover-link");
            cell.AddAttribute(82, "style", "cursor: pointer;");
            // Clicking the file name opens the same edit modal as the pencil icon.
            cell.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEditAsync(model.Id)));
            cell.AddAttribute(84, CssScope);
            cell.AddContent(85, model.OriginalFileName);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(87);
        builder.AddComponentParameter(88, "Title", "Actions");
        builder.AddComponentParameter(89, "Width", "100px");
        // Locked keeps the action icons in view when the grid scrolls sideways.
        builder.AddComponentParameter(90, "Locked", true);
        builder.AddAttribute(91, "Template", (RenderFragment<object>)(context => cell =>
        {
            if (context is not PhotoGridModel model)
                return;
            cell.OpenElement(92, "div");
            cell.AddAttribute(93, "class", "hover-target");
            cell.AddAttribute(94, CssScope);

            cell.OpenComponent<HxTooltip>(95);
            cell.AddComponentParameter(96, "Text", "Edit this photo");
            cell.AddAttribute(97, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<HxIcon>(98);
                tooltip.AddComponentParameter(99, "Icon", (IconBase)BootstrapIcon.PencilFill);
                tooltip.AddComponentParameter(100, "style", "cursor: pointer; margin-left: 10px;");
                // Each icon's handler captures this row's model, so the id passed is the id of the
                // row it was rendered in.
                tooltip.AddComponentParameter(101, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEditAsync(model.Id)));
                tooltip.CloseComponent();
            }));
            cell.CloseComponent();

            cell.OpenComponent<HxTooltip>(103);
            cell.AddComponentParameter(104, "Text", "Download photo");
            cell.AddAttribute(105, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<HxIcon>(106);
                tooltip.AddComponentParameter(107, "Icon", (IconBase)BootstrapIcon.Download);
                tooltip.AddComponentParameter(108, "style", "cursor: pointer; margin-left: 10px;");
                tooltip.AddComponentParameter(109, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => DownloadAsync(model.Id)));
                tooltip.CloseComponent();
            }));
            cell.CloseComponent();

            cell.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Used as the page's render mode attribute; with prerender turned off, the page is never
    /// rendered on the server first and runs only in the browser under WebAssembly.
    /// </summary>
    private sealed class WebAssemblyRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
