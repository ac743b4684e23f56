/*
 * Renders the facility-files, images and footer sections of the event detail page by building
 * Blazor render trees by hand. The files and images sections each have a header method and a
 * content method. The header shows an editing toolbar when _canEdit is set and a plain title
 * otherwise. The content method lists data from EventEditModel or shows an empty-state message.
 * Image content hands off to a carousel renderer that puts the primary image first. The footer
 * picks its buttons from IsNew, _canEdit, _isAdmin, _saving and the event status, and two capture
 * methods store component references handed back as plain objects.
 */
using System.Linq;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Helpers;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.EventImages;

namespace Jaldezo.Client.Pages.Events;

public partial class EventDetail
{
    /// <summary>
    /// Builds either a two-column toolbar row (hint on the left, attach button on the right) or a
    /// bare title span, never both.
    /// </summary>
    private void RenderFacilityFilesHeader(RenderTreeBuilder builder)
    {
        // The return at the end of this branch keeps the plain title span from also being added
        // for editors.
        if (_canEdit)
        {
            // Sequence numbers are fixed constants per call site so the Blazor diff can match the
            // same element between renders; each call site here keeps its own distinct number.
            builder.OpenElement(545, "div");
            builder.AddAttribute(546, "class", "row gy-2 d-flex align-items-center");

            builder.OpenElement(547, "div");
            builder.AddAttribute(548, "class", "col-8 text-secondary");
            builder.AddAttribute(549, "style", "text-align:center;");
            // The hint is only filled for an unsaved event; for a saved event the left column
            // stays empty and just keeps the button pushed right.
            if (IsNew)
            {
                builder.AddMarkupContent(550, "<span class=\"small text-muted\">Save the event before attaching files.</span>");
            }
            builder.CloseElement();

            builder.OpenElement(552, "div");
            builder.AddAttribute(553, "class", "col-4");
            builder.AddAttribute(554, "style", "text-align:right;");
            builder.OpenComponent<HxButton>(555);
            builder.AddComponentParameter(556, "Size", ButtonSize.Small);
            builder.AddComponentParameter(557, "Text", "Attach Facility Files");
            // For editors this works out to "saved events only", which matches the hint telling
            // users of a new event to save first.
            builder.AddComponentParameter(558, "Enabled", !IsNew && _canEdit);
            builder.AddComponentParameter(559, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenFacilityFiles));
            builder.AddComponentParameter(560, "Icon", BootstrapIcon.Paperclip);
            builder.AddComponentParameter(561, "Color", ThemeColor.Primary);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            return;
        }

        builder.AddMarkupContent(562, "<span>Facility Files</span>");
    }

    /// <summary>
    /// Opens a row and a full-width column, fills it with a file table or an empty message, then
    /// closes both wrappers on either path.
    /// </summary>
    private void RenderFacilityFilesContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(564, "div");
        builder.AddAttribute(565, "class", "row gy-2");
        builder.OpenElement(566, "div");
        builder.AddAttribute(567, "class", "col-12");

        // A null list and an empty list both fall through to the "No files attached" message.
        if (EventEditModel.EventFacilityFiles != null && EventEditModel.EventFacilityFiles.Any())
        {
            builder.OpenElement(568, "table");
            builder.AddAttribute(569, "class", "table table-sm table-striped");
            // The header row is raw markup with four columns; the last one has no label and holds
            // the download icon of each row.
            builder.AddMarkupContent(570, "<tr><th class=\"small\">Name</th><th class=\"small\" style=\"text-align: center;\">Required</th><th class=\"small\" style=\"text-align: right;\">Size</th><th class=\"small\" style=\"text-align: right;\"></th></tr>");

            foreach (var file in EventEditModel.EventFacilityFiles)
            {
                builder.OpenElement(571, "tr");
                builder.AddAttribute(572, "class", "small");

                builder.OpenElement(573, "td");
                // Long file names are cut off with an ellipsis once the cell reaches 300px instead
                // of widening the table.
                builder.AddAttribute(574, "style", "overflow: hidden;text-overflow: ellipsis;white-space: nowrap; max-width: 300px");
                builder.OpenElement(575, "div");
                builder.AddAttribute(576, "class", "small text-muted mt-1 pb-0");
                // A null DateCreatedUtc makes the whole expression null, so the date line renders
                // empty; otherwise the value is converted to local time and formatted with the
                // culture's short date and short time pattern.
                builder.AddContent(577, file.DateCreatedUtc?.ToLocalTime().ToString("g"));
                builder.CloseElement();
                builder.OpenElement(579, "a");
                builder.AddAttribute(580, "href", file.Url);
                builder.AddAttribute(581, "target", "_blank");
                builder.AddContent(582, file.Name);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(584, "td");
                builder.AddAttribute(585, "style", "text-align: center;width:80px;");
                // Files not required for registration leave this cell empty.
                if (file.IsRequiredForRegistration)
                {
                    builder.OpenComponent<HxBadge>(586);
                    builder.AddComponentParameter(587, "Type", BadgeType.RoundedPill);
                    builder.AddComponentParameter(588, "CssClass", "w-100");
                    builder.AddComponentParameter(589, "Color", ThemeColor.Success);
                    builder.AddComponentParameter(590, "ChildContent", (RenderFragment)(badge => badge.AddContent(591, "Required")));
                    builder.CloseComponent();
                }
                builder.CloseElement();

                builder.OpenElement(593, "td");
                builder.AddAttribute(594, "style", "text-align: right;");
                // When the size is unknown the cell is still emitted, empty, so the columns stay
                // aligned.
                if (file.FileSize.HasValue)
                {
                    builder.AddContent(595, FileHelper.FormatFileSize(file.FileSize.Value));
                }
                builder.CloseElement();

                builder.OpenElement(597, "td");
                builder.AddAttribute(598, "style", "text-align: right;");
                builder.OpenComponent<HxTooltip>(599);
                builder.AddComponentParameter(600, "Text", "Download / View File");
                // The lambda captures the foreach variable, which C# creates fresh on each
                // iteration, so each row's icon downloads its own file.
                builder.AddComponentParameter(601, "ChildContent", (RenderFragment)(tooltip =>
                {
                    tooltip.OpenComponent<HxIcon>(602);
                    tooltip.AddComponentParameter(603, "style", "margin-left: 4px; cursor: pointer;");
                    tooltip.AddComponentParameter(604, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadFile(file.OriginalFileName, file.Url)));
                    tooltip.AddComponentParameter(605, "Icon", BootstrapIcon.CloudDownload);
                    tooltip.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(606, "<span class=\"small text-muted\">No files attached</span>");
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Component-reference callback: the renderer passes the instance as object, and a value of any
    /// other type makes the cast throw InvalidCastException.
    /// </summary>
    private void CaptureFacilityFilePickerOffCanvas(object value)
    {
        FacilityFilePickerOffCanvas = (Jaldezo.Client.Components.Facilities.FacilityFilePickerOffCanvas)value;
    }

    /// <summary>
    /// Same layout and rules as the facility files header, but with image wording and
    /// OpenImageOffCanvas as the click handler.
    /// </summary>
    private void RenderImagesHeader(RenderTreeBuilder builder)
    {
        if (_canEdit)
        {
            builder.OpenElement(614, "div");
            builder.AddAttribute(615, "class", "row gy-2 d-flex align-items-center");

            builder.OpenElement(616, "div");
            builder.AddAttribute(617, "class", "col-8 text-secondary");
            builder.AddAttribute(618, "style", "text-align:center;");
            if (IsNew)
            {
                builder.AddMarkupContent(619, "<span class=\"small text-muted\">Save the event before you can add images.</span>");
            }
            builder.CloseElement();

            builder.OpenElement(621, "div");
            builder.AddAttribute(622, "class", "col-4");
            builder.AddAttribute(623, "style", "text-align:right;");
            builder.OpenComponent<HxButton>(624);
            builder.AddComponentParameter(625, "Size", ButtonSize.Small);
            builder.AddComponentParameter(626, "Text", "Add/Edit Images");
            builder.AddComponentParameter(627, "Enabled", !IsNew && _canEdit);
            builder.AddComponentParameter(628, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenImageOffCanvas));
            builder.AddComponentParameter(629, "Icon", BootstrapIcon.Paperclip);
            builder.AddComponentParameter(630, "Color", ThemeColor.Primary);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            return;
        }

        builder.AddMarkupContent(631, "<span>Images</span>");
    }

    /// <summary>
    /// The carousel is only created when there is at least one image; its slides come from
    /// RenderImageCarousel.
    /// </summary>
    private void RenderImagesContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(633, "div");
        builder.AddAttribute(634, "class", "row gy-2 d-flex align-items-center");

        // RenderImageCarousel calls First() on this same list, which throws on an empty sequence,
        // so it must only be reached behind this check.
        if (EventEditModel.EventImages != null && EventEditModel.EventImages.Any())
        {
            builder.OpenComponent<HxCarousel>(635);
            builder.AddComponentParameter(636, "Indicators", true);
            builder.AddComponentParameter(637, "Controls", true);
            builder.AddComponentParameter(638, "ChildContent", (RenderFragment)RenderImageCarousel);
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(652, "<span class=\"small text-muted\">No images attached</span>");
        }

        builder.CloseElement();
    }

    private void RenderImageCarousel(RenderTreeBuilder builder)
    {
        // Takes the first image flagged PrimaryImage, or the first image when none is flagged; if
        // two are flagged, the earlier one wins and the other becomes an ordinary slide.
        var primaryImage = EventEditModel.EventImages.FirstOrDefault(p => p.PrimaryImage) ?? EventEditModel.EventImages.First();

        builder.OpenComponent<HxCarouselItem>(639);
        // Only this item is marked Active, so the carousel opens on the primary image.
        builder.AddComponentParameter(640, "Active", true);
        builder.AddComponentParameter(641, "ChildContent", (RenderFragment)(item => RenderCarouselImage(item, primaryImage, true)));
        builder.CloseComponent();

        // Filtering by Id keeps the primary from appearing twice; for images with Ids 5, 7, 9
        // where 7 is primary, slides come out in the order 7, 5, 9.
        foreach (var image in EventEditModel.EventImages.Where(p => p.Id != primaryImage.Id))
        {
            builder.OpenComponent<HxCarouselItem>(646);
            builder.AddComponentParameter(647, "ChildContent", (RenderFragment)(item => RenderCarouselImage(item, image, false)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Draws one slide: a container with a gradient background, a blurred copy of the image as a
    /// backdrop layer, and the real image inside it. Sequence numbers start at 0 because each slide
    /// writes into its own fragment builder.
    /// </summary>
    private static void RenderCarouselImage(RenderTreeBuilder builder, EventImageGridModel image, bool withTitle)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "newborder-responsive-carousel-item-ratiofill");
        builder.AddAttribute(2, "style", "background: radial-gradient(#FFFFFF, #CCCCCC);");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "bg-image");
        builder.OpenElement(5, "img");
        builder.AddAttribute(6, "class", "blur-image");
        builder.AddAttribute(7, "src", image.Url);
        builder.AddAttribute(8, "data-cy", "image-placeholder");
        builder.AddAttribute(9, "alt", image.Description);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "img");
        builder.AddAttribute(11, "src", image.Url);
        builder.AddAttribute(12, "data-cy", "actual-image");
        builder.AddAttribute(13, "alt", image.Description);
        builder.CloseElement();

        builder.CloseElement();

        // Only the primary slide passes true, and the title div it adds is empty.
        if (withTitle)
        {
            builder.AddMarkupContent(14, "<div class=\"carousel-title\"></div>");
        }
    }

    /// <summary>
    /// An empty left float is followed by a right float whose buttons appear in the order Cancel
    /// Event, Delete, Close/Cancel, Save &amp; continue, Save, with each group gated separately.
    /// </summary>
    private void RenderFooterButtons(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(654, "<div style=\"float: left;\"></div>");
        builder.OpenElement(655, "div");
        builder.AddAttribute(656, "style", "float: right;");

        // Cancel Event and Delete only appear for saved events the user can edit; Cancel Event is
        // additionally hidden once the status is Cancelled.
        if (!IsNew && _canEdit)
        {
            if (EventEditModel.Status != EventStatus.Cancelled)
            {
                builder.OpenComponent<HxButton>(657);
                builder.AddComponentParameter(658, "CssClass", "me-1");
                builder.AddComponentParameter(659, "Text", "Cancel Event");
                // Wrapping Cancel in an async lambda lets the EventCallback await the task and
                // re-render after it completes.
                builder.AddComponentParameter(660, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async (_) => { await Cancel(); }));
                builder.AddComponentParameter(661, "Color", ThemeColor.Danger);
                builder.AddComponentParameter(662, "Size", ButtonSize.Small);
                builder.CloseComponent();
            }

            builder.OpenComponent<HxButton>(663);
            builder.AddComponentParameter(664, "Text", "Delete");
            builder.AddComponentParameter(665, "Style", "margin-right: 25px;");
            builder.AddComponentParameter(666, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async (_) => { await Delete(); }));
            builder.AddComponentParameter(667, "Color", ThemeColor.Danger);
            builder.AddComponentParameter(668, "Outline", true);
            builder.AddComponentParameter(669, "Size", ButtonSize.Small);
            builder.AddComponentParameter(670, "Icon", BootstrapIcon.Trash);
            builder.CloseComponent();
        }

        builder.OpenComponent<HxButton>(671);
        builder.AddComponentParameter(672, "CssClass", "me-1");
        // New events label this "Cancel" and saved ones "Close", but both call HandleCloseClick.
        builder.AddComponentParameter(673, "Text", IsNew ? "Cancel" : "Close");
        builder.AddComponentParameter(674, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCloseClick));
        builder.AddComponentParameter(675, "Color", ThemeColor.Secondary);
        builder.AddComponentParameter(676, "Size", ButtonSize.Small);
        builder.CloseComponent();

        // Non-admins may save unless the event is Pending or Published, and admins may always
        // save. Rejected then hides saving for everyone. For example, Pending with a non-admin
        // hides the buttons, Pending with an admin shows them, and Rejected with an admin hides
        // them.
        var statusAllowsSave = (EventEditModel.Status != EventStatus.Pending && EventEditModel.Status != EventStatus.Published) || _isAdmin;
        if (statusAllowsSave && EventEditModel.Status != EventStatus.Rejected)
        {
            // HxSubmit triggers the submit of whatever form encloses the footer, while the Save
            // button below calls SaveAndClose directly instead.
            builder.OpenComponent<HxSubmit>(677);
            builder.AddComponentParameter(678, "Color", ThemeColor.Primary);
            // Both save buttons are disabled while _saving is set, so a second click cannot start
            // another save while one is running.
            builder.AddComponentParameter(679, "Enabled", !_saving && _canEdit);
            builder.AddComponentParameter(680, "Outline", true);
            builder.AddComponentParameter(681, "Size", ButtonSize.Small);
            builder.AddComponentParameter(682, "Icon", BootstrapIcon.Floppy);
            // The ampersand is written as &amp; because AddMarkupContent inserts raw HTML.
            builder.AddComponentParameter(683, "ChildContent", (RenderFragment)(submit => submit.AddMarkupContent(684, "Save &amp; continue")));
            builder.CloseComponent();

            builder.OpenComponent<HxButton>(686);
            builder.AddComponentParameter(687, "Color", ThemeColor.Primary);
            builder.AddComponentParameter(688, "Text", "Save");
            builder.AddComponentParameter(689, "Enabled", !_saving && _canEdit);
            builder.AddComponentParameter(690, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAndClose));
            builder.AddComponentParameter(691, "Size", ButtonSize.Small);
            builder.AddComponentParameter(692, "Icon", BootstrapIcon.Floppy);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Same reference-capture pattern as for the facility file picker, here for the image
    /// off-canvas component.
    /// </summary>
    private void CaptureEventImageOffCanvas(object value)
    {
        EventImageOffCanvas = (Jaldezo.Client.Components.Events.EventImageOffCanvasComponent)value;
    }
}
