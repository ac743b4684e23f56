/*
 * Renders a dog's Jump History tab from AllJumps, which is grouped first by splash type and then
 * by event. Each splash type gets an h5 heading, and each event under it gets an HxCard whose
 * header is the event's name and whose body is an HxGrid of that event's jumps. The grid columns
 * are built through AddJumpColumn, and the score columns format their values with the group's
 * splash type. A null or empty AllJumps shows one centred message instead.
 */
using Agilx.Extensions;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.SplashJumps;

namespace Jaldezo.Client.Pages.Dogs;

public partial class DogDetail
{
    /// <summary>
    /// The Jump History tab: one card per splash type, one grid per event (AllJumps, loaded by
    /// GetSplashJumpsAsync), like the member page's RenderJumpHistory.
    /// </summary>
    private void RenderJumpHistoryTab(RenderTreeBuilder builder)
    {
        // Both the null and the empty case end here, before the loops run.
        if (AllJumps == null || !AllJumps.Any())
        {
            builder.AddMarkupContent(0, "<div class=\"w-100 text-center\">No Jump History</div>");
            return;
        }
        // The same sequence numbers repeat for every group and event; Blazor's diff treats this
        // like output from a loop.
        foreach (var grouping in AllJumps)
        {
            builder.OpenElement(1, "h5");
            builder.AddAttribute(2, "class", "mt-3");
            builder.AddContent(3, grouping.SplashType.GetDisplayAttribute());
            builder.CloseElement();
            // eventJumps holds one event's rows; foreach gives each iteration a new variable, so
            // every card's lambdas keep their own event and group.
            foreach (var eventJumps in grouping.Jumps)
            {
                builder.OpenComponent<HxCard>(4);
                // The header text comes from the first row's EventName; with no rows, the ?.
                // leaves the header empty rather than throwing.
                builder.AddAttribute(5, "HeaderTemplate", (RenderFragment)(header => header.AddContent(0, eventJumps.FirstOrDefault()?.EventName)));
                builder.AddAttribute(6, "BodyTemplate", (RenderFragment)(body =>
                {
                    body.OpenComponent<HxGrid<SplashJumpGridModel>>(0);
                    // The request is ignored, so the grid always gets this event's rows from
                    // GetGridData.
                    body.AddComponentParameter(1, "DataProvider", (GridDataProviderDelegate<SplashJumpGridModel>)(request => GetGridData(eventJumps)));
                    // A page size this large keeps an event's jumps on a single page.
                    body.AddComponentParameter(2, "PageSize", 10000);
                    body.AddAttribute(3, "Columns", (RenderFragment)(columns =>
                    {
                        AddJumpColumn(columns, "Division", s => s.Division);
                        // The format gives a month with no leading zero, a two-digit day and a
                        // 12-hour time with AM/PM.
                        AddJumpColumn(columns, "Date", s => s.Date.ToString("M/dd/yyyy h:mm tt"));
                        // A Splash of 2 shows as "Splash #2".
                        AddJumpColumn(columns, "Splash", s => "Splash #" + s.Splash);
                        AddJumpColumn(columns, "Jump 1", s => s.Splash1Score.DisplayWithSplashType(grouping.SplashType));
                        AddJumpColumn(columns, "Jump 2", s => s.Splash2Score.DisplayWithSplashType(grouping.SplashType));
                        // A Hydro Dash time is best when lowest (of the jumps recorded), as on the scoreboards.
                        AddJumpColumn(columns, "Best Score", s => (grouping.SplashType == SplashType.HydroDash ? new[] { s.Splash1Score, s.Splash2Score }.Min()
                            : new[] { s.Splash1Score, s.Splash2Score }.Max()).DisplayWithSplashType(grouping.SplashType));
                    }));
                    body.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }
    }

    /// <summary>
    /// Adds one text column; each call reuses sequence numbers 0–2 within the column fragment.
    /// </summary>
    private static void AddJumpColumn(RenderTreeBuilder builder, string headerText, Func<SplashJumpGridModel, string> itemTextSelector)
    {
        builder.OpenComponent<HxGridColumn<SplashJumpGridModel>>(0);
        builder.AddComponentParameter(1, "HeaderText", headerText);
        builder.AddComponentParameter(2, "ItemTextSelector", itemTextSelector);
        builder.CloseComponent();
    }
}
