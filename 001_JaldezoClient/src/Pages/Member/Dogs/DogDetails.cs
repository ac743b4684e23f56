/*
 * Builds, in code, the jump-history grid for one splash type. RenderSplashJumpGrid opens an HxGrid
 * bound to the caller's data provider and hands its Columns fragment to RenderSplashJumpColumns.
 * That method adds the shared division, date and splash columns, then the score columns the splash
 * type calls for. Every column goes through AddGridColumn, which wraps it in its own render region
 * so its inner sequence numbers can repeat from one column to the next.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Shared.Constants;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.SplashJumps;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;

namespace Jaldezo.Client.Pages.Member.Dogs;

public partial class DogDetails
{
    /// <summary>
    /// The grid fetches its rows through dataProvider, so this method only describes the component
    /// and loads no data itself; tableClass and splashType come from the caller.
    /// </summary>
    private void RenderSplashJumpGrid(RenderTreeBuilder builder, string tableClass, GridDataProviderDelegate<SplashJumpGridModel> dataProvider, SplashType splashType)
    {
        builder.OpenComponent<HxGrid<SplashJumpGridModel>>(580);
        builder.AddComponentParameter(581, "DataProvider", dataProvider);
        // A page size of 10000 lets up to 10000 jumps show on a single page.
        builder.AddComponentParameter(582, "PageSize", (int?)10000);
        builder.AddComponentParameter(583, "Responsive", (bool?)true);
        builder.AddComponentParameter(584, "Striped", (bool?)true);
        builder.AddComponentParameter(585, "SelectionEnabled", false);
        builder.AddComponentParameter(586, "TableCssClass", tableClass);
        // Columns is a render fragment, so the column list is rebuilt whenever the grid renders
        // its columns, using the splashType captured when this grid was rendered.
        builder.AddAttribute(587, "Columns", (RenderFragment)(columnsBuilder => RenderSplashJumpColumns(columnsBuilder, splashType)));
        builder.CloseComponent();
    }

    private static void RenderSplashJumpColumns(RenderTreeBuilder builder, SplashType splashType)
    {
        // If Division is null, the selector returns null instead of throwing.
        AddGridColumn(builder, 588, "fw-bold text-muted", "jump-division-col", "Division", s => s.Division?.ToString());
        // The format writes the month without a leading zero, a two-digit day, a four-digit year
        // and a 12-hour time with an AM/PM designator.
        AddGridColumn(builder, 594, "fw-bold text-muted", "jump-date-col", "Date", s => s.Date.ToString("M/dd/yyyy h:mm tt"));
        AddGridColumn(builder, 600, "fw-bold text-muted", "jump-splash-col", "Splash", s => "Splash #" + s.Splash);

        // Only the four listed splash types add score columns. Any other value leaves the grid
        // with just the three columns above.
        switch (splashType)
        {
            case SplashType.Classic:
                AddGridColumn(builder, 605, "fw-bold text-muted jump-score-col", "jump-score-col", "Jump 1", s => s.Splash1Score.ToFeetInches(false));
                AddGridColumn(builder, 611, "fw-bold text-muted jump-score-col", "jump-score-col", "Jump 2", s => s.Splash2Score.ToFeetInches(false));
                // A missing jump counts as 0 here. Jumps of 20 and none give a best of 20, and two
                // missing jumps pass 0 to ToFeetInches.
                AddGridColumn(builder, 617, "fw-bold text-muted jump-score-col", "jump-score-col", "Best Score", s => Math.Max(s.Splash1Score ?? 0, s.Splash2Score ?? 0).ToFeetInches());
                break;
            // Top9 shows the same three score columns as Classic, but under its own sequence
            // numbers.
            case SplashType.Top9:
                AddGridColumn(builder, 622, "fw-bold text-muted jump-score-col", "jump-score-col", "Jump 1", s => s.Splash1Score.ToFeetInches(false));
                AddGridColumn(builder, 628, "fw-bold text-muted jump-score-col", "jump-score-col", "Jump 2", s => s.Splash2Score.ToFeetInches(false));
                AddGridColumn(builder, 634, "fw-bold text-muted jump-score-col", "jump-score-col", "Best Score", s => Math.Max(s.Splash1Score ?? 0, s.Splash2Score ?? 0).ToFeetInches());
                break;
            case SplashType.FrisbeeStyleGrabs:
                AddGridColumn(builder, 639, "fw-bold text-muted jump-score-col", "jump-score-col", "First Grab", s => s.FirstGrab.ToFeetInches());
                AddGridColumn(builder, 645, "fw-bold text-muted jump-score-col", "jump-score-col", "Highest Grab", s => s.HighestGrab.ToFeetInches());
                AddGridColumn(builder, 651, "fw-bold text-muted jump-score-col", "jump-score-col", "First Miss", s => s.FirstMiss.ToFeetInches());
                // Miss and grab counts are shown as plain numbers, while the three grab heights go
                // through ToFeetInches.
                AddGridColumn(builder, 657, "fw-bold text-muted jump-score-col", "jump-score-col", "Total Misses", s => s.TotalMisses.ToString());
                AddGridColumn(builder, 663, "fw-bold text-muted jump-score-col", "jump-score-col", "Total Grabs", s => s.TotalGrabs.ToString());
                break;
            case SplashType.AirTime:
                // Air time is shown to three decimals, as in 1.234. A missing jump yields null
                // text through the null-conditional call.
                AddGridColumn(builder, 668, "fw-bold text-muted jump-score-col", "jump-score-col", "Jump 1", s => s.Splash1Score?.ToString("N3"));
                AddGridColumn(builder, 674, "fw-bold text-muted jump-score-col", "jump-score-col", "Jump 2", s => s.Splash2Score?.ToString("N3"));
                // AirTime uses the minimum of the recorded jumps, and a missing jump is skipped. With
                // jumps of 1.234 and none, this shows 1.234.
                AddGridColumn(builder, 680, "fw-bold text-muted jump-score-col", "jump-score-col", "Best Score", s => Math.Min(s.Splash1Score ?? s.Splash2Score ?? 0, s.Splash2Score ?? s.Splash1Score ?? 0).ToString("N3"));
                break;
        }
    }

    /// <summary>
    /// sequence is the column's position in the parent tree and must differ for each call against
    /// the same builder. The numbers 0 to 4 inside restart within each region, so they never
    /// collide across columns.
    /// </summary>
    private static void AddGridColumn(RenderTreeBuilder builder, int sequence, string headerCssClass, string itemCssClass, string headerText, Func<SplashJumpGridModel, string> itemTextSelector)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxGridColumn<SplashJumpGridModel>>(0);
        builder.AddComponentParameter(1, "HeaderCssClass", headerCssClass);
        builder.AddComponentParameter(2, "ItemCssClass", itemCssClass);
        builder.AddComponentParameter(3, "HeaderText", headerText);
        builder.AddComponentParameter(4, "ItemTextSelector", itemTextSelector);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
