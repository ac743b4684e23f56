/*
 * A review panel for one pending class change, shown inside a Havit offcanvas. A parent calls
 * AddEdit with an id; LoadData fetches the record through ClassChangeService, derives the
 * display-only values (new class, age, date text) and re-renders, and then the offcanvas opens.
 * The tree is built by hand with RenderTreeBuilder: a Details tab of disabled inputs and a Heights
 * tab with a Telerik grid that reads the model's DogHeights. Approve and Deny send the id to the
 * service and then close the panel, which raises ModalClosed so the parent can react.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.ClassChanges;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.ClassChanges;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.Judges;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.ClassChanges;

/// <summary>
/// Runs only for authorized users and, through the nested attribute at the bottom, only as
/// interactive WebAssembly with no server prerender.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[InteractiveWebAssemblyWithoutPrerendering]
public class ClassChangeEditModal : ComponentBase
{
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private ClassChangeService ClassChangeService { get; set; }

    /// <summary>
    /// Filled in by the reference capture when the Heights tab's grid is rendered;
    /// RenderTabsMode.ActiveTabOnly means it stays null until that tab is shown.
    /// </summary>
    private TelerikGrid<DogHeightGridModel>? _heightGrid;

    /// <summary>
    /// Starts as a blank model so the render methods can read its properties before any record is
    /// loaded.
    /// </summary>
    private ClassChangeEditModel ClassChangeEditModel { get; set; } = new ClassChangeEditModel();

    [Inject]
    protected IHxMessageBoxService MessageBox { get; set; } = default!;

    /// <summary>
    /// Raised after the panel is hidden by HandleCloseClick, and also forwarded from the
    /// offcanvas's own OnClosed event.
    /// </summary>
    [Parameter]
    public EventCallback ModalClosed { get; set; }

    private string Title => "Review Class Change";

    /// <summary>
    /// Paired with entersubmit: ShouldISubmit sets this to false when an Enter key was seen since
    /// the last check, otherwise to true.
    /// </summary>
    public bool shouldsubmit { get; set; } = false;
    public bool entersubmit { get; set; } = false;
    public int CurrentPage { get; set; } = 1;

    private bool _saving;

    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree; AddEdit, HandleCloseClick and
    /// RenderBody all depend on it being set.
    /// </summary>
    private HxOffcanvas _addEditClassChangeModal;

    /// <summary>
    /// Remembers the tab last picked so that re-renders of the body reopen the same tab instead of
    /// returning to Details.
    /// </summary>
    private string _persistentTabId = "details";

    protected override async Task OnInitializedAsync()
    {
        ClassChangeEditModel = new ClassChangeEditModel();
    }

    /// <summary>
    /// If the service call throws, HandleCloseClick is not reached and the panel stays open.
    /// </summary>
    private async Task ApproveAsync()
    {
        await ClassChangeService.ApproveAsync(ClassChangeEditModel.Id);
        await HandleCloseClick();
    }

    private async Task DenyAsync()
    {
        await ClassChangeService.DenyAsync(ClassChangeEditModel.Id);
        await HandleCloseClick();
    }
    /// <summary>
    /// A null id gives a blank model, and so does a service result of null, so the fields below
    /// never read from a null model.
    /// </summary>
    protected async Task LoadData(string? id = null)
    {
        // The ?? binds inside the true branch: the awaited service result, or a new model when
        // that result is null.
        ClassChangeEditModel = (id != null) ? await ClassChangeService.GetPendingById(id) ?? new ClassChangeEditModel() : new ClassChangeEditModel();
        NewClass = ClassChangeEditModel.NewHeight.ToClassString();
        // Rebuilding the date from Year, Month and Day drops any time of day. The cast applies to
        // TotalDays before the integer division, so 3,650.7 days becomes 3650 / 365 = 10. Leap
        // days are ignored, so this is an approximate count of whole years.
        Age = (int)(DateTime.Now - new DateTime(ClassChangeEditModel!.Dob.Year, ClassChangeEditModel!.Dob.Month, ClassChangeEditModel!.Dob.Day)).TotalDays / 365;
        // Formatted with the current culture's default date and time pattern and shown as plain
        // text in the Details tab.
        DateChanged = ClassChangeEditModel.DateChanged.ToString();
        StateHasChanged();
    }

    /// <summary>
    /// Public entry point. The data is loaded and rendered first, so the panel opens already
    /// showing the record. The Approve and Deny buttons are re-enabled on each open.
    /// </summary>
    public async Task AddEdit(string? id = null)
    {
        _saving = false;
        await LoadData(id);
        await _addEditClassChangeModal.ShowAsync();
    }

    /// <summary>
    /// Records only that Enter was pressed. ShouldISubmit reads and clears the flag, so it must run
    /// after this handler for the same keystroke.
    /// </summary>
    public void PreventSubmit(KeyboardEventArgs ev)
    {
        if (ev.Key == "Enter")
        {
            entersubmit = true;
        }
    }

    /// <summary>
    /// Consumes the Enter flag. Whatever the outcome, entersubmit is reset, so only the next Enter
    /// press can block the next submit.
    /// </summary>
    public void ShouldISubmit()
    {
        if (entersubmit == true)
        {
            shouldsubmit = false;
        }
        else
        {
            shouldsubmit = true;
        }
        entersubmit = false;
    }

    /// <summary>
    /// Supplies grid data from the already loaded model rather than from a new request. When no
    /// record is loaded, args is left untouched.
    /// </summary>
    private async Task ReadHeightItems(GridReadEventArgs args)
    {
        if (ClassChangeEditModel?.Id == null)
        {
            return;
        }

        args.Data = ClassChangeEditModel.DogHeights;
        args.Total = ClassChangeEditModel.DogHeights.Count();
    }

    public string NewClass { get; set; }

    public int Age { get; set; }
    public string DateChanged { get; set; }

    /// <summary>
    /// Returns quietly if the offcanvas was never rendered; otherwise it waits for the hide to
    /// finish before notifying the parent.
    /// </summary>
    private async Task HandleCloseClick()
    {
        if (_addEditClassChangeModal is null)
        {
            return;
        }

        await _addEditClassChangeModal.HideAsync();
        await ModalClosed.InvokeAsync();
    }

    /// <summary>
    /// The header, body and footer are passed as RenderFragment templates, so they are rebuilt each
    /// time the offcanvas renders. The static backdrop and the hidden close button mean the panel
    /// is closed through the footer's Close button.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxOffcanvas>(0);
        builder.AddComponentParameter(1, "Size", (OffcanvasSize?)OffcanvasSize.Large);
        // Wraps the parent's callback so that closing through the offcanvas also notifies the
        // parent.
        builder.AddComponentParameter(2, "OnClosed", EventCallback.Factory.Create(this, ModalClosed));
        builder.AddComponentParameter(3, "ShowCloseButton", (bool?)false);
        builder.AddComponentParameter(4, "Backdrop", (OffcanvasBackdrop?)OffcanvasBackdrop.Static);
        builder.AddAttribute(5, "HeaderTemplate", (RenderFragment)RenderHeader);
        builder.AddAttribute(6, "BodyTemplate", (RenderFragment)RenderBody);
        builder.AddAttribute(7, "FooterTemplate", (RenderFragment)RenderFooter);
        builder.AddComponentReferenceCapture(8, value => _addEditClassChangeModal = (HxOffcanvas)value);
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(10, "h5");
        builder.AddAttribute(11, "class", "mb-0");
        builder.AddContent(12, Title);
        builder.CloseElement();
    }

    /// <summary>
    /// Renders no tabs until the offcanvas reference has been captured, which is the same state
    /// HandleCloseClick checks.
    /// </summary>
    private void RenderBody(RenderTreeBuilder builder)
    {
        if (_addEditClassChangeModal is null)
        {
            return;
        }

        builder.OpenComponent<HxTabPanel>(20);
        builder.AddComponentParameter(21, "NavVariant", NavVariant.Underline);
        // Only the active tab's content is built, so the Heights grid and its OnRead run only once
        // that tab is selected.
        builder.AddComponentParameter(22, "RenderMode", TabPanelRenderMode.ActiveTabOnly);
        builder.AddComponentParameter(23, "InitialActiveTabId", _persistentTabId);
        builder.AddComponentParameter(24, "ActiveTabIdChanged", EventCallback.Factory.Create<string>(this, tabId => _persistentTabId = tabId));
        builder.AddAttribute(25, "ChildContent", (RenderFragment)RenderTabs);
        builder.CloseComponent();
    }

    private void RenderTabs(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxTab>(30);
        builder.AddComponentParameter(31, "Title", "Details");
        builder.AddComponentParameter(32, "Id", "details");
        builder.AddAttribute(33, "Content", (RenderFragment)RenderDetailsTab);
        builder.CloseComponent();

        builder.OpenComponent<HxTab>(34);
        builder.AddComponentParameter(35, "Title", "Heights");
        builder.AddComponentParameter(36, "Id", "heights");
        builder.AddAttribute(37, "Content", (RenderFragment)RenderHeightsTab);
        builder.CloseComponent();
    }

    private void RenderDetailsTab(RenderTreeBuilder builder)
    {
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "mt-3");
        builder.OpenComponent<HxCard>(42);
        builder.AddAttribute(43, "BodyTemplate", (RenderFragment)RenderDetailsCard);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Every field is bound to the model or to a derived property. Each helper call takes its own
    /// sequence number because the helper wraps its output in a region.
    /// </summary>
    private void RenderDetailsCard(RenderTreeBuilder builder)
    {
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "row gy-2");
        AddNumberField(builder, 52, "col-4", "Jaldezo ID", ClassChangeEditModel.JaldezoId, value => ClassChangeEditModel.JaldezoId = value, () => ClassChangeEditModel.JaldezoId);
        AddTextField(builder, 53, "col-8", "Dog Name", ClassChangeEditModel.DogName, value => ClassChangeEditModel.DogName = value, () => ClassChangeEditModel.DogName);
        AddTextField(builder, 54, "col-12", "Dog Breed", ClassChangeEditModel.DogBreed, value => ClassChangeEditModel.DogBreed = value, () => ClassChangeEditModel.DogBreed);
        AddTextField(builder, 55, "col-6", "Judge Name", ClassChangeEditModel.JudgeName, value => ClassChangeEditModel.JudgeName = value, () => ClassChangeEditModel.JudgeName);
        AddTextField(builder, 56, "col-6", "Event", ClassChangeEditModel.Event, value => ClassChangeEditModel.Event = value, () => ClassChangeEditModel.Event);
        AddTextField(builder, 57, "col-6", "Changed By", ClassChangeEditModel.ChangedBy, value => ClassChangeEditModel.ChangedBy = value, () => ClassChangeEditModel.ChangedBy);
        AddTextField(builder, 58, "col-6", "Date Changed", DateChanged, value => DateChanged = value, () => DateChanged);
        AddNumberField(builder, 59, "col-4", "Old Height", ClassChangeEditModel.OldHeight, value => ClassChangeEditModel.OldHeight = value, () => ClassChangeEditModel.OldHeight);
        AddNumberField(builder, 60, "col-4", "New Height", ClassChangeEditModel.NewHeight, value => ClassChangeEditModel.NewHeight = value, () => ClassChangeEditModel.NewHeight);
        AddNumberField(builder, 61, "col-4", "Age", Age, value => Age = value, () => Age);
        AddTextField(builder, 62, "col-4", "Old Class", ClassChangeEditModel.CurrentClass, value => ClassChangeEditModel.CurrentClass = value, () => ClassChangeEditModel.CurrentClass);
        // Shows the NewClass text derived in LoadData, not a property of the model, so editing
        // NewHeight here would not update it.
        AddTextField(builder, 63, "col-4", "New Class", NewClass, value => NewClass = value, () => NewClass);
        // An empty col-4 cell fills out the last row of the three-column layout.
        builder.AddMarkupContent(64, "<div class=\"col-4\"></div>");
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives the inner elements their own sequence numbering, starting at 0. That lets
    /// the same helper be called many times in one fragment without clashing sequence numbers. The
    /// input is disabled, so the value and change callback serve binding only.
    /// </summary>
    private void AddTextField(RenderTreeBuilder builder, int sequence, string columnClass, string label, string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenComponent<HxInputText>(2);
        builder.AddComponentParameter(3, "Enabled", (bool?)false);
        builder.AddComponentParameter(4, "Label", label);
        builder.AddComponentParameter(5, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(6, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        builder.AddComponentParameter(7, "Value", value);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
        // The expression tells the input which model member it is bound to, so it can be matched
        // to that field.
        builder.AddComponentParameter(9, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Same layout as AddTextField, but generic over the numeric type. TValue is inferred from the
    /// value and lambdas, for example int for Age.
    /// </summary>
    private void AddNumberField<TValue>(RenderTreeBuilder builder, int sequence, string columnClass, string label, TValue value, Action<TValue> valueChanged, Expression<Func<TValue>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenComponent<HxInputNumber<TValue>>(2);
        builder.AddComponentParameter(3, "Enabled", (bool?)false);
        builder.AddComponentParameter(4, "Label", label);
        builder.AddComponentParameter(5, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(6, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        builder.AddComponentParameter(7, "Value", value);
        builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<TValue>(this, valueChanged));
        builder.AddComponentParameter(9, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The grid gets its rows from ReadHeightItems through OnRead, not through a Data parameter.
    /// The height is tied to the viewport so the grid scrolls inside the panel.
    /// </summary>
    private void RenderHeightsTab(RenderTreeBuilder builder)
    {
        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", "mt-3");
        builder.OpenElement(102, "div");
        builder.AddAttribute(103, "class", "row gy-2");
        builder.OpenElement(104, "div");
        builder.AddAttribute(105, "class", "col-12");
        builder.OpenComponent<TelerikGrid<DogHeightGridModel>>(106);
        builder.AddComponentParameter(107, "Height", "calc(100vh - 300px)");
        builder.AddComponentParameter(108, "Sortable", false);
        builder.AddComponentParameter(109, "Pageable", false);
        builder.AddComponentParameter(110, "Groupable", false);
        builder.AddComponentParameter(111, "PageSize", 100);
        builder.AddComponentParameter(112, "OnRead", EventCallback.Factory.Create<GridReadEventArgs>(this, ReadHeightItems));
        builder.AddComponentParameter(113, "OnRowRender", (Action<GridRowRenderEventArgs>)(row => row.Class = "row-hover"));
        builder.AddComponentParameter(114, "SelectionMode", Telerik.Blazor.GridSelectionMode.None);
        builder.AddComponentParameter(115, "FilterMode", Telerik.Blazor.GridFilterMode.None);
        builder.AddComponentParameter(116, "Page", CurrentPage);
        // Keeps CurrentPage in step with the grid, so the page passed back on the next render
        // matches what the grid reports.
        builder.AddComponentParameter(117, "PageChanged", EventCallback.Factory.Create<int>(this, page => CurrentPage = page));
        builder.AddAttribute(118, "GridColumns", (RenderFragment)RenderHeightColumns);
        builder.AddComponentReferenceCapture(119, value => _heightGrid = (TelerikGrid<DogHeightGridModel>)value);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderHeightColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(130);
        builder.AddComponentParameter(131, "Field", "Height");
        builder.AddComponentParameter(132, "Title", "Height");
        builder.AddComponentParameter(133, "Width", "65px");
        builder.AddComponentParameter(134, "TextAlign", (Telerik.Blazor.ColumnTextAlign?)Telerik.Blazor.ColumnTextAlign.Right);
        builder.AddAttribute(135, "Template", EllipsisTemplate(height => height.Height));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(140);
        builder.AddComponentParameter(141, "Field", "DateCreatedUtc");
        builder.AddComponentParameter(142, "Title", "Date Created");
        builder.AddComponentParameter(143, "Width", "110px");
        builder.AddComponentParameter(144, "TextAlign", (Telerik.Blazor.ColumnTextAlign?)Telerik.Blazor.ColumnTextAlign.Left);
        // Converts the stored UTC time to the browser's local time before formatting. The '/' in
        // the pattern is replaced by the current culture's date separator.
        builder.AddAttribute(145, "Template", (RenderFragment<object>)(context => dateBuilder =>
            dateBuilder.AddContent(0, ((DogHeightGridModel)context).DateCreatedUtc.ToLocalTime().ToString("MM/dd/yyyy"))));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(150);
        builder.AddComponentParameter(151, "Field", "JudgeName");
        builder.AddComponentParameter(152, "Title", "Judge Name");
        builder.AddComponentParameter(153, "Width", "175px;");
        builder.AddAttribute(154, "Template", EllipsisTemplate(height => height.JudgeName));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(160);
        builder.AddComponentParameter(161, "Field", "LastModifiedBy");
        builder.AddComponentParameter(162, "Title", "Last Modified By");
        builder.AddComponentParameter(163, "Width", "175px;");
        builder.AddAttribute(164, "Template", EllipsisTemplate(height => height.LastModifiedBy));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds a cell template that casts the untyped grid context to a DogHeightGridModel and
    /// renders the selected value in an ellipsis-styled div. A context of any other type renders an
    /// empty cell.
    /// </summary>
    private static RenderFragment<object> EllipsisTemplate(Func<DogHeightGridModel, object?> selector) => context => cellBuilder =>
    {
        if (context is DogHeightGridModel height)
        {
            cellBuilder.OpenElement(0, "div");
            cellBuilder.AddAttribute(1, "class", "custom-ellipsis");
            cellBuilder.AddContent(2, selector(height));
            cellBuilder.CloseElement();
        }
    };

    private void RenderFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(200, "div");
        builder.AddAttribute(201, "class", "w-100");
        builder.OpenElement(202, "div");
        builder.AddAttribute(203, "style", "float: right;");

        builder.OpenComponent<HxButton>(204);
        builder.AddComponentParameter(205, "CssClass", "me-1");
        builder.AddComponentParameter(206, "Color", (ThemeColor?)ThemeColor.Secondary);
        builder.AddComponentParameter(207, "Text", "Close");
        builder.AddComponentParameter(208, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
        builder.AddComponentParameter(209, "Size", (ButtonSize?)ButtonSize.Small);
        builder.CloseComponent();

        builder.OpenComponent<HxButton>(210);
        builder.AddComponentParameter(211, "Color", (ThemeColor?)ThemeColor.Danger);
        builder.AddComponentParameter(212, "Text", "Deny");
        // Both action buttons are disabled while _saving is true. AddEdit resets it to false on
        // each open.
        builder.AddComponentParameter(213, "Enabled", (bool?)!_saving);
        builder.AddComponentParameter(214, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DenyAsync));
        builder.AddComponentParameter(215, "Size", (ButtonSize?)ButtonSize.Small);
        builder.CloseComponent();

        builder.OpenComponent<HxButton>(220);
        builder.AddComponentParameter(221, "Color", (ThemeColor?)ThemeColor.Primary);
        builder.AddComponentParameter(222, "Text", "Approve");
        builder.AddComponentParameter(223, "Enabled", (bool?)!_saving);
        builder.AddComponentParameter(224, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ApproveAsync));
        builder.AddComponentParameter(225, "Size", (ButtonSize?)ButtonSize.Small);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Each read of Mode returns a WebAssembly render mode with prerender turned off, so the
    /// component first renders in the browser.
    /// </summary>
    private sealed class InteractiveWebAssemblyWithoutPrerenderingAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
