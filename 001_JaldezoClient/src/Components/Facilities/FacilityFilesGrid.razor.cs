/*
 * Shows one facility's files in a paged, sortable Telerik grid whose markup is built by hand with
 * RenderTreeBuilder. Each page is loaded from FacilityFilesService through the grid's OnRead
 * callback and filtered by FacilityId. Checked rows are mirrored into SelectedFiles and raised
 * through SelectedFilesChanged. The checkbox header shows a Download button with the selection
 * count, which asks the service to email a zip of the selected ids. Each row has edit, copy-URL
 * and download icons, and closing the off-canvas editor clears the selection and rebinds the grid
 * so it reloads.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Services.Api.Facilities;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Shared.Models.Facilities;
using Jaldezo.Shared.Extensions;
using Microsoft.JSInterop;
using Jaldezo.Client.Helpers;
using Jaldezo.Shared.Models.Photos;

namespace Jaldezo.Client.Components.Facilities;

public class FacilityFilesGrid : ComponentBase
{
    [Inject]
    private FacilityFilesService FacilityFilesService { get; set; } = default!;

    [Inject] protected IHxMessageBoxService MessageBox { get; set; } = default!;

    [Inject]
    protected IHxMessengerService MessengerService { get; set; } = default!;

    [Inject]
    public IJSRuntime JS { get; set; } = default!;

    [Parameter]
    public string FacilityId { get; set; } = default!;

    [Parameter]
    public EventCallback<IEnumerable<FacilityFileGridModel>> SelectedFilesChanged { get; set; } = default!;

    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it is null until the first render
    /// completes; OnFilterFiles checks it before calling Rebind.
    /// </summary>
    private TelerikGrid<FacilityFileGridModel> _gridFiles = default!;

    /// <summary>
    /// Filled by reference capture after render; AddEditFiles returns without doing anything while
    /// it is still null.
    /// </summary>
    private FacilityFileAddEditOffCanvas FacilityFileAddEditOffCanvas { get; set; } = default!;

    private int CurrentFilesPage { get; set; } = 1;

    /// <summary>
    /// Starts empty so the header first reads "Download (0)" with its button disabled.
    /// </summary>
    private IEnumerable<FacilityFileGridModel> SelectedFiles { get; set; } = Enumerable.Empty<FacilityFileGridModel>();

    /// <summary>
    /// Keeps the loader overlay visible until the first OnRead finishes; nothing here sets it back
    /// to true, so later paging, sorting or rebind loads show no overlay.
    /// </summary>
    private bool _initialLoad = true;

    /// <summary>
    /// The grid calls this whenever it needs data, including the first load, paging, sorting and
    /// Rebind. Its request, carrying page and sort state, is sent to the service together with
    /// FacilityId, and the extension receives args, which is where the grid takes its rows and
    /// total from.
    /// </summary>
    private async Task ReadItemsFiles(GridReadEventArgs args)
    {
        var model = new FacilityFileGridFilterModel
        {
            FacilityId = FacilityId,
            DataSourceRequest = args.Request,
        };

        (await this.FacilityFilesService.GetGrid(model)).ToTelerikDataClientResult(args);

        // Set after the await so the overlay stays up until the first page has arrived; because
        // OnRead is bound with this as receiver, Blazor re-renders this component afterwards and
        // the loader hides.
        _initialLoad = false;
    }

    /// <summary>
    /// Bound to the grid's SelectedItemsChanged. Storing the list comes first: the next render
    /// passes it back as SelectedItems, the header counts it, and only then is the parent notified.
    /// </summary>
    private async Task OnSelect(IEnumerable<FacilityFileGridModel> selectionList)
    {
        this.SelectedFiles = selectionList;

        await this.SelectedFilesChanged.InvokeAsync(this.SelectedFiles);
    }

    /// <summary>
    /// Sends just the ids of the selected rows; the zip is emailed rather than downloaded here,
    /// which is why the message box tells the user to expect a link once EmailZip's task completes.
    /// </summary>
    private async Task DownloadSelectedFilesAsync()
    {
        await this.FacilityFilesService.EmailZip(
            new PhotoZipModel
            {
                PhotoIds = this.SelectedFiles.Select(m => m.Id).ToList()
            }
        );

        await this.MessageBox.ShowAsync("Request Sent", "You should receive an email shortly with a download link.");
    }

    public async Task SelectRows(IEnumerable<FacilityFileGridModel> selectedFiles)
    {
        var _ = _gridFiles;
    }

    /// <summary>
    /// Row edit icons call this with the row's Id; it can also be called with no id.
    /// </summary>
    public async Task AddEditFiles(string? id = null)
    {
        if (FacilityFileAddEditOffCanvas == null)
        {
            return;
        }

        await FacilityFileAddEditOffCanvas.AddEdit(FacilityId, id);
    }

    /// <summary>
    /// Fetches the file again by id and hands its OriginalFileName and Url to the page's JavaScript
    /// DownloadFile function.
    /// </summary>
    private async Task DownloadAsync(string? id)
    {
        var file = await this.FacilityFilesService.GetById(id);

        await this.JS.InvokeAsync<object>("DownloadFile", file.OriginalFileName, file.Url);
    }

    /// <summary>
    /// The information toast is added only after the copyText JavaScript call returns.
    /// </summary>
    private async Task CopyUrl(string url)
    {
        await this.JS.InvokeAsync<object>("copyText", url);
        this.MessengerService.AddInformation($"URL copied to clipboard");
    }

    /// <summary>
    /// Clearing SelectedFiles before Rebind means the reloaded grid starts with no rows checked and
    /// the header reads "Download (0)"; Rebind makes the grid call OnRead again.
    /// </summary>
    private void OnFilterFiles()
    {
        this.SelectedFiles = new List<FacilityFileGridModel>();
        this.CurrentFilesPage = 1;

        if (_gridFiles != null)
        {
            this._gridFiles.Rebind();
        }
    }

    /// <summary>
    /// Reloads the list when the editor closes, so added or edited files show up.
    /// </summary>
    private async Task FileModalClosed()
    {
        this.OnFilterFiles();
    }

    /// <summary>
    /// The integers passed to builder calls are render-tree sequence numbers; Blazor matches nodes
    /// between renders by them, so each must be a fixed literal unique to its place in this method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "position-relative");

        builder.OpenComponent<TelerikLoaderContainer>(4);
        // Bound to _initialLoad, so the overlay disappears on the render that follows the first
        // data load.
        builder.AddComponentParameter(5, "Visible", _initialLoad);
        builder.AddComponentParameter(6, "Text", "Please wait...");
        builder.CloseComponent();

        builder.OpenComponent<TelerikGrid<FacilityFileGridModel>>(8);
        builder.AddComponentParameter(9, "Class", "facilityfilesgridheight");
        builder.AddComponentParameter(10, "Sortable", true);
        builder.AddComponentParameter(11, "Pageable", true);
        builder.AddComponentParameter(12, "Groupable", false);
        builder.AddComponentParameter(13, "PageSize", 25);
        builder.AddComponentParameter(14, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItemsFiles));
        builder.AddComponentParameter(15, "OnRowRender", (Action<GridRowRenderEventArgs>)(rowArgs => rowArgs.Class = "row-hover"));
        builder.AddComponentParameter(16, "SelectionMode", GridSelectionMode.Multiple);
        // Hands back the collection the grid last reported, keeping its checkboxes in step with
        // SelectedFiles.
        builder.AddComponentParameter(17, "SelectedItems", SelectedFiles);
        builder.AddComponentParameter(18, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<FacilityFileGridModel>>(this, OnSelect));
        builder.AddComponentParameter(19, "FilterMode", GridFilterMode.None);
        // GridColumns is a RenderFragment, so it is added with AddAttribute and RenderGridColumns
        // builds the columns when the grid renders.
        builder.AddAttribute(20, "GridColumns", (RenderFragment)RenderGridColumns);
        // Captures the grid instance for Rebind; the reference is only set once this render has
        // been applied.
        builder.AddComponentReferenceCapture(88, value => _gridFiles = (TelerikGrid<FacilityFileGridModel>)value);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<FacilityFileAddEditOffCanvas>(90);
        // When the editor reports closing, FileModalClosed resets the selection and reloads the
        // grid.
        builder.AddComponentParameter(91, "ModalClosed", EventCallback.Factory.Create(this, new Func<Task>(FileModalClosed)));
        builder.AddComponentReferenceCapture(92, value => this.FacilityFileAddEditOffCanvas = (FacilityFileAddEditOffCanvas)value);
        builder.CloseComponent();
    }

    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        // This column drives multiple selection, and its header is replaced by the Download
        // button.
        builder.OpenComponent<GridCheckboxColumn>(21);
        builder.AddComponentParameter(22, "Width", "130px");
        builder.AddComponentParameter(23, "HeaderClass", "text-center");
        builder.AddAttribute(24, "HeaderTemplate", (RenderFragment)RenderDownloadHeader);
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(34);
        builder.AddComponentParameter(35, "Field", "Name");
        builder.AddComponentParameter(36, "Title", "Name");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(38);
        builder.AddComponentParameter(39, "Field", "IsRequiredForRegistration");
        builder.AddComponentParameter(40, "Title", "Required on Registration");
        builder.AddComponentParameter(41, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Center);
        builder.AddComponentParameter(42, "Width", "200px");
        // The context arrives as object and is cast to the row model; rows not required for
        // registration get an empty cell.
        builder.AddAttribute(43, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            if (((FacilityFileGridModel)context).IsRequiredForRegistration)
            {
                templateBuilder.OpenComponent<HxBadge>(44);
                templateBuilder.AddComponentParameter(45, "Type", (BadgeType?)BadgeType.RoundedPill);
                templateBuilder.AddComponentParameter(46, "CssClass", "w-100");
                templateBuilder.AddComponentParameter(47, "Color", (ThemeColor?)ThemeColor.Success);
                templateBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(49, "Required")));
                templateBuilder.CloseComponent();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(51);
        builder.AddComponentParameter(52, "Field", "FileSize");
        builder.AddComponentParameter(53, "Title", "Size");
        builder.AddComponentParameter(54, "Width", "100px");
        builder.AddAttribute(55, "Template", (RenderFragment<object>)(context => templateBuilder =>
        {
            var file = (FacilityFileGridModel)context;
            // A null row is formatted as size 0 instead of throwing.
            templateBuilder.AddContent(56, FileHelper.FormatFileSize(file?.FileSize ?? 0));
        }));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(58);
        builder.AddComponentParameter(59, "Title", "Actions");
        builder.AddComponentParameter(60, "Width", "140px");
        builder.AddComponentParameter(61, "Locked", true);
        // Uses as rather than a cast, so a context that isn't a FacilityFileGridModel reaches
        // RenderActions as null and the cell stays empty.
        builder.AddAttribute(62, "Template", (RenderFragment<object>)(context => templateBuilder => RenderActions(templateBuilder, context as FacilityFileGridModel)));
        builder.CloseComponent();
    }

    private void RenderDownloadHeader(RenderTreeBuilder builder)
    {
        // Recounted on every render; for example, three checked rows give "Download (3)". At zero
        // the button is disabled, so no empty zip request can be sent from it.
        var downloadText = $"Download ({SelectedFiles.Count()})";

        builder.OpenElement(25, "div");
        builder.OpenComponent<HxButton>(26);
        builder.AddComponentParameter(27, "Text", downloadText);
        builder.AddComponentParameter(28, "Color", (ThemeColor?)ThemeColor.Secondary);
        builder.AddComponentParameter(29, "Outline", (bool?)true);
        builder.AddComponentParameter(30, "Size", (ButtonSize?)ButtonSize.Small);
        builder.AddComponentParameter(31, "Disabled", SelectedFiles.Count() == 0);
        // The mouse args are discarded; returning the task lets Blazor await
        // DownloadSelectedFilesAsync and re-render afterwards.
        builder.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => DownloadSelectedFilesAsync()));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderActions(RenderTreeBuilder builder, FacilityFileGridModel? model)
    {
        // Handles the null the Actions template passes when the row isn't a FacilityFileGridModel.
        if (model == null)
        {
            return;
        }

        builder.OpenElement(63, "div");
        builder.AddAttribute(64, "class", "hover-target");

        builder.OpenComponent<HxTooltip>(65);
        builder.AddComponentParameter(66, "Text", "Edit this file");
        builder.AddAttribute(67, "ChildContent", (RenderFragment)(tooltipBuilder =>
        {
            tooltipBuilder.OpenComponent<HxIcon>(68);
            tooltipBuilder.AddComponentParameter(69, "Icon", BootstrapIcon.PencilFill);
            tooltipBuilder.AddComponentParameter(70, "style", "cursor: pointer; margin-left: 10px;");
            // Each lambda closes over this row's model, so every icon acts on its own row's Id or
            // Url.
            tooltipBuilder.AddComponentParameter(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEditFiles(model.Id)));
            tooltipBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<HxTooltip>(73);
        builder.AddComponentParameter(74, "Text", "Copy URL");
        builder.AddAttribute(75, "ChildContent", (RenderFragment)(tooltipBuilder =>
        {
            tooltipBuilder.OpenComponent<HxIcon>(76);
            tooltipBuilder.AddComponentParameter(77, "Icon", BootstrapIcon.Link45deg);
            tooltipBuilder.AddComponentParameter(78, "style", "cursor: pointer; margin-left: 10px;");
            tooltipBuilder.AddComponentParameter(79, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => CopyUrl(model.Url)));
            tooltipBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<HxTooltip>(81);
        builder.AddComponentParameter(82, "Text", "Download file");
        builder.AddAttribute(83, "ChildContent", (RenderFragment)(tooltipBuilder =>
        {
            tooltipBuilder.OpenComponent<HxIcon>(84);
            tooltipBuilder.AddComponentParameter(85, "Icon", BootstrapIcon.Download);
            tooltipBuilder.AddComponentParameter(86, "style", "cursor: pointer; margin-left: 10px;");
            tooltipBuilder.AddComponentParameter(87, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => DownloadAsync(model.Id)));
            tooltipBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
