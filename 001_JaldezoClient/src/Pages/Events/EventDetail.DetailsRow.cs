/*
 * Builds a Bootstrap row of two columns that sit side by side from the xxl breakpoint and stack
 * below it. The left card shows the event's detail fields and the right card its settings,
 * followed by optional facility-file and image cards. Their contents come from other render
 * methods of this partial class. The facility file picker is captured into a field so other code
 * can open it, and closing it reloads the files.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Havit.Blazor.Components.Web.Bootstrap;
using Jaldezo.Client.Components.Events;
using Jaldezo.Client.Components.Facilities;
using Jaldezo.Client.Layouts;
using Jaldezo.Shared.Models.Events;

namespace Jaldezo.Client.Pages.Events;

public partial class EventDetail : ComponentBase {
    /// <summary>
    /// Each sequence number is a fixed literal per call site, so Blazor's diff can match the same
    /// element across renders; numbers must stay unique and unchanged.
    /// </summary>
    private void RenderDetailsRow(RenderTreeBuilder builder) {
        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "row");

        builder.OpenElement(51, "div");
        builder.AddAttribute(52, "class", "col-12 col-xxl-6");
        builder.OpenComponent<HxCard>(53);
        builder.AddAttribute(54, "BodyTemplate", (RenderFragment)RenderDetailsFields);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(243, "\r\n                                        ");

        builder.OpenElement(244, "div");
        builder.AddAttribute(245, "class", "col-12 col-xxl-6");
        builder.OpenComponent<HxCard>(246);
        builder.AddAttribute(247, "BodyTemplate", (RenderFragment)BuildEventSettings);
        builder.CloseComponent();

        // && binds tighter than ||, so editors always get the card, while others see it only when
        // the list is non-null and holds at least one file.
        if (_canEdit || EventEditModel.EventFacilityFiles != null && EventEditModel.EventFacilityFiles.Any()) {
            builder.OpenComponent<HxCard>(543);
            builder.AddAttribute(544, "HeaderTemplate", (RenderFragment)RenderFacilityFilesHeader);
            builder.AddAttribute(563, "BodyTemplate", (RenderFragment)RenderFacilityFilesContent);
            builder.CloseComponent();

            builder.AddMarkupContent(607, "\r\n                                                ");

            builder.OpenComponent<FacilityFilePickerOffCanvas>(608);
            builder.AddComponentParameter(609, "FacilityId", EventEditModel.FacilityId);
            builder.AddComponentParameter(610, "ModalClosed", EventCallback.Factory.Create(this, LoadFacilityFiles));
            // The field is set only once this component has rendered, so it is null before the
            // first render or while the condition is false.
            builder.AddComponentReferenceCapture(611, value => FacilityFilePickerOffCanvas = (FacilityFilePickerOffCanvas)value);
            builder.CloseComponent();
        }

        if (_canEdit || EventEditModel.EventImages != null && EventEditModel.EventImages.Any()) {
            builder.OpenComponent<HxCard>(612);
            builder.AddAttribute(613, "HeaderTemplate", (RenderFragment)RenderImagesHeader);
            builder.AddAttribute(632, "BodyTemplate", (RenderFragment)RenderImagesContent);
            builder.CloseComponent();
        }

        // The first close ends the right column opened at 27; the second ends the row.
        builder.CloseElement();
        builder.CloseElement();
    }
}
