/*
 * Shows an off-canvas panel listing one event's images, where the user can reorder them by drag
 * and drop, mark one as primary, and open a modal to add or edit an image. A parent calls
 * OpenEventImageOffCanvas with an event id. That stores the id, loads the image list through
 * EventImagesService, then shows the panel, so the panel reference captured during rendering must
 * already exist. The image list is shared state: the render tree draws it, the drop handler
 * renumbers and saves it, the primary toggle edits it, and closing the add/edit modal reloads it.
 */
using System.Net.Http.Json;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services.Api.EventImages;
using Jaldezo.Client.Services.Api.Upload;
using Jaldezo.Shared.Models.EventImages;
using Plk.Blazor.DragDrop;

namespace Jaldezo.Client.Components.Events;

[Layout(typeof(MainLayout))]
[Authorize]
public class EventImageOffCanvasComponent : ComponentBase
{
    [Inject] private EventImagesService EventImagesService { get; set; }
    [Inject] protected IHxMessengerService Messenger { get; set; }
    [Inject] private UploadService UploadService { get; set; }

    /// <summary>
    /// Raised by CloseOffCanvas and also wired to the panel's own OnClosed event in
    /// BuildRenderTree.
    /// </summary>
    [Parameter] public EventCallback OffCanvasClosed { get; set; }

    /// <summary>
    /// Set by OpenEventImageOffCanvas rather than bound as a parameter, and passed on to every
    /// service call and to the modal.
    /// </summary>
    public string EventId { get; set; }

    /// <summary>
    /// Captured by the render tree's reference capture, so it stays null until the first render.
    /// </summary>
    private AddEditEventImageModal AddEditEventImageModal;
    /// <summary>
    /// List position is the display order; the Dropzone rearranges this same instance in place when
    /// an image is dropped.
    /// </summary>
    private List<EventImageGridModel> _eventImagesGrid = [];
    /// <summary>
    /// Each entry is rendered as its own line inside the invalid-feedback block at the top of the
    /// panel body.
    /// </summary>
    private List<string> _additionalErrors = [];

    /// <summary>
    /// Captured during rendering; until then OpenEventImageOffCanvas and CloseOffCanvas return
    /// without doing anything.
    /// </summary>
    private HxOffcanvas? _eventImageOffCanvas;
    /// <summary>
    /// Order value handed to the modal; it is recomputed only when adding, so an edit passes
    /// whatever value was last computed.
    /// </summary>
    private int order;
    private bool _isLoading;
    private bool _saving;
    private string? RssImgUrl { get; set; }
    
    private async Task LoadEventImageData()
    {
        // The flag stays true across the await, so a render that happens during the fetch shows
        // the Close button disabled.
        _isLoading = true;
        _eventImagesGrid = await EventImagesService.GetImagesForEventAsync(EventId);
        StateHasChanged();
        _isLoading = false;
    }

    public async Task OpenEventImageOffCanvas(string eventId)
    {
        // Before the first render there is no panel yet, so the call returns without storing the
        // id or loading anything.
        if (_eventImageOffCanvas == null) return;
        EventId = eventId;
        // Data is loaded before showing, so the panel opens with the new event's list rather than
        // the previous one.
        await LoadEventImageData();
        await _eventImageOffCanvas.ShowAsync();
    }

    private async Task CloseOffCanvas()
    {
        if (_eventImageOffCanvas == null) return;
        await _eventImageOffCanvas.HideAsync();
        // The parent is notified only after the hide has completed.
        await OffCanvasClosed.InvokeAsync();
    }

    /// <summary>
    /// A null id means add: the next order is the last list element's Order plus one, for example 4
    /// gives 5, and an empty list gives 1. The last element in list order is used, not the largest
    /// Order. A non-null id means edit and leaves order unchanged.
    /// </summary>
    public async Task AddEditEventImageAsync(string EventImageId = null)
    {
        if (EventImageId == null)
        {
            var lastEditRssPhrase = _eventImagesGrid.LastOrDefault();
            if (lastEditRssPhrase != null)
            {
                order = (1 + lastEditRssPhrase.Order);
            }
            else
            {
                order = 1;
            }
        }
        // Order is computed even when the modal reference is not yet captured; only the modal call
        // is skipped.
        if (AddEditEventImageModal == null) return;
        StateHasChanged();
        await AddEditEventImageModal.AddEditAsync(order, EventImageId, EventId);
    }

    /// <summary>
    /// Renumbers the already reordered list from 1 by position. For example, images dropped into
    /// the order C, A, B get Orders 1, 2 and 3 in that sequence. The whole list is then saved in
    /// one call. Only a 200 status counts as success, and the local Orders stay renumbered even
    /// when the save fails.
    /// </summary>
    private async Task HandleImageDrop(List<EventImageGridModel> images)
    {
        // This local shadows the order field, so renumbering does not change the value used for
        // the next add.
        int order = 1;
        foreach (var image in images)
        {
            image.Order = order;
            order++;
        }

        var result = await EventImagesService.UpdateImagesOrderAsync(images);
        if (result.StatusCode == System.Net.HttpStatusCode.OK)
        {
            Messenger.AddInformation("Order Updated Successfully");
        }
        else
        {
            Messenger.AddError("Order Update Failed");
        }
    }
    
    /// <summary>
    /// Flips the flag in place. When the image becomes primary, every other image flagged primary
    /// is cleared and saved with its own awaited update before the clicked image is saved; the
    /// results of those updates are not checked. Turning the flag off changes no other image, so an
    /// event can end up with no primary image.
    /// </summary>
    private async Task TogglePrimaryImage(EventImageGridModel model)
    {
        model.PrimaryImage = !model.PrimaryImage;

        if (model.PrimaryImage)
        {
            // Uncheck all other images
            foreach (var image in _eventImagesGrid)
            {
                if (image.Id != model.Id && image.PrimaryImage)
                {
                    image.PrimaryImage = false;
                    // Built from the grid row plus the current EventId, carrying the row's
                    // existing ImageId and Order.
                    var updateModelOfUnset = new EventImageEditModel
                    {
                        Id = image.Id,
                        EventId = EventId,
                        ImageId = image.ImageId,
                        Order = image.Order,
                        PrimaryImage = image.PrimaryImage
                    };

                    await EventImagesService.UpdateAsync(updateModelOfUnset);
                }
            }
        }

        // Re-renders before the save, so the heart icons update without waiting for the server.
        StateHasChanged();
        // Call the service to update the model
        var updateModel = new EventImageEditModel()
        {
            Id = model.Id,
            EventId = EventId,
            ImageId = model.ImageId,
            Order = model.Order,
            PrimaryImage = model.PrimaryImage
        };
        var response = await EventImagesService.UpdateAsync(updateModel);
        // Any 2xx status counts as success here, unlike the drop handler's exact 200 check; the
        // local flag is not reverted on failure.
        if (response.HttpResponseMessage.IsSuccessStatusCode)
        {
            Messenger.AddInformation("Primary Image Updated Successfully");
        }
        else
        {
            Messenger.AddError("Primary Image Update Failed");
        }
    }

    /// <summary>
    /// Hand-built render tree: each sequence number is a fixed constant per call site that Blazor
    /// uses for diffing, so numbers must stay unique and must not be computed at runtime.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EnvironmentPageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Manage Stories")));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n");

        builder.OpenComponent<HxOffcanvas>(4);
        builder.AddComponentParameter(5, "Title", "Images");
        builder.AddComponentParameter(6, "Size", (OffcanvasSize?)OffcanvasSize.Large);
        builder.AddComponentParameter(7, "ShowCloseButton", (bool?)false);
        builder.AddComponentParameter(8, "OnClosed", EventCallback.Factory.Create(this, OffCanvasClosed));
        // With a static backdrop, clicking outside the panel does not close it, and there is no
        // header close button, so the footer Close button is the visible way out.
        builder.AddComponentParameter(9, "Backdrop", (OffcanvasBackdrop?)OffcanvasBackdrop.Static);
        builder.AddAttribute(10, "HeaderTemplate", (RenderFragment)(header =>
        {
            header.OpenElement(11, "div");
            header.AddAttribute(12, "class", "ms-auto");
            header.OpenComponent<HxButton>(13);
            header.AddComponentParameter(14, "Text", "Add Image");
            header.AddComponentParameter(15, "Size", (ButtonSize?)ButtonSize.Small);
            header.AddComponentParameter(16, "Icon", (IconBase)BootstrapIcon.Paperclip);
            header.AddComponentParameter(17, "Color", (ThemeColor?)ThemeColor.Primary);
            // Passing null opens the modal in add mode, with the next order computed from the last
            // image.
            header.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEditEventImageAsync(null)));
            header.CloseComponent();
            header.CloseElement();
        }));
        builder.AddAttribute(19, "BodyTemplate", (RenderFragment)(body =>
        {
            body.OpenElement(20, "div");
            // The empty is-invalid element sits before the invalid-feedback block so Bootstrap's
            // sibling rule displays any error lines.
            body.AddMarkupContent(21, "<div class=\"is-invalid\"></div>\r\n            ");
            body.OpenElement(22, "div");
            body.AddAttribute(23, "class", "invalid-feedback");
            foreach (var error in _additionalErrors)
            {
                body.OpenElement(24, "div");
                body.AddContent(25, error);
                body.CloseElement();
            }
            body.CloseElement();
            body.CloseElement();
            body.AddMarkupContent(26, "\r\n        ");

            body.OpenElement(27, "div");
            body.AddAttribute(28, "style", "display:flex; flex-direction:column; gap:10px;");
            // Null or empty lists show a placeholder instead of the Dropzone.
            if (_eventImagesGrid == null || _eventImagesGrid.Count < 1)
            {
                body.AddMarkupContent(29, "<div class=\"text-secondary\" style=\"text-align:center;\"><i>No Images Added</i></div>");
            }
            else
            {
                body.AddMarkupContent(30, "<div class=\"text-muted\" style=\"text-align:center;\">Drag and drop the images to change the order they appear.</div>\r\n                ");
                body.OpenComponent<HxCard>(31);
                body.AddAttribute(32, "BodyTemplate", (RenderFragment)(card =>
                {
                    card.OpenComponent<Dropzone<EventImageGridModel>>(33);
                    // The field itself is passed, not a copy, so a drop rearranges the list that
                    // HandleImageDrop then renumbers.
                    card.AddComponentParameter(34, "Items", (IList<EventImageGridModel>)_eventImagesGrid);
                    card.AddComponentParameter(35, "InstantReplace", true);
                    // The dropped item is ignored; the handler always receives the whole reordered
                    // list.
                    card.AddComponentParameter(36, "OnItemDrop", EventCallback.Factory.Create<EventImageGridModel>(this, () => HandleImageDrop(_eventImagesGrid)));
                    card.AddComponentParameter(37, "Class", "h-100");
                    card.AddAttribute(38, "ChildContent", (RenderFragment<EventImageGridModel>)(context => item =>
                    {
                        item.OpenElement(39, "div");
                        item.AddAttribute(40, "class", "bg-body");
                        item.AddAttribute(41, "style", "padding:10px; display:flex;");
                        item.OpenElement(42, "img");
                        item.AddAttribute(43, "src", context.Url.ToFileServiceSize(FileServiceImageSizeExtensions.ImageSizes.Medium));
                        item.AddAttribute(44, "style", "cursor:move;");
                        item.AddAttribute(45, "class", "img-fluid");
                        item.AddAttribute(46, "title", context.OriginalFileName);
                        item.CloseElement();
                        item.AddMarkupContent(47, "\r\n                                ");

                        item.OpenElement(48, "div");
                        item.AddAttribute(49, "class", "parent-div");
                        item.OpenComponent<HxTooltip>(50);
                        item.AddComponentParameter(51, "Text", "Edit Image");
                        item.AddComponentParameter(52, "Placement", TooltipPlacement.Top);
                        item.AddAttribute(53, "ChildContent", (RenderFragment)(tooltip =>
                        {
                            tooltip.OpenComponent<HxIcon>(54);
                            tooltip.AddComponentParameter(55, "Icon", (IconBase)BootstrapIcon.PencilFill);
                            tooltip.AddComponentParameter(56, "CssClass", "edit-icon");
                            // Passing the image's id opens the modal in edit mode for that image.
                            tooltip.AddComponentParameter(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEditEventImageAsync(context.Id)));
                            tooltip.CloseComponent();
                        }));
                        item.CloseComponent();
                        item.AddMarkupContent(58, "\r\n                                    ");

                        item.OpenComponent<HxTooltip>(59);
                        item.AddComponentParameter(60, "Text", "Set Primary Image");
                        item.AddComponentParameter(61, "Placement", TooltipPlacement.Top);
                        item.AddAttribute(62, "ChildContent", (RenderFragment)(tooltip =>
                        {
                            // Both branches call the same toggle and differ only in the filled or
                            // outline heart shown.
                            if (context.PrimaryImage)
                            {
                                tooltip.OpenComponent<HxIcon>(63);
                                tooltip.AddComponentParameter(64, "Icon", (IconBase)BootstrapIcon.HeartFill);
                                tooltip.AddComponentParameter(65, "CssClass", "heart-color");
                                tooltip.AddComponentParameter(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TogglePrimaryImage(context)));
                                tooltip.CloseComponent();
                            }
                            else
                            {
                                tooltip.OpenComponent<HxIcon>(67);
                                tooltip.AddComponentParameter(68, "Icon", (IconBase)BootstrapIcon.Heart);
                                tooltip.AddComponentParameter(69, "CssClass", "heart-outline-color");
                                tooltip.AddComponentParameter(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TogglePrimaryImage(context)));
                                tooltip.CloseComponent();
                            }
                        }));
                        item.CloseComponent();
                        item.CloseElement();
                        item.CloseElement();
                    }));
                    card.CloseComponent();
                }));
                body.CloseComponent();
            }
            body.CloseElement();
        }));
        builder.AddAttribute(71, "FooterTemplate", (RenderFragment)(footer =>
        {
            footer.OpenElement(72, "div");
            footer.AddAttribute(73, "style", "display:flex; width:100%; flex-direction:row; justify-content:flex-end; gap:10px;");
            footer.OpenComponent<HxButton>(74);
            footer.AddComponentParameter(75, "Text", "Close");
            footer.AddComponentParameter(76, "Size", (ButtonSize?)ButtonSize.Small);
            // Close is disabled while a load is in progress.
            footer.AddComponentParameter(77, "Enabled", (bool?)!_isLoading);
            footer.AddComponentParameter(78, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseOffCanvas));
            footer.AddComponentParameter(79, "Color", (ThemeColor?)ThemeColor.Secondary);
            footer.CloseComponent();
            footer.CloseElement();
        }));
        // Stores the panel reference that the open and close methods depend on.
        builder.AddComponentReferenceCapture(80, value => _eventImageOffCanvas = (HxOffcanvas)value);
        builder.CloseComponent();
        builder.AddMarkupContent(81, "\r\n");

        builder.OpenComponent<AddEditEventImageModal>(82);
        // Closing the modal reloads the list, so added or edited images appear in the panel.
        builder.AddComponentParameter(83, "ModalClosed", EventCallback.Factory.Create(this, LoadEventImageData));
        builder.AddComponentReferenceCapture(84, value => AddEditEventImageModal = (AddEditEventImageModal)value);
        builder.CloseComponent();
    }
}
