/*
 * Builds the event's splash section by hand with RenderTreeBuilder. It draws a row of totals, a
 * pill tab panel with one tab per splash type except the wait list, and an edit off-canvas.
 * RenderEventSplashTabs draws the outer frame and gives each tab's content to
 * RenderSplashTypeContent. That method draws a search and filter toolbar, then one grid component
 * per splash, grouped under a heading for each calendar day. Both methods read shared state of the
 * partial class, including EventSplashes, EventEditModel, the search and filter values and the
 * permission flags. Closing the off-canvas or a grid's off-canvas calls GetEventSplashesAsync.
 */
#pragma warning disable CS0618 // Type or member is obsolete
using System.Linq.Expressions;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Components.EventSplashes;
using Jaldezo.Client.Layouts;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.EventSplashes;

namespace Jaldezo.Client.Pages.Events;

public partial class EventDetail : ComponentBase
{
    private void RenderEventSplashTabs(RenderTreeBuilder builder)
    {
        // The region gives this block its own sequence-number space, so numbering can restart at 0
        // without clashing with numbers the caller uses on the same builder.
        builder.OpenRegion(0);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-row justify-content-end gap-3");

        builder.OpenElement(4, "div");
        builder.AddContent(5, "Registered: ");
        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", "fw-bold");
        // Count() yields int?, and Sum over int? skips nulls, so a splash whose DogSplashes is
        // null adds nothing. For example, counts of 3, null and 2 show 5, and a page with no
        // splashes shows 0.
        builder.AddContent(8, EventSplashes.Sum(m => m.DogSplashes?.Count()));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddContent(10, "Paid: ");
        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "fw-bold");
        // Each splash's PaidDogs is summed as is, across every splash type including the wait
        // list.
        builder.AddContent(13, EventSplashes.Sum(m => m.PaidDogs));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddContent(15, "Scores Entered: ");
        builder.OpenElement(16, "span");
        builder.AddAttribute(17, "class", "fw-bold");
        // Like the Registered total, splashes whose DogSplashes is null add nothing here.
        builder.AddContent(18, EventSplashes.Sum(m => m.DogSplashes?.Count(j => !string.IsNullOrEmpty(j.Score))));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<HxTabPanel>(19);
        builder.AddComponentParameter(20, "CssClass", "justify-content-center");
        // This must match the Id set on each tab, which also comes from the enum's ToString, or no
        // tab would start active.
        builder.AddComponentParameter(21, "InitialActiveTabId", SplashType.DistanceJump.ToString());
        builder.AddComponentParameter(22, "NavVariant", NavVariant.Pills);
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(tabsBuilder =>
        {
            // Each tab title shows how many splashes of that type exist, e.g. "Air Retrieve (2)".
            // Sequence numbers repeat on every pass of the loop, as Blazor expects for loop
            // bodies.
            foreach (var splashType in SplashTypes.SplashTypesList.Where(m => m.Value != SplashType.WaitList))
            {
                tabsBuilder.OpenComponent<HxTab>(0);
                tabsBuilder.AddComponentParameter(1, "Title", $"{splashType.Name} ({EventSplashes.Count(m => m.SplashType == splashType.Value)})");
                // Only three types get a colour class; any other type gets an empty class.
                tabsBuilder.AddComponentParameter(2, "TitleCssClass", splashType.Value switch
                {
                    SplashType.DistanceJump => "distance-color",
                    SplashType.AirRetrieve => "ar-color",
                    SplashType.HydroDash => "hd-color",
                    _ => ""
                });
                tabsBuilder.AddComponentParameter(3, "Id", splashType.Value.ToString());
                // The content lambda captures this pass's splashType, because a foreach variable
                // is scoped to each pass, so every tab renders its own type.
                tabsBuilder.AddAttribute(4, "Content", (RenderFragment)(contentBuilder => RenderSplashTypeContent(contentBuilder, splashType.Value)));
                tabsBuilder.CloseComponent();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<EventSplashEditOffCanvas>(24);
        // Closing the edit off-canvas calls GetEventSplashesAsync, so the page picks up what was
        // changed there.
        builder.AddComponentParameter(25, "ModalClosed", EventCallback.Factory.Create(this, () => GetEventSplashesAsync()));
        builder.AddComponentParameter(26, "EventEndDate", EventEditModel.EndDate);
        builder.AddComponentParameter(27, "EventStartDate", EventEditModel.StartDate);
        // The captured instance is stored in EventSplashEditOffCanvas, so other methods can reach
        // the off-canvas after rendering.
        builder.AddComponentReferenceCapture(28, value => EventSplashEditOffCanvas = (EventSplashEditOffCanvas)value);
        builder.CloseComponent();

        builder.CloseRegion();
    }

    private void RenderSplashTypeContent(RenderTreeBuilder builder, SplashType splashType)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container");

        builder.OpenComponent<Telerik.Blazor.Components.TelerikLoaderContainer>(2);
        // The loader overlay shows while _initialLoad is true.
        builder.AddComponentParameter(3, "Visible", _initialLoad);
        builder.AddComponentParameter(4, "Text", "Please wait...");
        builder.CloseComponent();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "mt-2 mb-4 w-100 d-flex justify-content-end align-items-center");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-3");
        builder.OpenComponent<HxInputText>(9);
        builder.AddComponentParameter(10, "Value", SearchText);
        builder.AddComponentParameter(11, "ValueExpression", (Expression<Func<string>>)(() => SearchText));
        // The handler gets the tab's splash type along with the text. With BindEvent.OnInput it
        // runs on every keystroke rather than on leaving the field.
        builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, s => OnSearchTextChanged(s, splashType)));
        builder.AddComponentParameter(13, "BindEvent", BindEvent.OnInput);
        builder.AddComponentParameter(14, "Placeholder", "Search Jaldezo Id, Call Name...");
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<HxButton>(15);
        builder.AddComponentParameter(16, "Size", ButtonSize.Small);
        builder.AddComponentParameter(17, "CssClass", "ms-2");
        builder.AddComponentParameter(18, "Text", "Search");
        builder.AddComponentParameter(19, "Color", ThemeColor.Primary);
        builder.CloseComponent();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "col-2 ms-3 me-auto");
        builder.OpenComponent<HxCheckbox>(22);
        builder.AddComponentParameter(23, "Value", ShowNotCheckedIn);
        builder.AddComponentParameter(24, "ValueExpression", (Expression<Func<bool>>)(() => ShowNotCheckedIn));
        // As with search, the checkbox change passes this tab's splash type to its handler.
        builder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<bool>(this, s => OnShowNotCheckedInChanged(s, splashType)));
        builder.AddComponentParameter(26, "Text", "Show Not Checked In");
        builder.CloseComponent();
        builder.CloseElement();

        // Jump Cards appears only on the distance jump tab, and only when the event has JumpCards
        // set and a non-empty Id.
        if (EventEditModel.JumpCards && !string.IsNullOrEmpty(EventEditModel.Id) && splashType == SplashType.DistanceJump)
        {
            builder.OpenComponent<HxButton>(27);
            builder.AddComponentParameter(28, "CssClass", "me-2");
            builder.AddComponentParameter(29, "Size", ButtonSize.Small);
            builder.AddComponentParameter(30, "Text", "Jump Cards");
            builder.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrintJumpCardsAsync()));
            builder.AddComponentParameter(32, "Color", ThemeColor.Primary);
            builder.CloseComponent();
        }

        builder.OpenComponent<HxButton>(33);
        builder.AddComponentParameter(34, "CssClass", "me-2");
        builder.AddComponentParameter(35, "Size", ButtonSize.Small);
        builder.AddComponentParameter(36, "Text", "Ribbon Labels");
        builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PrintRibbonLabelsAsync()));
        builder.AddComponentParameter(38, "Color", ThemeColor.Primary);
        builder.CloseComponent();

        builder.OpenComponent<HxCollapseToggleButton>(39);
        builder.AddComponentParameter(40, "Size", ButtonSize.Small);
        builder.AddComponentParameter(41, "Text", "Close All");
        // The target is a class selector built from the enum name, e.g. ".DistanceJump", so only
        // collapses marked with this tab's type are toggled.
        builder.AddComponentParameter(42, "CollapseTarget", "." + splashType);
        builder.AddComponentParameter(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => CloseAllGrids(splashType)));
        builder.AddComponentParameter(44, "Color", ThemeColor.Primary);
        builder.AddComponentParameter(45, "CssClass", "me-2");
        builder.CloseComponent();

        builder.OpenComponent<HxButton>(46);
        builder.AddComponentParameter(47, "Size", ButtonSize.Small);
        builder.AddComponentParameter(48, "Color", ThemeColor.Primary);
        // && binds before ||, so the button is enabled when the user can edit and the event is
        // pending, or when the user is an admin regardless of either.
        builder.AddComponentParameter(49, "Enabled", _canEdit && _isPending || _isAdmin);
        builder.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEventSplash(splashType)));
        builder.AddComponentParameter(51, "Icon", BootstrapIcon.PlusCircle);
        builder.AddComponentParameter(52, "Text", "Add Event Splash");
        builder.CloseComponent();

        builder.CloseElement();

        if (EventSplashes.Any(m => m.SplashType == splashType))
        {
            // The Any check above ensures EventSplashes is not empty, so MinBy and MaxBy cannot
            // return null here. The day range spans splashes of every type, not just this tab's.
            var lastDate = EventSplashes.MaxBy(m => m.SplashDate)!.SplashDate.Date;
            for (var date = EventSplashes.MinBy(m => m.SplashDate)!.SplashDate.Date; date <= lastDate; date = date.AddDays(1))
            {
                var splashDate = date;
                var splashesOnDate = EventSplashes.Where(m => m.SplashType == splashType && m.SplashDate.Date == splashDate).ToList();
                // Days with no splash of this type get no heading. For example, splashes of this
                // type on the 1st and 3rd plus another type on the 5th loop over the 1st to the
                // 5th but draw headings only for the 1st and 3rd.
                if (splashesOnDate.Count == 0)
                {
                    continue;
                }

                builder.OpenElement(53, "div");
                builder.AddAttribute(54, "class", "mb-5");
                builder.OpenElement(55, "h2");
                builder.AddAttribute(56, "class", "mb-3");
                builder.AddContent(57, splashDate.ToLongDateString());
                builder.CloseElement();

                foreach (var eventSplash in splashesOnDate)
                {
                    builder.OpenComponent<EventSplashManualGridComponent>(58);
                    builder.AddComponentParameter(59, "EventSplashGridFilter", EventSplashGridFilter);
                    builder.AddComponentParameter(60, "EventSplashModel", eventSplash);
                    builder.AddComponentParameter(61, "EventEditModel", EventEditModel);
                    builder.AddComponentParameter(62, "Divisions", Divisions);
                    // Closing a grid's off-canvas calls GetEventSplashesAsync, like the edit
                    // off-canvas does.
                    builder.AddComponentParameter(63, "OnOffCanvasClosed", EventCallback.Factory.Create<EventSplashGridModel>(this, () => GetEventSplashesAsync()));
                    // Keying by splash Id lets Blazor match each grid to the same splash across
                    // rerenders, even when the list order or date grouping changes.
                    builder.SetKey(eventSplash.Id);
                    // References are stored by splash Id, so other methods can reach one grid
                    // directly. A rerender overwrites the entry for the same Id.
                    builder.AddComponentReferenceCapture(64, value => GridComponentRefs[eventSplash.Id] = (EventSplashManualGridComponent)value);
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }
        }
        else
        {
            // An empty card stands in when this tab's type has no splashes at all.
            builder.OpenComponent<HxCard>(65);
            builder.AddAttribute(66, "BodyTemplate", (RenderFragment)(cardBuilder =>
                cardBuilder.AddMarkupContent(0, "<div class=\"w-100 text-center\">No Event Splashes</div>")));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
