/*
 * Renders judge sheet rows in a Telerik grid whose rows can be dragged, resized and reordered, and
 * whose columns depend on the model's SplashType. BuildRenderTree passes the data, row handlers
 * and column fragment to the grid and captures the grid reference into Grid. UpdateData replaces
 * and sorts Data, then uses that captured reference to make the grid re-read it, so it must run
 * after the first render. A row drop edits Data in place. Each cell is drawn by a per-row
 * RenderFragment built from small helpers that use fixed sequence offsets.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Events;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Events;

public class JudgeSheetGrid : ComponentBase
{
    /// <summary>
    /// Raw markup for each attempt cell, the same for every row: an empty upper half above a
    /// bordered lower half that holds three bold labels.
    /// </summary>
    private const string AttemptMarkup =
        "<div class=\"d-flex flex-column justify-content-end\" style=\"height:36px; margin:-4px;\"><div style=\"height:50%\"></div>" +
        "<div class=\"d-flex flex-row justify-content-around fw-bold align-items-end border-top-gray\" style=\"height:50%;\">" +
        "<div>M</div><div>G</div><div>M</div></div></div>";

    /// <summary>
    /// Only SplashType is read from the model, both to pick the column set and to set the Dog
    /// column width.
    /// </summary>
    [Parameter] public required EventJudgeSheetModel Model { get; set; }

    /// <summary>
    /// Stays null until UpdateData assigns it; drops reorder the list in place, while sorting swaps
    /// in a new list.
    /// </summary>
    public List<EventJudgeSheetItem> Data { get; set; } = null!;

    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree and used only by UpdateData to call
    /// Rebind.
    /// </summary>
    private TelerikGrid<EventJudgeSheetItem> Grid { get; set; } = null!;


    /// <summary>
    /// Removing the item first means the destination index is looked up in the list without the
    /// dragged row. Example: [A,B,C,D], drag A after C: remove gives [B,C,D], C is at 1, After
    /// makes it 2, insert gives [B,C,A,D]. A Before drop inserts at the destination's own index,
    /// just ahead of it.
    /// </summary>
    private void OnRowDropHandler(GridRowDropEventArgs<EventJudgeSheetItem> args)
    {
        //after the user reorders the entities in the Grid
        Data.Remove(args.Item);
        var index = Data.IndexOf(args.DestinationItem);
        if (args.DropPosition == GridRowDropPosition.After)
        {
            index += 1;
        }


        Data.Insert(index, args.Item);
    }

    /// <summary>
    /// OrderBy is stable, so rows with equal keys keep their incoming order. A sort value with no
    /// case leaves the passed list as given. Grid is null until the component has rendered, so
    /// calling this earlier fails at Rebind.
    /// </summary>
    public void UpdateData(EventJudgeSheet.Sorts sort, List<EventJudgeSheetItem> data)
    {
        Data = data;
        switch (sort)
        {
            case EventJudgeSheet.Sorts.CallNameAsc:
                // Both call-name sorts use DogName as the key.
                Data = Data.OrderBy(m => m.DogName).ToList();
                break;
            case EventJudgeSheet.Sorts.CallNameDesc:
                Data = Data.OrderByDescending(m => m.DogName).ToList();
                break;
            case EventJudgeSheet.Sorts.Breed:
                Data = Data.OrderBy(m => m.Breed).ToList();
                break;
            case EventJudgeSheet.Sorts.Class:
                Data = Data.OrderBy(m => m.Class).ToList();
                break;
            case EventJudgeSheet.Sorts.Owner:
                Data = Data.OrderBy(m => m.Owner).ToList();
                break;
        }
        // Data changed outside the parameter flow, so the grid must be told to reload it.
        Grid.Rebind();
    }

    /// <summary>
    /// The grid is built by hand. Sequence numbers are fixed literals so that the renderer can
    /// match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikGrid<EventJudgeSheetItem>>(0);
        builder.AddComponentParameter(1, "Data", Data);
        builder.AddComponentParameter(2, "Class", "grid-no-scroll custom-row-draggable-col-width");
        builder.AddComponentParameter(3, "RowDraggable", true);
        builder.AddComponentParameter(4, "Resizable", true);
        builder.AddComponentParameter(5, "Reorderable", true);
        // The cast picks the delegate type the grid's OnRowRender parameter expects.
        builder.AddComponentParameter(6, "OnRowRender", (Action<GridRowRenderEventArgs>)OnRowRenderHandler);
        builder.AddComponentParameter(7, "OnRowDrop",
            EventCallback.Factory.Create<GridRowDropEventArgs<EventJudgeSheetItem>>(this, OnRowDropHandler));
        // Drag settings are a nested fragment; during a drag the clue shows the row's DogName.
        builder.AddComponentParameter(8, "GridSettings", (RenderFragment)(settings =>
        {
            settings.OpenComponent<GridRowDraggableSettings>(0);
            settings.AddComponentParameter(1, "DragClueField", nameof(EventJudgeSheetItem.DogName));
            settings.CloseComponent();
        }));
        builder.AddComponentParameter(9, "GridColumns", (RenderFragment)BuildColumns);
        builder.AddComponentReferenceCapture(10, grid => Grid = (TelerikGrid<EventJudgeSheetItem>)grid);
        builder.CloseComponent();
    }

    private static void OnRowRenderHandler(GridRowRenderEventArgs args)
    {
        // Every row gets the same class; no row data is read.
        args.Class = "prevent-page-break";
    }

    /// <summary>
    /// The Dog column comes first for every type: 70px for AirRetrieve and 140px otherwise.
    /// DistanceJump adds Owner, History and two feet/inch jumps. AirRetrieve adds Recent, Practice,
    /// eight attempt columns, Highest, Grabs and Misses. HydroDash adds Owner and two seconds
    /// columns. Any other SplashType gets only the Dog column.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        AddColumn(builder, "Dog", Model.SplashType == SplashType.AirRetrieve ? "70px" : "140px", DogTemplate,
            field: nameof(EventJudgeSheetItem.JaldezoId));

        if (Model.SplashType == SplashType.DistanceJump)
        {
            AddColumn(builder, "Owner", "140px", field: nameof(EventJudgeSheetItem.Owner));
            AddColumn(builder, "History", "140px", HistoryTemplate);
            AddColumn(builder, "Jump #1", "110px",
                item => FeetInchesJump(item.Splash1.ToFeetOnly(), item.Splash1.ToInchRemainder()));
            AddColumn(builder, "Jump #2", "110px",
                item => FeetInchesJump(item.Splash2.ToFeetOnly(), item.Splash2.ToInchRemainder()));
        }
        else if (Model.SplashType == SplashType.AirRetrieve)
        {
            AddColumn(builder, "Recent", "40px", RecentTemplate, headerClass: "fw-bold text-center",
                textAlign: ColumnTextAlign.Center);
            // Practice cells are fixed empty markup; the row is ignored.
            AddColumn(builder, "Practice", "45px",
                _ => inner => inner.AddMarkupContent(0, "<div class=\"d-flex flex-row\"><div class=\"flex-grow-1 text-end\"></div></div>"));
            AddAttemptColumn(builder, "Start");
            // Seven columns, #2 through #8; with Start this gives eight attempt columns. The
            // header is raw markup, so the br tag breaks the line.
            for (var jump = 2; jump <= 8; jump++)
            {
                AddAttemptColumn(builder, $"Jump<br> #{jump}");
            }
            AddColumn(builder, "Highest", "42px",
                item => inner => AddDiv(inner, 0, "fw-bold fs-6", item.HighestGrab.ToFeetInches(false)));
            AddColumn(builder, "Grabs", "40px",
                item => CountsTemplate(item.FirstGrab.ToFeetInches(true), item.TotalGrabs?.ToString("0")));
            AddColumn(builder, "Misses", "40px",
                item => CountsTemplate(item.FirstMiss.ToFeetInches(true), item.TotalMisses?.ToString("0")));
        }
        else if (Model.SplashType == SplashType.HydroDash)
        {
            AddColumn(builder, "Owner", "140px", field: nameof(EventJudgeSheetItem.Owner));
            AddColumn(builder, "Jump #1", "110px", item => SecondsJump(item.Splash1));
            AddColumn(builder, "Jump #2", "110px", item => SecondsJump(item.Splash2));
        }
    }

    /// <summary>
    /// Optional parameters are only added when non-null, so the grid's defaults apply otherwise.
    /// Each parameter keeps its own sequence number whether or not the earlier ones were added.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, string? title, string width,
        Func<EventJudgeSheetItem, RenderFragment>? template = null, string? field = null,
        string headerClass = "fw-bold", ColumnTextAlign? textAlign = null, RenderFragment? headerTemplate = null)
    {
        builder.OpenComponent<GridColumn>(0);
        if (field != null)
        {
            builder.AddComponentParameter(1, "Field", field);
        }
        if (title != null)
        {
            builder.AddComponentParameter(2, "Title", title);
        }
        builder.AddComponentParameter(3, "Width", width);
        builder.AddComponentParameter(4, "HeaderClass", headerClass);
        if (textAlign != null)
        {
            builder.AddComponentParameter(5, "TextAlign", textAlign);
        }
        if (headerTemplate != null)
        {
            builder.AddComponentParameter(6, "HeaderTemplate", headerTemplate);
        }
        if (template != null)
        {
            // The grid hands over the row as object, so it is cast back before the row template is
            // called.
            builder.AddComponentParameter(7, "Template",
                (RenderFragment<object>)(context => template((EventJudgeSheetItem)context)));
        }
        builder.CloseComponent();
    }

    private static void AddAttemptColumn(RenderTreeBuilder builder, string header)
    {
        // Attempt columns have no title; the header comes only from headerTemplate, and every cell
        // shows AttemptMarkup.
        AddColumn(builder, null, "38px", _ => inner => inner.AddMarkupContent(0, AttemptMarkup),
            textAlign: ColumnTextAlign.Center,
            headerTemplate: inner => inner.AddMarkupContent(0, $"<div class=\"text-center\">{header}</div>"));
    }

    /// <summary>
    /// Sequence numbers leave gaps because each AddDiv uses its number plus the next two; for
    /// example the class div at 12 uses 12–14, below 20.
    /// </summary>
    private static RenderFragment DogTemplate(EventJudgeSheetItem item) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-row");
        AddDiv(builder, 4, "fw-bold flex-grow-1", item.DogName);
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "d-flex");
        AddDiv(builder, 12, null, item.Class);
        builder.OpenElement(20, "div");
        // The wrapping div at 20 is emitted either way, so the layout holds whether or not the
        // check icon appears.
        if (item.IsVerified)
        {
            builder.OpenComponent<HxIcon>(21);
            builder.AddComponentParameter(22, "Icon", BootstrapIcon.Check);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(30, "div");
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "d-flex flex-row gap-1");
        AddDiv(builder, 33, null, item.JaldezoId);
        builder.AddMarkupContent(40, "<div>|</div>");
        AddDiv(builder, 41, "single-line-truncate", item.Breed);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    };

    private static RenderFragment HistoryTemplate(EventJudgeSheetItem item) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-row");
        // AddLabeledValue uses its start number through start+6, so 2–8 stays clear of 20.
        AddLabeledValue(builder, 2, "Recent Avg", item.Recent.ToFeetInches(false));
        AddLabeledValue(builder, 20, "Best", item.Best.ToFeetInches(false));
        builder.CloseElement();
    };

    private static RenderFragment RecentTemplate(EventJudgeSheetItem item) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-row");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-row justify-content-center flex-grow-1");
        AddDiv(builder, 4, "fw-bold", item.Recent.ToFeetInches(false));
        builder.CloseElement();
        builder.CloseElement();
    };

    /// <summary>
    /// Values come in as object so any formatted or null value can be shown; each AddDiv is three
    /// numbers apart (2, 5, 8, 11) to fit its three slots.
    /// </summary>
    private static RenderFragment FeetInchesJump(object? feet, object? inches) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-row align-items-center");
        AddDiv(builder, 2, "flex-grow-1 text-end fw-bold fs-6", feet);
        AddDiv(builder, 5, "flex-grow-1 text-end", "ft");
        AddDiv(builder, 8, "flex-grow-1 text-end fw-bold fs-6", inches);
        AddDiv(builder, 11, "flex-grow-1 text-end", "in");
        builder.CloseElement();
    };

    private static RenderFragment SecondsJump(object? seconds) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-row align-items-center");
        AddDiv(builder, 2, "flex-grow-1 text-end fw-bold fs-6", seconds);
        AddDiv(builder, 5, "flex-grow-1 text-end", "secs");
        builder.CloseElement();
    };

    /// <summary>
    /// Splits a fixed 36px cell into two halves, First above and Total below; AddCount uses start
    /// through start+8, so the calls at 3 and 20 don't overlap.
    /// </summary>
    private static RenderFragment CountsTemplate(object? first, object? total) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column");
        builder.AddAttribute(2, "style", "height:36px; margin:-4px;");
        AddCount(builder, 3, "first-padding", "height:50%", "First", first);
        AddCount(builder, 20, "total-padding border-top-gray", "height:50%;", "Total", total);
        builder.CloseElement();
    };

    /// <summary>
    /// The label span and the bold value span sit side by side; a null value renders as nothing
    /// after the label.
    /// </summary>
    private static void AddCount(RenderTreeBuilder builder, int sequence, string cssClass, string style, string label, object? value)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", cssClass);
        builder.AddAttribute(sequence + 2, "style", style);
        builder.OpenElement(sequence + 3, "span");
        builder.AddContent(sequence + 4, label);
        builder.CloseElement();
        builder.OpenElement(sequence + 5, "span");
        builder.AddAttribute(sequence + 6, "style", "font-size:1.2em;");
        builder.AddAttribute(sequence + 7, "class", "fw-bold ps-1");
        builder.AddContent(sequence + 8, value);
        builder.CloseElement();
        builder.CloseElement();
    }

    private static void AddLabeledValue(RenderTreeBuilder builder, int sequence, string label, object? value)
    {
        // A label above a bold value; the AddDiv at +4 fills +4 to +6.
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", "d-flex flex-column flex-grow-1");
        builder.OpenElement(sequence + 2, "div");
        builder.AddContent(sequence + 3, label);
        builder.CloseElement();
        AddDiv(builder, sequence + 4, "fw-bold", value);
        builder.CloseElement();
    }

    /// <summary>
    /// Uses three sequence numbers. The class slot stays reserved even when cssClass is null, so
    /// the content keeps the same number.
    /// </summary>
    private static void AddDiv(RenderTreeBuilder builder, int sequence, string? cssClass, object? content)
    {
        builder.OpenElement(sequence, "div");
        if (cssClass != null)
        {
            builder.AddAttribute(sequence + 1, "class", cssClass);
        }
        builder.AddContent(sequence + 2, content);
        builder.CloseElement();
    }
}
