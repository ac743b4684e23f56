/*
 * Shows a searchable, pageable grid of judges inside a card and opens a side editor to add or edit
 * one. The grid loads each page on demand through ReadItems, which builds a filter request from
 * the search text, the two checkboxes, the facility and the grid's own request, then sends it to
 * JudgeService. Every filter setter funnels into OnFilter, which sends the grid back to page one
 * and rebinds it, so any change to the filter reloads the data. When a facility id is given, a
 * checkbox column appears and the checked rows are written back to the server as that facility's
 * full judge list. The grid and the editor are captured as references during rendering, so calls
 * on them only take effect after the first render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Jaldezo.Client.Helpers;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Judges;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Client.Services.Api.Judges;
using Havit.Blazor.Components.Web;

namespace Jaldezo.Client.Components.Judges
{
    public class JudgesGridComponent : ComponentBase
    {
        // Parameters
        [Parameter]
        public string FacilityIdParam { get; set; }

        /// <summary>
        /// Passed straight to the grid's Height attribute; the default is a CSS calc that fills the
        /// viewport minus 300 pixels.
        /// </summary>
        [Parameter]
        public string GridHeight { get; set; } = "calc(100vh - 300px)";

        // Injected Services
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private JudgeService JudgeService { get; set; }

        // Component References
        private TelerikGrid<JudgeGridModel> _grid;
        /// <summary>
        /// Captured by the reference capture at the end of BuildRenderTree, so it stays null until
        /// the first render finishes.
        /// </summary>
        private JudgeEditOffCanvasComponent JudgeEditOffCanvas { get; set; }

        // Data and State Fields
        private List<JudgeGridModel> selectedFacilityJudges = new List<JudgeGridModel>();

        /// <summary>
        /// Backing store for the search text, facility and both checkboxes; ClearFilter replaces
        /// the whole object rather than resetting its fields.
        /// </summary>
        private JudgeGridFilterModel Filter { get; set; } = new JudgeGridFilterModel();

        /// <summary>
        /// Shared across every ReadItems call so it can compare successive reads keyed on the
        /// search text.
        /// </summary>
        private DebounceHelper DebounceHelper { get; set; } = new DebounceHelper();

        /// <summary>
        /// Drives the loader overlay; it turns false only after a read actually reaches the server,
        /// so reads dropped by the debounce keep the loader showing.
        /// </summary>
        private bool _initialLoad = true;
        /// <summary>
        /// Bound two ways to the grid's Page, so setting it to 1 in OnFilter moves the grid back to
        /// the first page on the next render.
        /// </summary>
        private int CurrentPage { get; set; } = 1;

        private bool showCheckboxes;

        // Lifecycle Methods
        protected override Task OnAfterRenderAsync(bool firstRender)
        {
            return base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Runs on every parameter change, not just the first, so the facility and its selected
        /// judges are reloaded each time the parent re-renders with parameters.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Goes through the FacilityId setter, which also calls OnFilter; on the first call
            // _grid is still null, so the rebind is skipped and the grid's own first read does the
            // loading.
            FacilityId = FacilityIdParam ?? null;
            if (FacilityId != null)
            {
                // Load the list of judges for this facility and mark the selected ones
                var judges = await JudgeService.GetJudgesForFacility(FacilityId);
                // A null reply becomes an empty list, so the grid's SelectedItems is never null.
                selectedFacilityJudges = judges ?? new List<JudgeGridModel>();
            }
        }

        // Data Loading
        private async Task ReadItems(GridReadEventArgs args)
        {
            // The helper decides from the current search text and a 300 ms delay whether this read
            // should be dropped; a dropped read returns without answering args.
            var ignoreCall = await DebounceHelper.DebounceAsync(SearchText, debounceDelay: 300);
            if (ignoreCall)
                return;

            // Built fresh from the live filter properties rather than reusing Filter, and combined
            // with args.Request so the server also receives the grid's paging, sorting and
            // grouping.
            var gridRequestModel = new JudgeGridFilterModel
            {
                SearchText = SearchText,
                FacilityId = FacilityId,
                DataSourceRequest = args.Request,
                ShowInactive = ShowInactive,
                ShowAllJudges = ShowAllJudges
            };

            var result = await JudgeService.GetGrid(gridRequestModel);
            // The extension takes both the server result and args, and that is how this OnRead
            // handler hands rows back to the grid.
            result.ToTelerikDataClientResult(args);

            _initialLoad = false;
        }

        // Event Handlers
        private async Task AddEdit(string id = null)
        {
            // Guards against clicks that arrive before the off-canvas reference has been captured.
            if (JudgeEditOffCanvas == null)
                return;

            await JudgeEditOffCanvas.AddEdit(id);
        }

        /// <summary>
        /// Fires whenever a grid checkbox changes and receives the complete current selection, not
        /// just the row that changed.
        /// </summary>
        private async Task SelectedJudgesChanged(IEnumerable<JudgeGridModel> args)
        {
            // Checks the raw parameter rather than FacilityId, so with no facility passed in
            // nothing is saved even if the selection changes.
            if (FacilityIdParam == null)
                return;

            var selectedJudges = args.ToList();
            selectedFacilityJudges = selectedJudges.Count > 0 ? selectedJudges : new List<JudgeGridModel>();
            // The full id list is sent each time; for example, checking a third judge sends three
            // ids, and unchecking every row sends an empty list.
            var judgeIds = selectedFacilityJudges.Select(j => j.Id).ToList();

            var updateJudgesModel = new AddJudgeToFacilityModel
            {
                FacilityId = FacilityId,
                JudgeIds = judgeIds
            };

            var response = await JudgeService.UpdateJudgesForFacility(updateJudgesModel);
        }

        // Filtering and Search
        private string SearchText
        {
            // Null search text reads as an empty string, so both the debounce key and the request
            // never carry null.
            get => Filter.SearchText ?? "";
            // Bound to the search box's ValueChanged; because that box commits on change, each
            // commit triggers one OnFilter.
            set
            {
                Filter.SearchText = value;
                OnFilter();
            }
        }

        private string FacilityId
        {
            get => Filter.FacilityId ?? null;
            set
            {
                Filter.FacilityId = value;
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

        private bool ShowAllJudges
        {
            get => Filter.ShowAllJudges;
            set
            {
                Filter.ShowAllJudges = value;
                OnFilter();
            }
        }

        /// <summary>
        /// Shared by all four filter setters, ClearFilter and the editor's ModalClosed callback.
        /// </summary>
        private void OnFilter()
        {
            CurrentPage = 1;
            // Rebind makes the grid call OnRead again; the null check covers calls made before the
            // grid reference is captured, such as the first parameter pass.
            _grid?.Rebind();
        }

        // Clear Filters
        public void ClearFilter()
        {
            // The whole filter object is replaced, so search text and both checkboxes fall back
            // to the model's defaults in one rebind, while FacilityId keeps the given venue.
            Filter = new JudgeGridFilterModel { FacilityId = FacilityIdParam };
            OnFilter();
        }

        // Rendering
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per source position because Blazor uses them to match
            // elements between renders; they must not be computed or reused for different
            // elements.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md");
            builder.OpenComponent<HxCard>(4);
            builder.AddAttribute(5, "HeaderTemplate", (RenderFragment)(header =>
            {
                header.OpenElement(6, "div");
                header.AddAttribute(7, "class", "d-flex w-100 justify-content-between");
                header.AddMarkupContent(8, "<h5 class=\"mb-0\">Judges</h5>");
                header.OpenElement(9, "div");
                header.OpenComponent<HxButton>(10);
                header.AddAttribute(11, "Size", ButtonSize.Small);
                header.AddAttribute(12, "Color", ThemeColor.Primary);
                header.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEdit(null)));
                header.AddAttribute(14, "Icon", (IconBase)BootstrapIcon.PlusCircle);
                header.AddAttribute(15, "Text", "Add Judge");
                header.CloseComponent();
                header.CloseElement();
                header.CloseElement();
            }));
            builder.AddAttribute(16, "BodyTemplate", (RenderFragment)(body =>
            {
                body.OpenElement(17, "div");
                body.AddAttribute(18, "class", "row gy-2");
                body.OpenElement(19, "div");
                body.AddAttribute(20, "class", "col-lg-8 col-md-12");
                body.OpenComponent<HxInputText>(21);
                // OnChange makes the value commit when the input loses focus or Enter is pressed
                // rather than on every keystroke, which limits how often SearchText's setter
                // rebinds the grid.
                body.AddAttribute(22, "BindEvent", BindEvent.OnChange);
                body.AddAttribute(23, "Placeholder", "Search Name, Email...");
                body.AddAttribute(24, "Value", SearchText);
                body.AddAttribute(25, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SearchText = value));
                body.AddAttribute(26, "ValueExpression", (Expression<Func<string>>)(() => SearchText));
                body.CloseComponent();
                body.CloseElement();
                body.OpenElement(28, "div");
                body.AddAttribute(29, "class", "col-lg-4 col-md-12");
                body.OpenElement(30, "div");
                body.AddAttribute(31, "class", "d-inline-flex align-items-center");
                // The Show All Judges checkbox only makes sense when a facility is set, so it is
                // rendered only then.
                if (FacilityId != null)
                {
                    body.OpenComponent<HxCheckbox>(32);
                    body.AddAttribute(33, "CssClass", "me-4 small text-muted");
                    body.AddAttribute(34, "Text", "Show All Judges");
                    body.AddAttribute(35, "Value", ShowAllJudges);
                    body.AddAttribute(36, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => ShowAllJudges = value));
                    body.AddAttribute(37, "ValueExpression", (Expression<Func<bool>>)(() => ShowAllJudges));
                    body.CloseComponent();
                }
                body.OpenComponent<HxCheckbox>(38);
                body.AddAttribute(39, "CssClass", "me-4 small text-muted");
                body.AddAttribute(40, "Text", "Show Inactive");
                body.AddAttribute(41, "Value", ShowInactive);
                body.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => ShowInactive = value));
                body.AddAttribute(43, "ValueExpression", (Expression<Func<bool>>)(() => ShowInactive));
                body.CloseComponent();
                body.OpenComponent<HxButton>(45);
                body.AddAttribute(46, "Text", "Clear");
                body.AddAttribute(47, "Color", ThemeColor.Secondary);
                body.AddAttribute(48, "Outline", true);
                // ClearFilter resets the search text and both checkboxes to the model's defaults
                // while keeping the facility from the parameter.
                body.AddAttribute(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilter));
                body.CloseComponent();
                body.CloseElement();
                body.CloseElement();
                body.CloseElement();
                body.OpenElement(51, "div");
                body.AddAttribute(52, "class", "mt-3");
                body.OpenElement(53, "div");
                body.AddAttribute(54, "class", "position-relative");
                body.OpenComponent<TelerikLoaderContainer>(55);
                // Bound to _initialLoad, so the overlay covers the grid only until the first read
                // completes.
                body.AddAttribute(56, "Visible", _initialLoad);
                body.AddAttribute(57, "Text", "Please wait...");
                body.CloseComponent();
                body.OpenComponent<TelerikGrid<JudgeGridModel>>(59);
                body.AddAttribute(60, "Height", GridHeight);
                body.AddAttribute(61, "Sortable", true);
                body.AddAttribute(62, "Pageable", true);
                body.AddAttribute(63, "Groupable", true);
                body.AddAttribute(64, "PageSize", 25);
                // Using OnRead means the grid holds no local data and asks ReadItems for every
                // change in view.
                body.AddAttribute(65, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadItems));
                body.AddAttribute(66, "OnRowRender", new Action<GridRowRenderEventArgs>(row => row.Class = "row-hover"));
                body.AddAttribute(67, "SelectionMode", GridSelectionMode.Multiple);
                body.AddAttribute(68, "SelectedItemsChanged", EventCallback.Factory.Create<IEnumerable<JudgeGridModel>>(this, SelectedJudgesChanged));
                // Passes the list loaded for the facility, so the judges already assigned show as
                // checked when the grid appears.
                body.AddAttribute(69, "SelectedItems", (IEnumerable<JudgeGridModel>)selectedFacilityJudges);
                body.AddAttribute(70, "FilterMode", GridFilterMode.FilterMenu);
                body.AddAttribute(71, "Page", CurrentPage);
                body.AddAttribute(72, "PageChanged", EventCallback.Factory.Create<int>(this, value => CurrentPage = value));
                body.AddAttribute(73, "GridColumns", (RenderFragment)(columns =>
                {
                    if (FacilityId != null)
                    {
                        // The selection column appears only for a facility; SelectAll is off and
                        // selection is limited to the checkbox, so clicking the name to edit does
                        // not also toggle the row.
                        columns.OpenComponent<GridCheckboxColumn>(74);
                        columns.AddAttribute(75, "SelectAll", false);
                        columns.AddAttribute(76, "CheckBoxOnlySelection", true);
                        columns.AddAttribute(77, "Width", "60px");
                        columns.CloseComponent();
                    }

                    columns.OpenComponent<GridColumn>(78);
                    columns.AddAttribute(79, "Field", "Name");
                    columns.AddAttribute(80, "Title", "Name");
                    columns.AddAttribute(81, "Width", "300px");
                    columns.AddAttribute(82, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        // The pattern check skips rows that are not JudgeGridModel instead of
                        // throwing, as the Types and Active templates would.
                        if (context is JudgeGridModel model)
                        {
                            cell.OpenElement(83, "div");
                            cell.AddAttribute(84, "class", "custom-ellipsis hover-link");
                            cell.AddAttribute(85, "style", "cursor: pointer;");
                            // Clicking the name opens the editor for that judge, the same as the
                            // edit icon in the Actions column.
                            cell.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEdit(model.Id)));
                            cell.AddContent(87, model.Name);
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(89);
                    columns.AddAttribute(90, "Field", "Email");
                    columns.AddAttribute(91, "Title", "Email");
                    columns.AddAttribute(92, "Width", "300px");
                    columns.AddAttribute(93, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        if (context is JudgeGridModel model)
                        {
                            cell.OpenElement(94, "div");
                            cell.AddAttribute(95, "class", "custom-ellipsis");
                            cell.AddContent(96, model.Email);
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(98);
                    columns.AddAttribute(99, "Field", "State");
                    columns.AddAttribute(100, "Title", "State");
                    columns.AddAttribute(101, "Width", "120px");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(103);
                    columns.AddAttribute(104, "Field", "Country");
                    columns.AddAttribute(105, "Title", "Country");
                    columns.AddAttribute(106, "Width", "80px");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(108);
                    columns.AddAttribute(109, "Field", "Types");
                    columns.AddAttribute(110, "Title", "Types");
                    columns.AddAttribute(111, "Width", "160px");
                    columns.AddAttribute(112, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        var model = (JudgeGridModel)context;
                        // Joins the judge's types into one comma-separated text, for example two
                        // types become "A, B".
                        var types = string.Join(", ", model.Types);
                        cell.OpenElement(113, "span");
                        cell.AddContent(114, types);
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(116);
                    columns.AddAttribute(117, "Field", "IsActive");
                    columns.AddAttribute(118, "Title", "Active");
                    columns.AddAttribute(119, "Width", "120px");
                    columns.AddAttribute(120, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        // The early return after the green Active badge keeps the red Inactive
                        // badge from also rendering.
                        if (((JudgeGridModel)context).IsActive)
                        {
                            cell.OpenComponent<HxBadge>(121);
                            cell.AddAttribute(122, "Type", BadgeType.RoundedPill);
                            cell.AddAttribute(123, "CssClass", "w-100");
                            cell.AddAttribute(124, "Color", ThemeColor.Success);
                            cell.AddAttribute(125, "ChildContent", (RenderFragment)(badge => badge.AddContent(126, "Active")));
                            cell.CloseComponent();
                            return;
                        }

                        cell.OpenComponent<HxBadge>(127);
                        cell.AddAttribute(128, "Type", BadgeType.RoundedPill);
                        cell.AddAttribute(129, "CssClass", "w-100");
                        cell.AddAttribute(130, "Color", ThemeColor.Danger);
                        cell.AddAttribute(131, "ChildContent", (RenderFragment)(badge => badge.AddContent(132, "Inactive")));
                        cell.CloseComponent();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(134);
                    columns.AddAttribute(135, "Title", "Actions");
                    columns.AddAttribute(136, "Width", "75px");
                    // Locked keeps the Actions column in view when the grid scrolls horizontally.
                    columns.AddAttribute(137, "Locked", true);
                    columns.AddAttribute(138, "Template", (RenderFragment<object>)(context => cell =>
                    {
                        if (context is JudgeGridModel model)
                        {
                            cell.OpenElement(139, "div");
                            cell.AddAttribute(140, "class", "hover-target");
                            cell.OpenComponent<HxTooltip>(141);
                            cell.AddAttribute(142, "Text", "Edit");
                            cell.AddAttribute(143, "ChildContent", (RenderFragment)(tooltip =>
                            {
                                tooltip.OpenComponent<HxIcon>(144);
                                tooltip.AddAttribute(145, "Icon", (IconBase)BootstrapIcon.PencilFill);
                                tooltip.AddAttribute(146, "style", "cursor: pointer; margin-left: 10px;");
                                tooltip.AddAttribute(147, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEdit(model.Id)));
                                tooltip.CloseComponent();
                            }));
                            cell.CloseComponent();
                            cell.CloseElement();
                        }
                    }));
                    columns.CloseComponent();
                }));
                // This is where _grid gets its value, so OnFilter can only rebind after this
                // render has run.
                body.AddComponentReferenceCapture(148, value => _grid = (TelerikGrid<JudgeGridModel>)value);
                body.CloseComponent();
                body.CloseElement();
                body.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<JudgeEditOffCanvasComponent>(150);
            // Closing the editor runs OnFilter, which returns the grid to page one and reloads it
            // so that adds and edits appear.
            builder.AddAttribute(151, "ModalClosed", EventCallback.Factory.Create(this, OnFilter));
            // Assigns JudgeEditOffCanvas, which AddEdit checks before opening the editor.
            builder.AddComponentReferenceCapture(152, value => JudgeEditOffCanvas = (JudgeEditOffCanvasComponent)value);
            builder.CloseComponent();
        }
    }
}
