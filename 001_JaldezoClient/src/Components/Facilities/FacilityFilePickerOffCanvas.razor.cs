/*
 * Shows a bottom offcanvas with a multi-select grid of one facility's files, lets the user tick
 * which of those files link to an event, and saves the links. A parent calls AddEditFiles with an
 * event id. That call stores the id, flags the saved links for reloading and shows the offcanvas
 * once rendering has captured its reference. The grid pulls rows through ReadItemsFiles, which
 * ties the ticks to the rows of that read, and OnSelect records the user's changes in the shared
 * _selectedFiles field, which goes back to the grid as its selection. Save sends the ticked file
 * ids for the stored event and, on a success status, runs the same close path as the Close button
 * and the offcanvas's own closed event.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Facilities;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Facilities;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Components.Facilities
{
    [Layout(typeof(MainLayout))]
    [FacilityFilePickerOffCanvas.WebAssemblyNoPrerenderAttribute]
    public partial class FacilityFilePickerOffCanvas : ComponentBase
    {
        #region Services
        [Inject]
        private EventService EventService { get; set; } = null!;

        [Inject]
        private FacilityFilesService FacilityFilesService { get; set; } = null!;
        #endregion Services

        #region Parameters
        /// <summary>
        /// Scopes every grid read to this facility, because each ReadItemsFiles call copies it into
        /// the filter.
        /// </summary>
        [Parameter]
        public string FacilityId { get; set; } = null!;

        /// <summary>
        /// Raised after the offcanvas is hidden, whether by the Close button, after a successful
        /// save or by the offcanvas's own closed event.
        /// </summary>
        [Parameter]
        public EventCallback ModalClosed { get; set; }
        #endregion Parameters

        #region Properties
        /// <summary>
        /// Set by the reference capture in BuildRenderTree and null until the first render, so
        /// AddEditFiles and HandleCloseClick skip it before then.
        /// </summary>
        private HxOffcanvas? _facilityFilePickerModal;

        private TelerikGrid<FacilityFileGridModel>? _gridFiles;

        /// <summary>
        /// Set by AddEditFiles and null until then; loading the saved links and saving both use it.
        /// </summary>
        private string _eventId { get; set; } = null!;

        /// <summary>
        /// True while the attach request runs; the Save button is disabled for that time.
        /// </summary>
        private bool _saving { get; set; }

        /// <summary>
        /// Current ticks, shared by the read, select and save paths and passed to the grid as
        /// SelectedItems on each render.
        /// </summary>
        private IEnumerable<FacilityFileGridModel> _selectedFiles { get; set; } = Enumerable.Empty<FacilityFileGridModel>();
        /// <summary>
        /// Drives the loader overlay; it is cleared after the first grid read and never set back,
        /// so reopening shows no overlay.
        /// </summary>
        private bool _initialLoad = true;
        /// <summary>
        /// When true, the next grid read takes its ticks from the event's stored links instead of
        /// the current ticks.
        /// </summary>
        private bool _loadSavedSelection = true;
        private int CurrentFilesPage { get; set; } = 1;
        #endregion Properties

        #region Events
        protected override async Task OnParametersSetAsync()
        {
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
        }
        #endregion Events

        #region Methods
        /// <summary>
        /// Fetches the files already linked to _eventId and ticks the rows of gridData whose Id
        /// matches a linked FacilityFileId, dropping linked files that are not in gridData.
        /// Example: links A and C with rows A and B give a selection of A only.
        /// </summary>
        private async Task SelectCurrentItems(List<FacilityFileGridModel> gridData)
        {
            var currentFacilityFiles = await EventService.GetEventFacilityFiles(_eventId);

            var currentFacilityFileIds = currentFacilityFiles.Select(m => m.FacilityFileId).ToList();

            var currentFilesSelected = gridData.Where(m => currentFacilityFileIds.Contains(m.Id)).ToList();

            _selectedFiles = currentFilesSelected;
        }

        private async Task ReadItemsFiles(GridReadEventArgs args) 
        {
            // The grid's own request (sort and the like) travels with the facility id, so the
            // service answers that request for this facility alone.
            var filter = new FacilityFileGridFilterModel
            {
                FacilityId = FacilityId,
                DataSourceRequest = args.Request
            };

            var data = await FacilityFilesService.GetGrid(filter);

            // Ticks are computed per page, from this call's rows only: the first read after
            // opening takes the event's linked files, later reads keep the user's ticks. A ticked
            // file on a page that was never read stays unticked, and _selectedFiles is replaced
            // with that partial set.
            if (_loadSavedSelection)
            {
                await SelectCurrentItems(data.CurrentPageData);
                // Cleared once the saved links are applied, so a later sort keeps what the user
                // ticked instead of reloading the stored links.
                _loadSavedSelection = false;
            }
            else
            {
                var selectedIds = _selectedFiles.Select(m => m.Id).ToList();
                // Keeps the user's ticks only for rows in this read: ticks A and C with rows C and
                // D leave only C.
                _selectedFiles = data.CurrentPageData.Where(m => selectedIds.Contains(m.Id)).ToList();
            }

            data.ToTelerikDataClientResult(args);

            _initialLoad = false;
        }

        private async Task OnSelect(IEnumerable<FacilityFileGridModel> selectionList)
        {
            // Stores the grid's new selection exactly as the grid reports it, with no filtering.
            _selectedFiles = selectionList;
        }
        #endregion Methods

        #region Public Methods
        /// <summary>
        /// Entry point for a parent, called through a component reference; before the first render
        /// it stores the id and flag but shows nothing.
        /// </summary>
        public async Task AddEditFiles(string eventId)
        {
            _eventId = eventId;
            // Makes the next read start again from this event's stored links rather than from the
            // ticks left by the previous opening.
            _loadSavedSelection = true;

            if (_facilityFilePickerModal is not null)
            {
                await _facilityFilePickerModal.ShowAsync();
            }
        }
        #endregion Public Methods

        #region Events
        private async Task SaveAndClose()
        {
            // Set before the first await, so the re-render Blazor does when the handler yields
            // shows Save disabled while the request runs.
            _saving = true;

            var result = await EventService.AttachFacilityFiles(_eventId, _selectedFiles.Select(m => m.Id).ToList());

            // On a non-success status the offcanvas stays open with its ticks intact, and the Save
            // button is enabled again below.
            if (result.HttpResponseMessage.IsSuccessStatusCode)
            {
                await HandleCloseClick();
            }

            _saving = false;
        }

        private async Task HandleCloseClick()
        {
            // There is nothing to hide before the reference capture has run.
            if (_facilityFilePickerModal is null)
            {
                return;
            }

            await _facilityFilePickerModal.HideAsync();

            // Invoked only after the hide has been awaited, so the parent reacts once the panel is
            // gone.
            await ModalClosed.InvokeAsync();
        }
        #endregion Events

        #region Rendering
        /// <summary>
        /// Emitted as raw markup ahead of the offcanvas on every render; the fullscreenoffcanvas
        /// rule sets the panel height to 90vh and matches the CssClass passed below.
        /// </summary>
        private const string OffcanvasStyles =
            "<style>\n" +
            "    .grid-row-highlight {\n" +
            "        background-color: gainsboro !important;\n" +
            "    }\n\n" +
            "    .fullscreenoffcanvas.offcanvas, .fullscreenoffcanvas.offcanvas-xxl, .fullscreenoffcanvas.offcanvas-xl, .fullscreenoffcanvas.offcanvas-lg, .fullscreenoffcanvas.offcanvas-md, .fullscreenoffcanvas.offcanvas-sm {\n" +
            "        --bs-offcanvas-height: 90vh !important;\n" +
            "    }\n" +
            "</style>\n\n";

        /// <summary>
        /// Sequence numbers are fixed literals, unique across this method and its fragment methods;
        /// Blazor diffing matches frames by them, so new frames need fresh constant numbers, not
        /// computed ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, OffcanvasStyles);

            builder.OpenComponent<HxOffcanvas>(1);
            builder.AddComponentParameter(2, "CssClass", "fullscreenoffcanvas");
            builder.AddComponentParameter(3, "Placement", (OffcanvasPlacement?)OffcanvasPlacement.Bottom);
            builder.AddComponentParameter(4, "Size", (OffcanvasSize?)OffcanvasSize.Large);
            // The offcanvas's own closed event runs the same handler as the Close button, so both
            // routes raise ModalClosed.
            builder.AddComponentParameter(5, "OnClosed", EventCallback.Factory.Create(this, HandleCloseClick));
            builder.AddComponentParameter(6, "ShowCloseButton", (bool?)false);
            // With a static backdrop, a click outside the panel does not close it.
            builder.AddComponentParameter(7, "Backdrop", (OffcanvasBackdrop?)OffcanvasBackdrop.Static);
            builder.AddAttribute(8, "HeaderTemplate", (RenderFragment)(header =>
            {
                header.AddMarkupContent(9, "<h5 class=\"mb-0\">File Picker</h5>");
            }));
            builder.AddAttribute(10, "BodyTemplate", (RenderFragment)RenderBody);
            builder.AddAttribute(67, "FooterTemplate", (RenderFragment)RenderFooter);
            // This capture is what makes AddEditFiles and HandleCloseClick able to show and hide
            // the panel.
            builder.AddComponentReferenceCapture(86, value => _facilityFilePickerModal = (HxOffcanvas)value);
            builder.CloseComponent();
        }

        private void RenderBody(RenderTreeBuilder body)
        {
            body.OpenElement(11, "div");
            body.AddAttribute(12, "class", "row");
            body.OpenElement(13, "div");
            body.AddAttribute(14, "class", "col-md");

            body.OpenComponent<HxCard>(15);
            body.AddAttribute(16, "HeaderTemplate", (RenderFragment)(cardHeader =>
            {
                cardHeader.AddMarkupContent(17, "<div class=\"d-flex w-100 justify-content-between\"><h5 class=\"mb-0\">Facility Files</h5></div>");
            }));
            body.AddAttribute(18, "BodyTemplate", (RenderFragment)RenderFilesGrid);
            body.CloseComponent();

            body.CloseElement();
            body.CloseElement();
        }

        private void RenderFilesGrid(RenderTreeBuilder card)
        {
            card.OpenElement(19, "div");
            card.AddAttribute(20, "class");
            card.OpenElement(21, "div");
            card.AddAttribute(22, "class", "position-relative");

            card.OpenComponent<TelerikLoaderContainer>(23);
            // The overlay is shown only until the first read finishes.
            card.AddComponentParameter(24, "Visible", _initialLoad);
            card.AddComponentParameter(25, "Text", "Please wait...");
            card.CloseComponent();

            card.OpenComponent<TelerikGrid<FacilityFileGridModel>>(27);
            card.AddComponentParameter(28, "Class", "eventfacilityfilesgridheight");
            card.AddComponentParameter(29, "Sortable", true);
            card.AddComponentParameter(30, "Pageable", false);
            card.AddComponentParameter(31, "Groupable", false);
            card.AddComponentParameter(32, "PageSize", 25);
            // With OnRead and no Data parameter, the grid asks ReadItemsFiles for rows on each
            // load or sort.
            card.AddComponentParameter(33, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItemsFiles));
            card.AddComponentParameter(34, "OnRowRender", (Action<GridRowRenderEventArgs>)(obj => obj.Class = "row-hover"));
            card.AddComponentParameter(35, "SelectionMode", GridSelectionMode.Multiple);
            // Passing the field on each render keeps the grid's ticks in step with whatever
            // ReadItemsFiles or OnSelect last stored.
            card.AddComponentParameter(36, "SelectedItems", _selectedFiles);
            card.AddComponentParameter(37, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<FacilityFileGridModel>>(this, OnSelect));
            card.AddComponentParameter(38, "FilterMode", GridFilterMode.None);
            card.AddAttribute(39, "GridColumns", (RenderFragment)RenderGridColumns);
            card.AddComponentReferenceCapture(66, value => _gridFiles = (TelerikGrid<FacilityFileGridModel>)value);
            card.CloseComponent();

            card.CloseElement();
            card.CloseElement();
        }

        private void RenderGridColumns(RenderTreeBuilder columns)
        {
            // This checkbox column gives the multi-select ticks that flow into
            // SelectedItemsChanged and then OnSelect.
            columns.OpenComponent<GridCheckboxColumn>(40);
            columns.AddComponentParameter(41, "Width", "100px");
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(43);
            columns.AddComponentParameter(44, "Field", "Name");
            columns.AddComponentParameter(45, "Title", "Name");
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(47);
            columns.AddComponentParameter(48, "Field", "IsRequiredForRegistration");
            columns.AddComponentParameter(49, "Title", "Required on Registration");
            columns.AddComponentParameter(50, "TextAlign", (ColumnTextAlign?)ColumnTextAlign.Center);
            columns.AddComponentParameter(51, "Width", "200px");
            columns.AddAttribute(52, "Template", (RenderFragment<object>)(context => cell =>
            {
                // The cast expects the row model; a false value leaves the cell empty, and only
                // true shows the green Required badge.
                if (((FacilityFileGridModel)context).IsRequiredForRegistration)
                {
                    cell.OpenComponent<HxBadge>(53);
                    cell.AddComponentParameter(54, "Type", (BadgeType?)BadgeType.RoundedPill);
                    cell.AddComponentParameter(55, "CssClass", "w-100");
                    cell.AddComponentParameter(56, "Color", (ThemeColor?)ThemeColor.Success);
                    cell.AddAttribute(57, "ChildContent", (RenderFragment)(badge => badge.AddContent(58, "Required")));
                    cell.CloseComponent();
                }
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(60);
            columns.AddComponentParameter(61, "Field", "FileSize");
            columns.AddComponentParameter(62, "Title", "Size");
            columns.AddComponentParameter(63, "Width", "100px");
            columns.AddAttribute(64, "Template", (RenderFragment<object>)(context => cell =>
            {
                // Because of as and ?., a row that is not the model gives a null size, which
                // GetValueOrDefault turns into 0 before formatting.
                var file = context as FacilityFileGridModel;
                cell.AddContent(65, FileHelper.FormatFileSize((file?.FileSize).GetValueOrDefault()));
            }));
            columns.CloseComponent();
        }

        private void RenderFooter(RenderTreeBuilder footer)
        {
            footer.OpenElement(68, "div");
            footer.AddAttribute(69, "class", "w-100");
            footer.OpenElement(70, "div");
            footer.AddAttribute(71, "style", "float: right;");

            footer.OpenComponent<HxButton>(72);
            footer.AddComponentParameter(73, "CssClass", "me-1");
            footer.AddComponentParameter(74, "Color", (ThemeColor?)ThemeColor.Secondary);
            footer.AddComponentParameter(75, "Text", "Close");
            footer.AddComponentParameter(76, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
            footer.AddComponentParameter(77, "Size", (ButtonSize?)ButtonSize.Small);
            footer.CloseComponent();

            footer.OpenComponent<HxButton>(79);
            footer.AddComponentParameter(80, "Color", (ThemeColor?)ThemeColor.Primary);
            footer.AddComponentParameter(81, "Text", "Save");
            // Disabled while _saving is true, to block a second save while one is still running.
            footer.AddComponentParameter(82, "Enabled", (bool?)!_saving);
            footer.AddComponentParameter(83, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAndClose));
            footer.AddComponentParameter(84, "Size", (ButtonSize?)ButtonSize.Small);
            footer.AddComponentParameter(85, "Icon", BootstrapIcon.Floppy);
            footer.CloseComponent();

            footer.CloseElement();
            footer.CloseElement();
        }

        /// <summary>
        /// Makes the component run interactively in WebAssembly with prerendering off (the false
        /// argument), applied through the attribute on the class.
        /// </summary>
        private sealed class WebAssemblyNoPrerenderAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
        }
        #endregion Rendering
    }
}
