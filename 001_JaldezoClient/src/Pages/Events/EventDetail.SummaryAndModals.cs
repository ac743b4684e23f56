/*
 * Builds the event detail page's participant and splash summary card, and the modals that closing
 * an event can involve, directly with a RenderTreeBuilder instead of Razor markup. The card header
 * always offers an excuse-note button, plus either a re-open or a close button depending on the
 * event's status. The body fills two tables from EventSummaries. The method then places
 * CloseEventModal, NoShowsModal and an HxModal listing dogs, capturing each instance into a page
 * field so other page methods can open it. Closing NoShowsModal chains into OpenCloseEventModal.
 */
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Components.Events;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Dogs;

namespace Jaldezo.Client.Pages.Events;

/// <summary>
///     Event Detail page using Havit Blazor components
/// </summary>
public partial class EventDetail
{
    /// <summary>
    /// Every sequence number is a fixed literal tied to its source position, which Blazor's diffing
    /// relies on to match frames between renders. The numbers rise in source order and are never
    /// computed, so inserting a frame means picking an unused number rather than renumbering by
    /// arithmetic.
    /// </summary>
    void BuildSummaryAndModals(RenderTreeBuilder builder)
    {
        builder.OpenComponent<HxCard>(0);
        builder.AddAttribute(1, "HeaderTemplate", (RenderFragment)(header =>
        {
            // The left-floated block is static markup sent as one frame; the buttons that follow
            // sit in a right-floated div.
            header.AddMarkupContent(2, "<div style=\"float: left;\"><h5 class=\"mb-0\"></h5></div>");
            header.OpenElement(3, "div");
            header.AddAttribute(4, "style", "float: right;");

            header.OpenComponent<HxButton>(5);
            header.AddComponentParameter(6, "Text", "Add Excuse Note");
            header.AddComponentParameter(7, "Color", ThemeColor.Primary);
            header.AddComponentParameter(8, "Icon", BootstrapIcon.CardList);
            header.AddComponentParameter(9, "Size", ButtonSize.Small);
            // The lambda drops the MouseEventArgs and just calls ShowNoShowModal, so the click
            // data is never used.
            header.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowNoShowModal()));
            header.AddComponentParameter(11, "CssClass", "me-2");
            header.CloseComponent();

            // Exactly one of the two buttons renders. They use separate sequence ranges (12–18
            // versus 19–25), so a status change makes the diff swap the component instead of
            // patching the old one's parameters.
            if (EventEditModel.Status == EventStatus.Closed)
            {
                header.OpenComponent<HxButton>(12);
                header.AddComponentParameter(13, "Text", "Re-Open Event");
                header.AddComponentParameter(14, "Color", ThemeColor.Primary);
                header.AddComponentParameter(15, "Icon", BootstrapIcon.Unlock);
                header.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ReopenEvent()));
                header.AddComponentParameter(17, "CssClass", "");
                header.AddComponentParameter(18, "Size", ButtonSize.Small);
                header.CloseComponent();
            }
            else
            {
                header.OpenComponent<HxButton>(19);
                header.AddComponentParameter(20, "Text", "Close Event");
                header.AddComponentParameter(21, "Color", ThemeColor.Primary);
                header.AddComponentParameter(22, "Icon", BootstrapIcon.LockFill);
                header.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CheckCloseEventAsync()));
                header.AddComponentParameter(24, "CssClass", "");
                header.AddComponentParameter(25, "Size", ButtonSize.Small);
                header.CloseComponent();
            }

            header.CloseElement();
        }));
        builder.AddAttribute(26, "BodyTemplate", (RenderFragment)(body =>
        {
            body.OpenElement(27, "div");
            body.AddAttribute(28, "class", "row");
            body.OpenElement(29, "div");
            body.AddAttribute(30, "class", "col-12");
            body.OpenElement(31, "table");
            body.AddAttribute(32, "class", "table table-bordered text-center");
            // The header markup defines six leaf columns in its third row; the loop below must
            // emit the same number of cells, in the same order, to line up.
            body.AddMarkupContent(33,
                "<thead><tr><th style=\"background-color: #666c8a; color: #FFF; font-weight: bold; font-size: 18px;\" colspan=\"6\">PARTICIPANT SUMMARY</th></tr>" +
                "<tr style=\"font-weight: 500;\"><th colspan=\"2\">Pre-Registered</th><th colspan=\"2\">On-Site</th><th colspan=\"2\">All Participants</th></tr>" +
                "<tr style=\"font-weight: 500;\"><th>Pre-Registered</th><th>Showed Up</th><th>Walk-Ins</th><th>New NADDs</th><th>Attended</th><th>Titles Earned</th></tr></thead>");
            body.OpenElement(34, "tbody");
            body.OpenElement(35, "tr");
            // The values are boxed into an object array so one loop can emit every cell. Reusing
            // sequence numbers 36 and 37 on each pass is valid because each iteration produces an
            // identical frame shape.
            foreach (var value in new object?[]
                     {
                         EventSummaries.PreRegParticipants,
                         EventSummaries.PreRegParticipantsWhoShowedUp,
                         EventSummaries.WalkInParticipants,
                         EventSummaries.NewNADDogs,
                         EventSummaries.TotalParticipantsThatAttended,
                         EventSummaries.TitlesEarned
                     })
            {
                body.OpenElement(36, "td");
                body.AddContent(37, value);
                body.CloseElement();
            }
            // Five closes in order: tr, tbody, table, the col-12 div and the row div opened at 62.
            body.CloseElement();
            body.CloseElement();
            body.CloseElement();
            body.CloseElement();
            body.CloseElement();

            body.OpenElement(38, "div");
            body.AddAttribute(39, "class", "row");
            body.OpenElement(40, "div");
            body.AddAttribute(41, "class", "col-12 childSpacing-20");
            body.OpenElement(42, "table");
            body.AddAttribute(43, "class", "table table-bordered text-center");
            // This header has ten leaf columns; the colspans 2 + 2 + 6 add up to the ten cells the
            // loop below produces.
            body.AddMarkupContent(44,
                "<thead><tr><th style=\"background-color: #666c8a; color: #FFF; font-weight: bold; font-size: 18px;\" colspan=\"10\">SPLASH SUMMARY</th></tr>" +
                "<tr style=\"font-weight: 500;\"><th colspan=\"2\">Pre-Registers</th><th colspan=\"2\">At Event</th><th colspan=\"6\">All Splashes</th></tr>" +
                "<tr style=\"font-weight: 500;\"><th>Registered</th><th>Paid</th><th>Registered</th><th>Paid</th><th>Registered</th><th>Paid</th>" +
                "<th>Scores Entered</th><th>Remaining</th><th>No-Shows*</th><th>Missed*</th></tr></thead>");
            body.OpenElement(45, "tbody");
            body.OpenElement(46, "tr");
            // The order of these ten values must follow the header: pre-registered pair, at-event
            // pair, then the six all-splash columns ending with NoShows and MissedSplashes.
            foreach (var value in new object?[]
                     {
                         EventSummaries.PreRegSplashes,
                         EventSummaries.PaidPreRegSplashes,
                         EventSummaries.QuickRegSplashes,
                         EventSummaries.PaidQuickRegSplashes,
                         EventSummaries.TotalRegisteredSplashes,
                         EventSummaries.TotalPaidSplashes,
                         EventSummaries.ScoresEntered,
                         EventSummaries.ScoresRemainingToEnter,
                         EventSummaries.NoShows,
                         EventSummaries.MissedSplashes
                     })
            {
                body.OpenElement(47, "td");
                body.AddContent(48, value);
                body.CloseElement();
            }
            // Only tr, tbody and table close here, so the footnote paragraph stays inside the
            // col-12 div, under the table.
            body.CloseElement();
            body.CloseElement();
            body.CloseElement();
            body.AddMarkupContent(49, "<p style='font-size: .9em'>* No-Shows and Missed splashes are determined when the event is officially closed.</p>");
            // These close the col-12 div and the row div opened at 94, balancing the body
            // template.
            body.CloseElement();
            body.CloseElement();
        }));
        builder.CloseComponent();

        // No parameters are passed; the page reaches this modal only through the reference
        // captured into CloseEventModal.
        builder.OpenComponent<CloseEventModal>(50);
        // The field is set during render, so it stays null until the first render of this tree has
        // completed.
        builder.AddComponentReferenceCapture(51, value => CloseEventModal = (CloseEventModal)value);
        builder.CloseComponent();

        builder.OpenComponent<NoShowsModal>(52);
        // When NoShowsModal raises ModalClosed, OpenCloseEventModal runs on this page, so
        // dismissing that modal leads straight into the close-event flow.
        builder.AddComponentParameter(53, "ModalClosed", EventCallback.Factory.Create(this, OpenCloseEventModal));
        builder.AddComponentReferenceCapture(54, value => NoShowsModal = (NoShowsModal)value);
        builder.CloseComponent();

        builder.OpenComponent<HxModal>(55);
        builder.AddComponentParameter(56, "Title", "Dogs Not Checked In");
        builder.AddAttribute(57, "BodyTemplate", (RenderFragment)(body =>
        {
            body.AddMarkupContent(58, "Dogs that have scores entered but never checked in.");
            body.OpenComponent<HxGrid<DogGridModel>>(59);
            // The grid calls GetDogGridData whenever it needs rows and passes it paging and
            // sorting requests. With PageSize 100, one page holds up to 100 dogs.
            body.AddComponentParameter(60, "DataProvider", (GridDataProviderDelegate<DogGridModel>)GetDogGridData);
            body.AddComponentParameter(61, "PageSize", 100);
            body.AddComponentParameter(62, "Responsive", true);
            body.AddAttribute(63, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<HxGridColumn<DogGridModel>>(64);
                columns.AddComponentParameter(65, "HeaderText", "JALDEZO ID");
                // The template runs once per row with that row's model as context. The click
                // handler's closure therefore captures that row's Id for AddEditDog.
                columns.AddComponentParameter(66, "ItemTemplate", (RenderFragment<DogGridModel>)(context => cell =>
                {
                    cell.OpenElement(67, "div");
                    cell.AddAttribute(68, "class", "custom-ellipsis hover-link");
                    cell.AddAttribute(69, "style", "cursor: pointer;");
                    cell.AddAttribute(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEditDog(context.Id)));
                    cell.AddContent(71, context.JaldezoNumber);
                    cell.CloseElement();
                }));
                columns.CloseComponent();

                columns.OpenComponent<HxGridColumn<DogGridModel>>(72);
                columns.AddComponentParameter(73, "HeaderText", "Call Name");
                // Text columns use ItemTextSelector, so the grid renders the string itself without
                // a custom template.
                columns.AddComponentParameter(74, "ItemTextSelector", (Func<DogGridModel, string>)(d => d.CallName));
                columns.CloseComponent();

                columns.OpenComponent<HxGridColumn<DogGridModel>>(75);
                columns.AddComponentParameter(76, "HeaderText", "Owner");
                // The owner cell shows whatever Owner's ToString returns.
                columns.AddComponentParameter(77, "ItemTextSelector", (Func<DogGridModel, string>)(d => d.Owner.ToString()));
                columns.CloseComponent();
            }));
            body.CloseComponent();
        }));
        builder.AddAttribute(78, "FooterTemplate", (RenderFragment)(footer =>
        {
            footer.OpenComponent<HxButton>(79);
            footer.AddComponentParameter(80, "Text", "Close");
            // Close and Continue are wired to separate page methods, so the outcome of this modal
            // depends on which button the user presses.
            footer.AddComponentParameter(81, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CheckedOutDogsHideAsync));
            footer.AddComponentParameter(82, "Color", ThemeColor.Primary);
            footer.AddComponentParameter(83, "Size", ButtonSize.Small);
            footer.CloseComponent();

            footer.OpenComponent<HxButton>(84);
            footer.AddComponentParameter(85, "Text", "Continue");
            footer.AddComponentParameter(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CheckedOutDogsContinueAsync));
            footer.AddComponentParameter(87, "Color", ThemeColor.Primary);
            footer.AddComponentParameter(88, "Size", ButtonSize.Small);
            footer.CloseComponent();
        }));
        // The captured HxModal stays hidden until page code shows it through this
        // CheckedOutDogsModal field. The grid inside its body only appears once the modal is
        // shown.
        builder.AddComponentReferenceCapture(89, value => CheckedOutDogsModal = (HxModal)value);
        builder.CloseComponent();
    }
}
