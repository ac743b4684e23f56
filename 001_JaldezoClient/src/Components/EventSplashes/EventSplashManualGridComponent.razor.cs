/*
 * Renders one splash of an event as a collapsible card: a clickable header with judges, counts and
 * print buttons, and a body table with one editable row per dog splash. SetData copies the
 * filtered dog splashes from EventSplashModel into grid, SortGrid reorders that list, and
 * RenderGridContent draws it. Every cell edit writes into the row's model and then runs
 * UpdateModelAsync, which applies the PNJ/NQ flags, computes score and division, validates with
 * data annotations and saves through DogSplashesService. The collapse, the edit off-canvas and the
 * title modal are captured as references in BuildRenderTree, so methods that use them need one
 * render first. DivCollapsed follows the collapse's shown and hidden events and decides whether
 * the table is built at all.
 */
using System.Linq.Expressions;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Jaldezo.Client.Helpers;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.DogSplashes;
using Jaldezo.Client.Services.Api.EventSplashes;
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.DogSplashes;
using Jaldezo.Shared.Models.DogTitles;
using Jaldezo.Shared.Models.EventSplashes;
using Jaldezo.Shared.Models.Events;

namespace Jaldezo.Client.Components.EventSplashes;

/// <summary>
/// Hand-written render tree instead of Razor markup. Every sequence number is a fixed constant so
/// the renderer's diff matches the same frames across renders, and helpers open a region so their
/// own numbering can restart at 0.
/// </summary>
public class EventSplashManualGridComponent : ComponentBase
{
    /// <summary>
    /// Emitted as raw markup at sequence 0 on every render. The not-scored and scored classes mark
    /// the status cell of each row, title-row tints a row, and the min-w classes set the column
    /// widths named in the header row.
    /// </summary>
    private const string GridStyles = @"<style>
    .havit-ellipsis {
        overflow: hidden;
        text-overflow: ellipsis;
        white-space: nowrap;
    }

    .card {
        border-top-left-radius: 0px !important;
        border-top-right-radius: 0px !important;
    }

    .not-scored {
        border-left: 5px solid red !important;
        padding: 2px 2px 2px 5px !important;
    }

    .scored {
        padding: 2px 2px 2px 7px !important;
    }

    .title-row {
        background-color: #ffff0042 !important;
    }

    td {
        vertical-align: middle;
    }

    .min-w-110 {
        min-width: 110px;
    }

    .min-w-100 {
        min-width: 100px;
    }

    .min-w-90 {
        min-width: 90px;
    }

    .min-w-70 {
        min-width: 70px;
    }

    .table > :not(caption) > * > * {
        padding: .4rem .2rem;
    }

</style>";

    /// <summary>
    /// Inline style of the header block. Its radius calc rounds only the top two corners, while the
    /// .card rule above squares the card's top corners, so the header and the card body below it
    /// join as one box.
    /// </summary>
    private const string HeaderStyle = "padding: .5rem 1rem; margin-bottom:0; background-color:#f8f8f8; border: 1px solid rgba(0,0,0,0.175); border-radius: calc(.375rem - (1px)) calc(.375rem - (1px)) 0 0; box-shadow: rgba(99, 99, 99, 0.2) 0px 2px 8px 0px;";

    /// <summary>
    /// Filled by the reference capture at sequence 18 in BuildRenderTree. It stays null until the
    /// first render, which is why EditEventSplash checks it first.
    /// </summary>
    private EventSplashEditOffCanvas EventSplashEditOffCanvas { get; set; } = default!;

    /// <summary>
    /// Division ranges searched by UpdateModelAsync. Only active entries whose Class and Type match
    /// the row are considered.
    /// </summary>
    [Parameter] public List<DivisionGridModel> Divisions { get; set; } = new();
    /// <summary>
    /// Captured at sequence 13. ToggleGrid, ShowGrid, HideGrid and UpdateEventSplashState call into
    /// it, so none of them can run before the first render.
    /// </summary>
    private HxCollapse CollapseComponent { get; set; } = default!;
    [Inject] private EventSplashService EventSplashService { get; set; } = default!;
    [Inject] private DogSplashesService DogSplashesService { get; set; } = default!;
    [Inject] protected IJSRuntime JS { get; set; } = default!;
    /// <summary>
    /// Supplies SearchText and ShowNotCheckedIn, both read by SetData each time the rows are
    /// rebuilt.
    /// </summary>
    [Parameter] public EventSplashGridFilterModel EventSplashGridFilter { get; set; } = default!;
    /// <summary>
    /// Source of the dog splash rows and of the header figures. EnteredScores on it is recounted
    /// here after every edit or clear, and LoadingGrid controls the loader shown in the body.
    /// </summary>
    [Parameter] public EventSplashGridModel EventSplashModel { get; set; } = default!;
    /// <summary>
    /// Raised by UpdateEventSplashState once the edit off-canvas reports that it closed.
    /// </summary>
    [Parameter] public EventCallback<EventSplashGridModel> OnOffCanvasClosed { get; set; } = default!;
    /// <summary>
    /// Supplies the event Id used in the print and judge sheet URLs and the start and end dates
    /// handed to the off-canvas.
    /// </summary>
    [Parameter] public EventEditModel EventEditModel { get; set; } = default!;
    /// <summary>
    /// Modal showing an earned title. Captured at sequence 25 and opened by HandleShowClickAsync.
    /// </summary>
    Havit.Blazor.Components.Web.Bootstrap.HxModal titleDetails;
    private EventSplashGridFilterModel Filter { get; set; } = new EventSplashGridFilterModel();
    private DebounceHelper DebounceHelper { get; set; } = new DebounceHelper();
    /// <summary>
    /// Starts on a blank model so ValidationMessages works before any edit. UpdateModelAsync
    /// replaces it with the row just edited, so validation messages only ever appear on that one
    /// row.
    /// </summary>
    private EditContext EditContext { get; set; } = new EditContext(new DogSplashGridModel());
    [Inject] public NavigationManager NavigationManager { get; set; } = default!;

    /// <summary>
    /// Passed as the off-canvas ModalClosed callback: the table is collapsed first, then the parent
    /// is told so it can react to the changed splash.
    /// </summary>
    public async Task UpdateEventSplashState()
    {
        await CollapseComponent.HideAsync();
        await OnOffCanvasClosed.InvokeAsync();
    }

    /// <summary>
    /// Runs on every parameter update. It clears the loading flag on the incoming model and
    /// rebuilds grid, so the rows return to the model's order and current filter. SetData contains
    /// no await, so its work is finished when the call returns.
    /// </summary>
    protected override void OnParametersSet()
    {
        EventSplashModel.LoadingGrid = false;
        SetData();
        base.OnParametersSet();
    }
    /// <summary>
    /// Builds grid as a new list, so sorting never reorders EventSplashModel.DogSplashes. Search
    /// text matches the start of the call name or of the number, ignoring case: "12" keeps number
    /// 1234 and a dog named "12 Bolt". Empty or null text keeps every row. Rows that are not
    /// checked in are then dropped unless ShowNotCheckedIn is set.
    /// </summary>
    private async Task SetData()
    {
        if (!string.IsNullOrEmpty(EventSplashGridFilter.SearchText))
        {
            grid = EventSplashModel.DogSplashes.Where(m => m.CallName.StartsWith(EventSplashGridFilter.SearchText, StringComparison.OrdinalIgnoreCase) || m.JaldezoNumber.ToString().StartsWith(EventSplashGridFilter.SearchText, StringComparison.OrdinalIgnoreCase)).ToList();
        }
        else
        {
            grid = EventSplashModel.DogSplashes.ToList();
        }
        if (!EventSplashGridFilter.ShowNotCheckedIn)
        {
            grid = grid.Where(m => m.IsCheckedIn).ToList();
        }
        StateHasChanged();
    }
    /// <summary>
    /// Opens the export endpoint in a new tab through the browser's window.open. The path is
    /// relative, so the browser resolves it against the page's base address.
    /// </summary>
    private async Task ExportToExcelAsync()
    {
        var param = "api/EventSplashes/ExportToExcel?eventSplashId=" + EventSplashModel.Id;

        await JS.InvokeVoidAsync("open", param, "_blank");
    }
    /// <summary>
    /// Returns the multiplier applied to every score field. Paid-no-jump wins over everything and
    /// gives null, which blanks all fields; non-qualifying gives 0, which keeps fields present but
    /// zero; otherwise 1 leaves the values unchanged.
    /// </summary>
    private int? CheckBools(bool paidNoShow, bool nonQualifing)
    {
        if (paidNoShow)
        {
            return null;
        }

        if (nonQualifing)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }
    /// <summary>
    /// Opens the edit off-canvas for this splash. Before the first render the reference is null and
    /// the click does nothing.
    /// </summary>
    private async Task EditEventSplash()
    {
        if (this.EventSplashEditOffCanvas is not null)
        {
            await this.EventSplashEditOffCanvas.AddEdit(EventSplashModel.Id);
        }
    }
    /// <summary>
    /// Wired to the collapse's OnShown, so DivCollapsed follows the real state after the animation
    /// ends rather than the click.
    /// </summary>
    public void OnShown()
    {
        DivCollapsed = false;
    }
    public void OnHidden()
    {
        this.DivCollapsed = true;
    }
    /// <summary>
    /// Called from the masked text box's OnChange with the committed text, which is stored and then
    /// scored and saved like any other edit.
    /// </summary>
    public async Task Time1Changed(object value, DogSplashGridModel model)
    {
        model.Time1String = value.ToString();
        await UpdateModelAsync(model);
    }
    public async Task Time2Changed(object value, DogSplashGridModel model)
    {
        model.Time2String = value.ToString();
        await UpdateModelAsync(model);
    }
    /// <summary>
    /// Sets a bool property by name through reflection. The name must be a public property of the
    /// row's runtime type, otherwise GetProperty returns null and the call throws. Names come from
    /// RenderCheckBoxCell: Vw, PaidNoJump and NonQualifying.
    /// </summary>
    public async Task ValueChanged(bool value, DogSplashGridModel model, string property)
    {
        model.GetType().GetProperty(property)!.SetValue(model, value, null);

        await UpdateModelAsync(model);
    }
    /// <summary>
    /// Same as the bool overload for the integer cells; the names come from RenderNumberCell, such
    /// as Jump1Ft or HighestGrab.
    /// </summary>
    public async Task ValueChanged(int? value, DogSplashGridModel model, string property)
    {
        model.GetType().GetProperty(property)!.SetValue(model, value, null);

        await UpdateModelAsync(model);
    }
    /// <summary>
    /// Central recompute and save for one row. It applies the flag multiplier, derives a numeric
    /// finalScore and a display Score by splash type, picks the division, recounts entered scores,
    /// validates the row and sends it to the service, storing any returned title.
    /// </summary>
    public async Task UpdateModelAsync(DogSplashGridModel model)
    {
        // Shows the spinner in the row's last cell until the save finishes.
        model.IsSaving = true;
        var bools = CheckBools(model.PaidNoJump, model.NonQualifying);
        // Lifted nullable arithmetic: with NQ set, Jump1Ft 20 becomes 0; with PNJ set it becomes
        // null; a field that is already null stays null whatever the multiplier.
        model.Jump1Ft = bools * model.Jump1Ft;
        model.Jump1In = bools * model.Jump1In;
        model.Jump2Ft = bools * model.Jump2Ft;
        model.Jump2In = bools * model.Jump2In;
        // The masked text includes its literal dot, for example "12.345", which is parsed here.
        // Empty text leaves the time null rather than zero.
        model.Time1 = string.IsNullOrEmpty(model.Time1String) ? null : bools * decimal.Parse(model.Time1String);
        model.Time2 = string.IsNullOrEmpty(model.Time2String) ? null : bools * decimal.Parse(model.Time2String);
        model.HighestGrab = bools * model.HighestGrab;
        model.FirstGrab = bools * model.FirstGrab;
        model.FirstMiss = bools * model.FirstMiss;
        model.TotalGrabs = bools * model.TotalGrabs;
        model.TotalMisses = bools * model.TotalMisses;

        // Numeric value compared against division Start and End below; inches for both jump types,
        // the smaller time for the rest.
        decimal? finalScore;
        if (model.JumpType == SplashType.DistanceJump)
        {
            // Each jump is converted to inches, for example 20 ft 6 in gives 246. If only one of
            // the two parts has a value the lifted arithmetic yields null, so a jump counts only
            // with both feet and inches entered.
            var scores = new List<decimal?>()
            {
                model.Jump1Ft == null && model.Jump1In == null ? null : (decimal?)((model.Jump1Ft * 12) + model.Jump1In),
                model.Jump2Ft == null && model.Jump2In == null ? null : (decimal?)((model.Jump2Ft * 12) + model.Jump2In)
            };
            // Max over nullable decimals skips nulls: jumps of 246 and 250 inches score 250, and
            // with no complete jump the score is null.
            finalScore = scores.Max();
            model.Score = finalScore.ToFeetInches();
        }
        else if (model.JumpType == SplashType.AirRetrieve)
        {
            // Only the highest grab counts; it is taken as feet and turned into inches for the
            // display, for example 7 gives 84.
            model.Score = ((model.HighestGrab * 12) + 0).ToFeetInches();
            finalScore = (model.HighestGrab * 12)!;
        }
        else
        {
            // The parsed times keep the multiplier from above, and empty text stays null.
            decimal.TryParse(model.Time1String, out var time1);
            model.Time1 = string.IsNullOrEmpty(model.Time1String) ? null : bools * time1;
            decimal.TryParse(model.Time2String, out var time2);
            model.Time2 = string.IsNullOrEmpty(model.Time2String) ? null : bools * time2;
            var scores = new List<decimal?> { model.Time1, model.Time2 };
            // Min over nullable decimals ignores nulls, so the faster time is the score. It is
            // null only when neither time has a value.
            model.Score = scores.Min() == null ? null : scores.Min().ToString();
            // The same minimum is kept as the number used for the division search.
            finalScore = scores.Min();
        }

        // NotScoredYet drives the red border in the status cell and hides the clear icon.
        if (model.Score == null)
        {
            model.NotScoredYet = true;
        }
        else
        {
            model.NotScoredYet = false;
        }

        // First active division for the row's class and splash type whose inclusive range holds
        // the score, so with Start 240 and End 299 a score of 250 matches. When ranges overlap the
        // first in list order wins. A null score makes both comparisons false, so no division
        // matches and Division becomes null.
        var currentDivision = Divisions.Where(m => m.IsActive).Where(m => m.Class == model.Class && m.Type == model.JumpType).FirstOrDefault(m => finalScore >= m.Start && finalScore <= m.End);
        model.Division = currentDivision?.Name;

        // Counted over every dog splash of the model, not only the filtered rows, and shown as
        // "Entered" in the header.
        EventSplashModel.EnteredScores = EventSplashModel.DogSplashes.Where(m => m.Score != null).Count();

        // A fresh context on this row, with data annotation rules attached, so Validate checks
        // exactly the edited model.
        EditContext = new EditContext(model);
        EditContext.EnableDataAnnotationsValidation();

        // An invalid row leaves before the service call, so nothing is sent and the messages
        // appear under the cells.
        if (!EditContext.Validate())
        {
            return;
        }
        // The service answer's Data becomes Title; a non-null value makes the row show the award
        // icon that opens the title modal.
        var result = await DogSplashesService.UpdateDogSplashAndJumps(model);
        model.Title = result.Data;

        model.IsSaving = false;
        StateHasChanged();
    }
    /// <summary>
    /// Messages of the current EditContext for one field; empty when the field is valid.
    /// </summary>
    private List<string> ValidationMessages(string fieldName)
    {
        return EditContext.GetValidationMessages(EditContext.Field(fieldName)).ToList();
    }
    /// <summary>
    /// In-app navigation to the dog's edit page, without forcing a reload and without replacing the
    /// history entry.
    /// </summary>
    private async Task ViewDog(string id)
    {
        NavigationManager.NavigateTo("/dog/edit/" + id, false, false);
    }
    /// <summary>
    /// Rebuilds the rows, then shows or hides based on DivCollapsed. DivCollapsed itself is only
    /// flipped later by OnShown or OnHidden.
    /// </summary>
    public async Task ToggleGrid()
    {
        SetData();

        if (!DivCollapsed)
        {
            // Hide the collapse
            await CollapseComponent.HideAsync();
        }
        else
        {
            // Show the collapse
            await CollapseComponent.ShowAsync();
        }
        this.StateHasChanged();
    }
    /// <summary>
    /// Opens the table only when it is collapsed, so calling it on an open splash only refreshes
    /// the rows.
    /// </summary>
    public async Task ShowGrid()
    {
        SetData();

        if (this.DivCollapsed)
        {
            // Show the collapse
            await CollapseComponent.ShowAsync();
        }
        this.StateHasChanged();
    }
    /// <summary>
    /// Always asks the collapse to hide, after rebuilding the rows.
    /// </summary>
    public async Task HideGrid()
    {
        SetData();

        // Hide the collapse
        await CollapseComponent.HideAsync();

        this.StateHasChanged();
    }

    /// <summary>
    /// Starts true to match the collapse being closed at first. It picks the chevron icon and
    /// whether RenderGridContent builds the table.
    /// </summary>
    public bool DivCollapsed { get; set; } = true;

    /// <summary>
    /// Resets every score field of the row, including those of jumps and times that have no column
    /// here, sets NotScoredYet and clears the division. It saves straight through the service
    /// without going through UpdateModelAsync, so no validation runs. Title is left as it is.
    /// </summary>
    public void ClearScores(DogSplashGridModel splash)
    {
        splash.Jump1Ft = null;
        splash.Jump1In = null;
        splash.Jump2Ft = null;
        splash.Jump2In = null;
        splash.Jump3Ft = null;
        splash.Jump3In = null;
        splash.Jump4Ft = null;
        splash.Jump4In = null;
        splash.Time1 = null;
        splash.Time2 = null;
        splash.Time3 = null;
        splash.Time1String = null;
        splash.Time2String = null;
        splash.Time3String = null;
        splash.Score = null;
        splash.NotScoredYet = true;
        splash.HighestGrab = null;
        splash.FirstGrab = null;
        splash.FirstMiss = null;
        splash.TotalGrabs = null;
        splash.TotalMisses = null;
        splash.Vw = false;
        splash.Score = null;
        splash.Division = null;
        splash.NotScoredYet = true;

        // Recount so the header's "Entered" figure drops once this row's score is gone.
        this.EventSplashModel.EnteredScores = this.EventSplashModel.DogSplashes.Where(m => m.Score != null).Count();

        DogSplashesService.UpdateDogSplashAndJumps(splash);
        StateHasChanged();
    }
    /// <summary>
    /// Opens the jump card endpoint for this event and splash in a new tab.
    /// </summary>
    private async Task PrintJumpCardsAsync()
    {
        var param = "api/Events/PrintJumpCards?id=" + EventEditModel.Id + "&splashId=" + EventSplashModel.Id;

        await JS.InvokeVoidAsync("open", param, "_blank");
    }
    /// <summary>
    /// Opens the ribbon label endpoint for this event and splash in a new tab.
    /// </summary>
    private async Task PrintRibbonLabelsAsync()
    {
        var param = "api/Events/PrintRibbonLabels?id=" + EventEditModel.Id + "&splashId=" + EventSplashModel.Id;

        await JS.InvokeVoidAsync("open", param, "_blank");
    }
    /// <summary>
    /// Opens the client route for the judge sheet of this event and splash in a new tab.
    /// </summary>
    private async Task GoToJudgeSheetAsync()
    {
        var param = $"event/judgesheet/{EventEditModel.Id}/{EventSplashModel.Id}";

        await JS.InvokeVoidAsync("open", param, "_blank");
    }
    /// <summary>
    /// Title shown by the modal body; set by HandleShowClickAsync before the modal opens.
    /// </summary>
    DogTitleGridModel? modalModel { get; set; }
    private async Task HandleShowClickAsync(DogTitleGridModel title)
    {
        modalModel = title;
        await titleDetails.ShowAsync();
    }
    private async Task HandleHideClickAsync()
    {
        await titleDetails.HideAsync();
    }
    /// <summary>
    /// Name of the sorted column. Together with IsAscending it forms a three-state sort: true,
    /// false, or null for unsorted.
    /// </summary>
    public string? CurrentColumnSort { get; set; } = null;
    public bool? IsAscending { get; set; }
    /// <summary>
    /// A click on the current column cycles ascending, descending, then unsorted, where SetData
    /// restores the filtered order. A click on another column starts ascending. Values are compared
    /// as their ToString text, so numbers order as strings: ascending puts 10 before 9. Null values
    /// come first in ascending order.
    /// </summary>
    public void SortGrid(string columnName)
    {
        if (CurrentColumnSort == columnName)
        {
            if (IsAscending == true)
            {
                IsAscending = false;
                grid = grid.OrderByDescending(m => m.GetType().GetProperty(columnName)!.GetValue(m)?.ToString()).ToList();
            }
            else if (IsAscending == false)
            {
                IsAscending = null;
                // Rebuilding the list drops the sort and calls StateHasChanged.
                SetData();
            }
            else
            {
                IsAscending = true;
                grid = grid.OrderBy(m => m.GetType().GetProperty(columnName)!.GetValue(m)?.ToString()).ToList();
            }

        }
        else
        {
            IsAscending = true;
            CurrentColumnSort = columnName;
            grid = grid.OrderBy(m => m.GetType().GetProperty(columnName)!.GetValue(m)?.ToString()).ToList();
        }
    }

    /// <summary>
    /// Rows drawn in the table. SetData fills it from the model and SortGrid replaces it with a
    /// reordered copy.
    /// </summary>
    public List<DogSplashGridModel> grid { get; set; } = new();

    /// <summary>
    /// Builds the header toggle and the collapse holding the card, then the edit off-canvas and the
    /// title modal as siblings outside the collapse, so their references exist even while the table
    /// is hidden.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, GridStyles);

        // For splash 3 labelled "Morning" the header reads "Splash #3 - Morning"; a blank or
        // whitespace label leaves only "Splash #3".
        var title = "Splash #" + EventSplashModel.SplashNumber;
        if (!string.IsNullOrWhiteSpace(EventSplashModel.Label))
        {
            title = title + " - " + EventSplashModel.Label;
        }
        // Null when the model has no dog splash list, and shown empty in the count.
        var numDogs = EventSplashModel.DogSplashes?.Count();
        var capacity = EventSplashModel.Capacity + " dogs";

        var splashType = EventSplashModel.SplashType;
        // Each class name takes the dj, ar or hd prefix by splash type; any type other than
        // distance jump or air retrieve gets hd.
        var headerBorderClass = splashType == SplashType.DistanceJump ? "dj-header-border" : splashType == SplashType.AirRetrieve ? "ar-header-border" : "hd-header-border";
        var bodyBorderClass = splashType == SplashType.DistanceJump ? "dj-body-border" : splashType == SplashType.AirRetrieve ? "ar-body-border" : "hd-body-border";
        var tableBackgroundClass = splashType == SplashType.DistanceJump ? "dj-background" : splashType == SplashType.AirRetrieve ? "ar-background" : "hd-background";
        var tableClass = splashType == SplashType.DistanceJump ? "dj-table" : splashType == SplashType.AirRetrieve ? "ar-table" : "hd-table";

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "mb-2");

        builder.OpenComponent<HxCollapseToggleElement>(3);
        builder.AddComponentParameter(4, "ElementName", "div");
        // The header's click runs ToggleGrid, so this component, not the toggle element, decides
        // whether to show or hide.
        builder.AddComponentParameter(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleGrid));
        builder.AddComponentParameter(6, "role", "button");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(b => RenderSplashHeader(b, title, headerBorderClass, numDogs, capacity)));
        builder.CloseComponent();

        builder.OpenComponent<HxCollapse>(8);
        // Element id built from the splash number, so splashes rendered on the same page need
        // distinct numbers.
        builder.AddComponentParameter(9, "Id", "collapse" + EventSplashModel.SplashNumber);
        builder.AddComponentParameter(10, "OnShown", EventCallback.Factory.Create<string>(this, OnShown));
        builder.AddComponentParameter(11, "OnHidden", EventCallback.Factory.Create<string>(this, OnHidden));
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(b =>
        {
            b.OpenComponent<HxCard>(0);
            b.AddComponentParameter(1, "CssClass", bodyBorderClass);
            b.AddComponentParameter(2, "BodyCssClass", tableBackgroundClass);
            b.AddComponentParameter(3, "BodyTemplate", (RenderFragment)(body => RenderGridContent(body, tableClass)));
            b.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(13, value => CollapseComponent = (HxCollapse)value);
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenComponent<EventSplashEditOffCanvas>(14);
        // When the off-canvas closes, the table is collapsed and the parent notified through
        // UpdateEventSplashState.
        builder.AddComponentParameter(15, "ModalClosed", EventCallback.Factory.Create(this, UpdateEventSplashState));
        builder.AddComponentParameter(16, "EventEndDate", EventEditModel.EndDate);
        builder.AddComponentParameter(17, "EventStartDate", EventEditModel.StartDate);
        builder.AddComponentReferenceCapture(18, value => this.EventSplashEditOffCanvas = (EventSplashEditOffCanvas)value);
        builder.CloseComponent();

        builder.OpenComponent<HxModal>(19);
        builder.AddComponentParameter(20, "Title", "Title Details");
        builder.AddComponentParameter(21, "Size", (ModalSize?)ModalSize.Regular);
        builder.AddComponentParameter(22, "Centered", (bool?)true);
        // Body built by RenderTitleDetails from modalModel.
        builder.AddComponentParameter(23, "BodyTemplate", (RenderFragment)RenderTitleDetails);
        builder.AddComponentParameter(24, "FooterTemplate", (RenderFragment)(b =>
        {
            b.OpenComponent<HxButton>(0);
            b.AddComponentParameter(1, "Text", "Close");
            b.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleHideClickAsync));
            b.AddComponentParameter(3, "Color", (ThemeColor?)ThemeColor.Secondary);
            b.AddComponentParameter(4, "Size", (ButtonSize?)ButtonSize.Small);
            b.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(25, value => titleDetails = (HxModal)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Header content: title link, judges, entered and paid counts with the chevron, then date, dog
    /// count against capacity, and the print buttons.
    /// </summary>
    private void RenderSplashHeader(RenderTreeBuilder builder, string title, string headerBorderClass, int? numDogs, string capacity)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "w-100 " + headerBorderClass);
        builder.AddAttribute(2, "style", HeaderStyle);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-column");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex flex-row justify-content-between");

        builder.OpenElement(7, "span");
        // Stops the click on the title from reaching the toggle, so opening the editor does not
        // also expand or collapse the table.
        builder.AddEventStopPropagationAttribute(8, "onclick", true);
        builder.OpenElement(9, "h5");
        builder.AddAttribute(10, "class", "havit-ellipsis hover-link fw-bold");
        builder.AddAttribute(11, "style", "width: fit-content; max-width: 500px;");
        builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditEventSplash));
        builder.AddContent(13, title);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "text-muted");
        builder.AddContent(16, "Judge: ");
        builder.AddContent(17, EventSplashModel.JudgeOneName);
        builder.CloseElement();

        // The second judge line appears unless the name is exactly "Not Set".
        if (EventSplashModel.JudgeTwoName != "Not Set")
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "text-muted");
            builder.AddContent(20, "2nd Judge: ");
            builder.AddContent(21, EventSplashModel.JudgeTwoName);
            builder.CloseElement();
        }

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "d-flex flex-row justify-content-end");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "text-muted  me-2");
        builder.AddContent(26, "Entered: ");
        builder.AddContent(27, EventSplashModel.EnteredScores);
        builder.CloseElement();
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "text-muted");
        builder.AddContent(30, "Paid: ");
        builder.AddContent(31, EventSplashModel.PaidDogs);
        builder.CloseElement();
        // Down chevron while collapsed, up while open.
        RenderIcon(builder, 32, DivCollapsed ? BootstrapIcon.ChevronDown : BootstrapIcon.ChevronUp);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "d-flex flex-row justify-content-between");
        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "text-muted");
        builder.AddContent(37, EventSplashModel.SplashDate.ToLongDateString());
        builder.AddContent(38, " at ");
        builder.AddContent(39, EventSplashModel.SplashDate.ToShortTimeString());
        builder.AddContent(40, " (");
        builder.AddContent(41, numDogs);
        builder.AddContent(42, "/");
        builder.AddContent(43, capacity);
        builder.AddContent(44, ")");
        builder.CloseElement();

        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "d-flex flex-row justify-content-end gap-2");
        // Jump Cards replace Judge Sheet only when the event enables jump cards, has an Id and
        // this splash is a distance jump; otherwise Judge Sheet is shown, not wrapped in a div.
        if (EventEditModel.JumpCards && !string.IsNullOrEmpty(EventEditModel.Id) && EventSplashModel.SplashType == SplashType.DistanceJump)
        {
            builder.OpenElement(47, "div");
            RenderSmallButton(builder, 48, "Jump Cards", PrintJumpCardsAsync);
            builder.CloseElement();
        }
        else
        {
            RenderSmallButton(builder, 49, "Judge Sheet", GoToJudgeSheetAsync);
        }
        builder.OpenElement(50, "div");
        RenderSmallButton(builder, 51, "Ribbon Labels", PrintRibbonLabelsAsync);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Small primary button. The region lets its inner sequence numbers restart at 0 for each call.
    /// </summary>
    private void RenderSmallButton(RenderTreeBuilder builder, int sequence, string text, Func<Task> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxButton>(0);
        builder.AddComponentParameter(1, "Size", (ButtonSize?)ButtonSize.Small);
        builder.AddComponentParameter(2, "Text", text);
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddComponentParameter(4, "Color", (ThemeColor?)ThemeColor.Primary);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// With no dogs only a message is shown. The loader appears while LoadingGrid is set, and the
    /// table and export button are built only while expanded, so collapsed splashes create no row
    /// components.
    /// </summary>
    private void RenderGridContent(RenderTreeBuilder builder, string tableClass)
    {
        builder.OpenElement(0, "div");
        if (EventSplashModel.DogSplashes != null && EventSplashModel.DogSplashes.Any())
        {
            if (EventSplashModel.LoadingGrid)
            {
                builder.AddMarkupContent(1, "<div style=\"height:70px; width:5px;\"></div>");
                builder.OpenComponent<Telerik.Blazor.Components.TelerikLoaderContainer>(2);
                builder.AddComponentParameter(3, "Visible", EventSplashModel.LoadingGrid);
                builder.AddComponentParameter(4, "Text", "Please wait...");
                builder.CloseComponent();
            }
            if (!DivCollapsed)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "d-flex justify-content-end");
                builder.OpenComponent<HxButton>(7);
                builder.AddComponentParameter(8, "Color", (ThemeColor?)ThemeColor.Primary);
                builder.AddComponentParameter(9, "Text", "Export To Excel");
                builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ExportToExcelAsync));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "table-responsive");
                builder.OpenElement(13, "table");
                builder.AddAttribute(14, "class", "table table-striped " + tableClass);
                builder.OpenElement(15, "thead");
                RenderHeaderRow(builder, 16);
                builder.CloseElement();
                builder.OpenElement(17, "tbody");
                // Every row opens its own region at sequence 18; rows have no key, so the diff
                // matches them by position.
                foreach (var item in grid)
                {
                    RenderRow(builder, 18, item);
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        else
        {
            builder.AddMarkupContent(19, "<div class=\"w-100 text-center\">No Dogs Splashes</div>");
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Column order here must match RenderRow: status, number, call name, class, the splash type's
    /// own columns, PNJ, NQ, Score, Division, and two blank headers for the clear and save status
    /// cells.
    /// </summary>
    private void RenderHeaderRow(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "tr");
        builder.AddMarkupContent(1, "<th></th>");
        // Sort headers pass the property name used by SortGrid's reflection lookup.
        RenderSortHeader(builder, 2, "JaldezoNumber", "JALDEZO ID", "min-w-100");
        RenderSortHeader(builder, 3, "CallName", "Call Name", "min-w-110");
        builder.AddMarkupContent(4, "<th class=\"min-w-90\">Class</th>");
        if (EventSplashModel.SplashType == SplashType.DistanceJump)
        {
            builder.AddMarkupContent(5, "<th class=\"min-w-100 text-end\">Jump 1 FT</th><th class=\"min-w-100\">IN</th><th class=\"min-w-100 text-end\">Jump 2 FT</th><th class=\"min-w-100\">IN</th>");
        }
        else if (EventSplashModel.SplashType == SplashType.AirRetrieve)
        {
            builder.AddMarkupContent(6, "<th class=\"min-w-100\">Highest Grab</th><th class=\"min-w-100\">1st Grab</th><th class=\"min-w-100\">1st Miss</th><th class=\"min-w-100\">Grabs</th><th class=\"min-w-100\">Misses</th><th>VW</th>");
        }
        else if (EventSplashModel.SplashType == SplashType.HydroDash)
        {
            builder.AddMarkupContent(7, "<th class=\"min-w-100\">Time 1</th><th class=\"min-w-100\">Time 2</th>");
        }
        RenderTooltipHeader(builder, 8, "Paid No Jump", "PNJ");
        RenderTooltipHeader(builder, 9, "Non-Qualifying", "NQ");
        builder.AddMarkupContent(10, "<th class=\"min-w-70\">Score</th>");
        RenderSortHeader(builder, 11, "Division", "Division", "min-w-100");
        builder.AddMarkupContent(12, "<th></th><th></th>");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Clickable header calling SortGrid. An arrow shows only on the current column while a
    /// direction is set, so after the third click it disappears.
    /// </summary>
    private void RenderSortHeader(RenderTreeBuilder builder, int sequence, string columnName, string text, string widthClass)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "th");
        builder.AddAttribute(1, "class", widthClass + " cursor-pointer user-select-none");
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SortGrid(columnName)));
        builder.AddContent(3, text);
        if (columnName == CurrentColumnSort)
        {
            if (IsAscending == true)
            {
                RenderIcon(builder, 4, BootstrapIcon.ArrowUp);
            }
            else if (IsAscending == false)
            {
                RenderIcon(builder, 5, BootstrapIcon.ArrowDown);
            }
        }
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Header cell whose short text carries the full meaning as a tooltip.
    /// </summary>
    private static void RenderTooltipHeader(RenderTreeBuilder builder, int sequence, string tooltip, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "th");
        RenderTooltip(builder, 1, tooltip, b => b.AddContent(0, text));
        builder.CloseElement();
        builder.CloseRegion();
    }

    private static void RenderTooltip(RenderTreeBuilder builder, int sequence, string text, RenderFragment childContent)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxTooltip>(0);
        builder.AddComponentParameter(1, "Text", text);
        builder.AddComponentParameter(2, "ChildContent", childContent);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Icon component; CssClass is added only when given so the component's default applies
    /// otherwise.
    /// </summary>
    private static void RenderIcon(RenderTreeBuilder builder, int sequence, IconBase icon, string? cssClass = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxIcon>(0);
        builder.AddComponentParameter(1, "Icon", icon);
        if (cssClass is not null)
        {
            builder.AddComponentParameter(2, "CssClass", cssClass);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// One table row. The status cell prefers the award icon when a title was earned, then checked
    /// in, then not checked in.
    /// </summary>
    private void RenderRow(RenderTreeBuilder builder, int sequence, DogSplashGridModel item)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "tr");

        builder.OpenElement(1, "td");
        builder.AddAttribute(2, "class", item.NotScoredYet ? "not-scored" : "scored");
        if (item.Title != null)
        {
            RenderTooltip(builder, 3, "New Title Earned (click for details)", b =>
            {
                b.OpenComponent<HxIcon>(0);
                b.AddComponentParameter(1, "Icon", BootstrapIcon.AwardFill);
                b.AddComponentParameter(2, "CssClass", "fs-4 text-primary");
                b.AddComponentParameter(3, "style", "cursor:pointer;");
                // Clicking the award opens the modal with this row's title.
                b.AddComponentParameter(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleShowClickAsync(item.Title)));
                b.CloseComponent();
            });
        }
        else if (item.IsCheckedIn)
        {
            RenderTooltip(builder, 4, "Checked In", b => RenderIcon(b, 0, BootstrapIcon.CheckCircleFill, "fs-4 text-success"));
        }
        else
        {
            RenderTooltip(builder, 5, "Not Checked In", b => RenderIcon(b, 0, BootstrapIcon.XCircleFill, "fs-4 text-danger"));
        }
        builder.CloseElement();

        builder.OpenElement(6, "td");
        builder.AddContent(7, item.JaldezoNumber);
        builder.CloseElement();

        builder.OpenElement(8, "td");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "custom-ellipsis hover-link");
        builder.AddAttribute(11, "style", "cursor: pointer;");
        // Clicking the call name opens the dog's edit page.
        builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ViewDog(item.DogId)));
        builder.AddContent(13, item.CallName);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(14, "td");
        builder.AddAttribute(15, "class", "min-w-90");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "d-flex align-items-center");
        builder.AddContent(18, item.Class);
        builder.CloseElement();
        builder.CloseElement();

        if (EventSplashModel.SplashType == SplashType.DistanceJump)
        {
            // Feet cells are right-aligned and inches left-aligned so each jump reads as one pair.
            RenderNumberCell(builder, 19, item, "Jump1Ft", item.Jump1Ft, () => item.Jump1Ft, "text-end", ValidationMessageMode.Regular);
            RenderNumberCell(builder, 20, item, "Jump1In", item.Jump1In, () => item.Jump1In, null, ValidationMessageMode.Regular);
            RenderNumberCell(builder, 21, item, "Jump2Ft", item.Jump2Ft, () => item.Jump2Ft, "text-end", ValidationMessageMode.Regular);
            RenderNumberCell(builder, 22, item, "Jump2In", item.Jump2In, () => item.Jump2In, null, ValidationMessageMode.Regular);
        }
        else if (EventSplashModel.SplashType == SplashType.AirRetrieve)
        {
            RenderNumberCell(builder, 23, item, "HighestGrab", item.HighestGrab, () => item.HighestGrab);
            RenderNumberCell(builder, 24, item, "FirstGrab", item.FirstGrab, () => item.FirstGrab);
            RenderNumberCell(builder, 25, item, "FirstMiss", item.FirstMiss, () => item.FirstMiss);
            RenderNumberCell(builder, 26, item, "TotalGrabs", item.TotalGrabs, () => item.TotalGrabs);
            RenderNumberCell(builder, 27, item, "TotalMisses", item.TotalMisses, () => item.TotalMisses);
            // The Vw flag goes through the bool ValueChanged overload and so also recomputes and
            // saves the row.
            RenderCheckBoxCell(builder, 28, item, "Vw", item.Vw, () => item.Vw);
        }
        else if (EventSplashModel.SplashType == SplashType.HydroDash)
        {
            // Typing only stores the text through the setter; scoring and saving wait for
            // OnChange, which Time1Changed or Time2Changed handles.
            RenderTimeCell(builder, 29, item, "Time1String", item.Time1String, value => item.Time1String = value, () => item.Time1String, value => Time1Changed(value, item));
            RenderTimeCell(builder, 30, item, "Time2String", item.Time2String, value => item.Time2String = value, () => item.Time2String, value => Time2Changed(value, item));
        }

        // Ticking PNJ or NQ rescoring the row runs the multiplier, so PNJ blanks every value and
        // NQ zeroes them.
        RenderCheckBoxCell(builder, 31, item, "PaidNoJump", item.PaidNoJump, () => item.PaidNoJump);
        RenderCheckBoxCell(builder, 32, item, "NonQualifying", item.NonQualifying, () => item.NonQualifying);

        builder.OpenElement(33, "td");
        builder.AddContent(34, item.Score);
        builder.CloseElement();

        builder.OpenElement(35, "td");
        builder.AddContent(36, item.Division);
        builder.CloseElement();

        builder.OpenElement(37, "td");
        // The clear icon appears only once the row has a score.
        if (!item.NotScoredYet)
        {
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "d-flex justify-content-center");
            RenderTooltip(builder, 40, "Clear Scores", b =>
            {
                b.OpenComponent<HxIcon>(0);
                b.AddComponentParameter(1, "Icon", BootstrapIcon.XCircle);
                b.AddComponentParameter(2, "style", "cursor: pointer;");
                b.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ClearScores(item)));
                b.CloseComponent();
            });
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(41, "td");
        // Spinner while the row is saving, a check mark otherwise.
        if (item.IsSaving)
        {
            builder.OpenComponent<HxSpinner>(42);
            builder.AddComponentParameter(43, "Size", SpinnerSize.Small);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<HxIcon>(44);
            builder.AddComponentParameter(45, "Icon", BootstrapIcon.Check);
            builder.AddComponentParameter(46, "CssClass", "text-success fs-4");
            builder.AddComponentParameter(47, "title", "Row saved succesfully");
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Integer input with no decimals. Value and ValueExpression let the component bind and find
    /// validation state, and each change goes through ValueChanged with the property name. The
    /// optional CSS class and message mode are added only when given.
    /// </summary>
    private void RenderNumberCell(RenderTreeBuilder builder, int sequence, DogSplashGridModel item, string property, int? value, Expression<Func<int?>> valueExpression, string? inputCssClass = null, ValidationMessageMode? validationMessageMode = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenComponent<HxInputNumber<int?>>(1);
        if (inputCssClass is not null)
        {
            builder.AddComponentParameter(2, "InputCssClass", inputCssClass);
        }
        if (validationMessageMode is not null)
        {
            builder.AddComponentParameter(3, "ValidationMessageMode", validationMessageMode);
        }
        builder.AddComponentParameter(4, "Decimals", (int?)0);
        builder.AddComponentParameter(5, "Value", value);
        builder.AddComponentParameter(6, "ValueExpression", valueExpression);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? val) => ValueChanged(val, item, property)));
        builder.CloseComponent();
        RenderValidationMessages(builder, 8, item, property);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Centred checkbox whose change goes through the bool ValueChanged overload with the property
    /// name.
    /// </summary>
    private void RenderCheckBoxCell(RenderTreeBuilder builder, int sequence, DogSplashGridModel item, string property, bool value, Expression<Func<bool>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "d-flex justify-content-center");
        builder.AddAttribute(3, "style", "text-align:center;");
        builder.OpenComponent<Telerik.Blazor.Components.TelerikCheckBox<bool>>(4);
        builder.AddComponentParameter(5, "Value", value);
        builder.AddComponentParameter(6, "ValueExpression", valueExpression);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool val) => ValueChanged(val, item, property)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Masked time input: two digits, a dot and three digits, with zeros as the prompt.
    /// IncludeLiterals keeps the dot in the value, so the stored text looks like "12.345", which
    /// UpdateModelAsync parses.
    /// </summary>
    private void RenderTimeCell(RenderTreeBuilder builder, int sequence, DogSplashGridModel item, string property, string? value, Action<string> setValue, Expression<Func<string>> valueExpression, Func<object, Task> onChange)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "d-flex flex-row align-items-center");
        builder.AddAttribute(3, "style", "gap:5px;");
        builder.OpenComponent<Telerik.Blazor.Components.TelerikMaskedTextBox>(4);
        builder.AddComponentParameter(5, "InputMode", "decimal");
        builder.AddComponentParameter(6, "OnChange", EventCallback.Factory.Create<object>(this, onChange));
        builder.AddComponentParameter(7, "Class", "text-end");
        builder.AddComponentParameter(8, "Mask", "00.000");
        builder.AddComponentParameter(9, "IncludeLiterals", true);
        builder.AddComponentParameter(10, "Prompt", '0');
        builder.AddComponentParameter(11, "PromptPlaceholder", (char?)'0');
        builder.AddComponentParameter(12, "Value", value);
        builder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddComponentParameter(14, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        RenderValidationMessages(builder, 15, item, property);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Messages appear only under the row held by the current EditContext, joined with spaces; the
    /// model is compared by reference.
    /// </summary>
    private void RenderValidationMessages(RenderTreeBuilder builder, int sequence, DogSplashGridModel item, string fieldName)
    {
        builder.OpenRegion(sequence);
        if (EditContext.Model == (object)item && ValidationMessages(fieldName).Any())
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-danger");
            builder.AddContent(2, string.Join(" ", ValidationMessages(fieldName)));
            builder.CloseElement();
        }
        builder.CloseRegion();
    }

    /// <summary>
    /// Modal body listing the title's description and code, date earned, owner, legs, call name and
    /// number in two columns.
    /// </summary>
    private void RenderTitleDetails(RenderTreeBuilder builder)
    {
        var title = modalModel!;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex align-items-center flex-column mt-4");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row d-flex");
        RenderTitleDetail(builder, 4, "col-8 d-flex flex-column", "Title", title.Description + " (" + title.Title + ")");
        RenderTitleDetail(builder, 5, "col-4 d-flex flex-column", "Date Earned", title.DateEarned.ToShortDateString());
        RenderTitleDetail(builder, 6, "col-8 d-flex flex-column", "Owner Name", title.OwnerName);
        RenderTitleDetail(builder, 7, "col-4 d-flex flex-column", "Title Legs", title.TotalJumps.ToString());
        RenderTitleDetail(builder, 8, "col-8 d-flex flex-column", "Call Name", title.CallName);
        RenderTitleDetail(builder, 9, "col-4 d-flex flex-column", "JALDEZO #", title.JaldezoNumber.ToString());
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Bold label over a muted value inside one grid column.
    /// </summary>
    private static void RenderTitleDetail(RenderTreeBuilder builder, int sequence, string columnClass, string label, string? value)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "fw-bold mb-2");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.OpenElement(5, "p");
        builder.AddAttribute(6, "class", "text-muted");
        builder.AddContent(7, value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
