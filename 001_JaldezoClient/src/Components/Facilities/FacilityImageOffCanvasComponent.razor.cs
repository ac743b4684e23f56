/*
 * Renders a side panel listing one facility's images, where the user can reorder them by drag and
 * drop, mark one as primary, and open a modal to add or edit an image. A parent calls
 * OpenFacilityImageOffCanvas with a facility id; the id is stored, the image list is fetched into
 * _facilityImagesGrid, and then the panel is shown. That one list is shared: the drop zone
 * receives it as its Items, HandleImageDrop numbers and saves it, TogglePrimaryImage changes flags
 * on its items, and the modal's close callback fetches it again. The panel and modal references
 * exist only after the first render, so the public methods return early before then.
 */
using System.Net;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Extensions;
using Jaldezo.Client.Services.Api.FacilityImages;
using Jaldezo.Client.Services.Api.Upload;
using Jaldezo.Shared.Models.FacilityImages;
using Jaldezo.Client.Layouts;
using Plk.Blazor.DragDrop;

namespace Jaldezo.Client.Components.Facilities
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    public class FacilityImageOffCanvasComponent : ComponentBase
    {
        [Inject] private FacilityImagesService FacilityImagesService { get; set; }

        [Inject] protected IHxMessengerService Messenger { get; set; }

        [Inject] private UploadService UploadService { get; set; }

        /// <summary>
        /// Raised when the panel closes; it is passed to the panel's OnClosed and is also invoked
        /// directly by CloseOffCanvas.
        /// </summary>
        [Parameter] public EventCallback OffCanvasClosed { get; set; }

        /// <summary>
        /// Set by OpenFacilityImageOffCanvas and used to load images, to fill every edit model and
        /// to tell the modal which facility it works on.
        /// </summary>
        public string FacilityId { get; set; }

        private string RssImgUrl { get; set; }

        private List<FacilityImageGridModel> _facilityImagesGrid { get; set; } = new();
        /// <summary>
        /// Each string is rendered as its own line inside the invalid-feedback block of the panel
        /// body.
        /// </summary>
        private List<string> _additionalErrors { get; set; } = new();

        /// <summary>
        /// Filled by the reference capture in BuildRenderTree, so it stays null until the component
        /// has rendered once.
        /// </summary>
        private AddEditFacilityImageModal AddEditFacilityImageModal;
        private HxOffcanvas _facilityImageOffCanvas;
        /// <summary>
        /// Order value handed to the modal; it is recomputed only when a new image is being added.
        /// </summary>
        private int order;
        /// <summary>
        /// While true, the footer Close button is disabled.
        /// </summary>
        private bool _isLoading = false;
        private bool _saving;

        /// <summary>
        /// Also wired as the modal's ModalClosed callback, so the list is fetched again after every
        /// add or edit; StateHasChanged asks for a render of the new list.
        /// </summary>
        private async Task LoadFacilityImageData()
        {
            _isLoading = true;
            _facilityImagesGrid = await FacilityImagesService.GetImagesForFacilityAsync(FacilityId);
            StateHasChanged();
            _isLoading = false;
        }

        /// <summary>
        /// Loads the data before showing the panel, so it opens with the list already filled; it
        /// does nothing if the panel has not been rendered yet.
        /// </summary>
        public async Task OpenFacilityImageOffCanvas(string facilityId)
        {
            if (_facilityImageOffCanvas is null)
                return;

            FacilityId = facilityId;
            await LoadFacilityImageData();
            await _facilityImageOffCanvas.ShowAsync();
        }

        /// <summary>
        /// Hides the panel first and then notifies the parent.
        /// </summary>
        private async Task CloseOffCanvas()
        {
            if (_facilityImageOffCanvas is null)
                return;

            await _facilityImageOffCanvas.HideAsync();
            await OffCanvasClosed.InvokeAsync();
        }

        /// <summary>
        /// A null id means a new image. It gets the last list entry's order plus one, for example 5
        /// when the last image has order 4, or 1 when the list is empty. Because LastOrDefault
        /// takes the last position, this assumes the list is kept in order sequence. When an id is
        /// given, order keeps its current value.
        /// </summary>
        public async Task AddEditFacilityImageAsync(string? facilityImageId = null)
        {
            if (facilityImageId == null)
            {
                var lastImage = _facilityImagesGrid.LastOrDefault();
                if (lastImage != null)
                {
                    order = 1 + lastImage.Order;
                }
                else
                {
                    order = 1;
                }

            }

            // The modal reference is captured during rendering; without it there is nothing to
            // open.
            if (AddEditFacilityImageModal is null)
                return;

            StateHasChanged();

            await AddEditFacilityImageModal.AddEditAsync(order, facilityImageId, FacilityId);
        }

        /// <summary>
        /// Numbers the images 1..n in their current list sequence and saves the whole list in one
        /// call. For example, a list now reading C, A, B gets orders 1, 2, 3 in that sequence. Only
        /// an exact 200 OK counts as success; any other status shows the error message.
        /// </summary>
        private async Task HandleImageDrop(List<FacilityImageGridModel> images)
        {
            var i = 1;
            foreach (var image in images)
            {
                image.Order = i;
                i++;
            }

            var updatedOrder = await FacilityImagesService.UpdateImagesOrderAsync(images);

            if (updatedOrder.StatusCode == HttpStatusCode.OK)
            {
                Messenger.AddInformation("Order Updated Successfully");
            }
            else
            {
                Messenger.AddError("Order Update Failed");
            }
        }

        /// <summary>
        /// Flips the clicked image's flag locally first. When it becomes primary, every other
        /// primary image is cleared and saved with its own awaited UpdateAsync before the clicked
        /// image is saved. The responses of those extra saves are not checked, and the message
        /// reflects only the final save. Turning the flag off leaves the facility with no primary
        /// image.
        /// </summary>
        private async Task TogglePrimaryImage(FacilityImageGridModel model)
        {
            model.PrimaryImage = !model.PrimaryImage;

            if (model.PrimaryImage)
            {
                foreach (var image in _facilityImagesGrid)
                {
                    if (image.Id != model.Id && image.PrimaryImage)
                    {
                        image.PrimaryImage = false;
                        // Builds the edit model from the grid item's current values, taking the
                        // facility id from the component.
                        var model1 = new FacilityImageEditModel
                        {
                            Id = image.Id,
                            FacilityId = FacilityId,
                            ImageId = image.ImageId,
                            Order = image.Order,
                            PrimaryImage = image.PrimaryImage
                        };

                        await FacilityImagesService.UpdateAsync(model1);
                    }
                }
            }

            // Renders the changed hearts before the final save finishes.
            StateHasChanged();

            var facilityImageEditModel = new FacilityImageEditModel
            {
                Id = model.Id,
                FacilityId = FacilityId,
                ImageId = model.ImageId,
                Order = model.Order,
                PrimaryImage = model.PrimaryImage
            };

            var response = await FacilityImagesService.UpdateAsync(facilityImageEditModel);

            // Any 2xx status counts as success here, unlike the exact OK check used after a drop.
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
        /// The render tree is built by hand. The sequence numbers are fixed constants that Blazor
        /// uses to match frames between renders, and each Open call is paired with a Close call.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EnvironmentPageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "Manage Stories");
            }));
            builder.CloseComponent();

            builder.OpenComponent<HxOffcanvas>(4);
            builder.AddComponentParameter(5, "Title", "Images");
            builder.AddComponentParameter(6, "Size", (OffcanvasSize?)OffcanvasSize.Large);
            builder.AddComponentParameter(7, "ShowCloseButton", (bool?)false);
            // Wraps the parent's callback so that the panel's own close event also reaches the
            // parent.
            builder.AddComponentParameter(8, "OnClosed", EventCallback.Factory.Create(this, OffCanvasClosed));
            // With a static backdrop, a click outside does not close the panel, and the header
            // close button is turned off, so the footer Close button is the visible way out.
            builder.AddComponentParameter(9, "Backdrop", (OffcanvasBackdrop?)OffcanvasBackdrop.Static);
            builder.AddAttribute(10, "HeaderTemplate", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenElement(11, "div");
                headerBuilder.AddAttribute(12, "class", "ms-auto");
                headerBuilder.OpenComponent<HxButton>(13);
                headerBuilder.AddComponentParameter(14, "Text", "Add Image");
                headerBuilder.AddComponentParameter(15, "Size", (ButtonSize?)ButtonSize.Small);
                headerBuilder.AddComponentParameter(16, "Icon", (IconBase)BootstrapIcon.Paperclip);
                headerBuilder.AddComponentParameter(17, "Color", (ThemeColor?)ThemeColor.Primary);
                headerBuilder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => AddEditFacilityImageAsync(null)));
                headerBuilder.CloseComponent();
                headerBuilder.CloseElement();
            }));
            builder.AddAttribute(19, "BodyTemplate", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenElement(20, "div");
                // Bootstrap shows an invalid-feedback element only when it follows an is-invalid
                // sibling, so this empty div makes the error block visible.
                bodyBuilder.AddMarkupContent(21, "<div class=\"is-invalid\"></div>");
                bodyBuilder.OpenElement(22, "div");
                bodyBuilder.AddAttribute(23, "class", "invalid-feedback");
                foreach (var error in _additionalErrors)
                {
                    bodyBuilder.OpenElement(24, "div");
                    bodyBuilder.AddContent(25, error);
                    bodyBuilder.CloseElement();
                }
                bodyBuilder.CloseElement();
                bodyBuilder.CloseElement();

                bodyBuilder.OpenElement(27, "div");
                bodyBuilder.AddAttribute(28, "style", "display:flex; flex-direction:column; gap:10px;");
                // A null or empty list shows a placeholder instead of the drop zone.
                if (_facilityImagesGrid == null || _facilityImagesGrid.Count < 1)
                {
                    bodyBuilder.AddMarkupContent(29, "<div class=\"text-secondary\" style=\"text-align:center;\"><i>No Images Added</i></div>");
                }
                else
                {
                    bodyBuilder.AddMarkupContent(30, "<div class=\"text-muted\" style=\"text-align:center;\">Drag and drop the images to change the order they appear.</div>");
                    bodyBuilder.OpenComponent<HxCard>(31);
                    bodyBuilder.AddAttribute(32, "BodyTemplate", (RenderFragment)(cardBuilder =>
                    {
                        cardBuilder.OpenComponent<Dropzone<FacilityImageGridModel>>(33);
                        // The drop zone gets the same list instance, so HandleImageDrop can read
                        // the new sequence straight from the field.
                        cardBuilder.AddComponentParameter(34, "Items", (IList<FacilityImageGridModel>)_facilityImagesGrid);
                        cardBuilder.AddComponentParameter(35, "InstantReplace", true);
                        // The dropped item passed by the drop zone is ignored; the whole list is
                        // renumbered.
                        cardBuilder.AddComponentParameter(36, "OnItemDrop", EventCallback.Factory.Create<FacilityImageGridModel>(this, async () => await HandleImageDrop(_facilityImagesGrid)));
                        cardBuilder.AddComponentParameter(37, "Class", "h-100");
                        cardBuilder.AddAttribute(38, "ChildContent", (RenderFragment<FacilityImageGridModel>)(context => itemBuilder =>
                        {
                            itemBuilder.OpenElement(39, "div");
                            itemBuilder.AddAttribute(40, "class", "bg-body");
                            itemBuilder.AddAttribute(41, "style", "padding:10px; display:flex;");
                            itemBuilder.OpenElement(42, "img");
                            // Converts the stored image URL into its medium-size variant through
                            // the file service extension.
                            itemBuilder.AddAttribute(43, "src", context.Url.ToFileServiceSize(FileServiceImageSizeExtensions.ImageSizes.Medium));
                            itemBuilder.AddAttribute(44, "style", "cursor:move;");
                            itemBuilder.AddAttribute(45, "class", "img-fluid");
                            itemBuilder.AddAttribute(46, "title", context.OriginalFileName);
                            itemBuilder.CloseElement();

                            itemBuilder.OpenElement(48, "div");
                            itemBuilder.AddAttribute(49, "class", "parent-div");

                            itemBuilder.OpenComponent<HxTooltip>(50);
                            itemBuilder.AddComponentParameter(51, "Text", "Edit Image");
                            itemBuilder.AddComponentParameter(52, "Placement", TooltipPlacement.Top);
                            itemBuilder.AddAttribute(53, "ChildContent", (RenderFragment)(editBuilder =>
                            {
                                editBuilder.OpenComponent<HxIcon>(54);
                                editBuilder.AddComponentParameter(55, "Icon", (IconBase)BootstrapIcon.PencilFill);
                                editBuilder.AddComponentParameter(56, "CssClass", "edit-icon");
                                // Passes this image's id, so the modal opens in edit mode and
                                // order is left unchanged.
                                editBuilder.AddComponentParameter(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEditFacilityImageAsync(context.Id)));
                                editBuilder.CloseComponent();
                            }));
                            itemBuilder.CloseComponent();

                            itemBuilder.OpenComponent<HxTooltip>(59);
                            itemBuilder.AddComponentParameter(60, "Text", "Set Primary Image");
                            itemBuilder.AddComponentParameter(61, "Placement", TooltipPlacement.Top);
                            itemBuilder.AddAttribute(62, "ChildContent", (RenderFragment)(primaryBuilder =>
                            {
                                // A filled heart marks the primary image and an outline heart
                                // marks the others. Both call TogglePrimaryImage, and they use
                                // different sequence numbers so the diff treats them as separate
                                // components.
                                if (context.PrimaryImage)
                                {
                                    primaryBuilder.OpenComponent<HxIcon>(63);
                                    primaryBuilder.AddComponentParameter(64, "Icon", (IconBase)BootstrapIcon.HeartFill);
                                    primaryBuilder.AddComponentParameter(65, "CssClass", "heart-color");
                                    primaryBuilder.AddComponentParameter(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TogglePrimaryImage(context)));
                                    primaryBuilder.CloseComponent();
                                }
                                else
                                {
                                    primaryBuilder.OpenComponent<HxIcon>(67);
                                    primaryBuilder.AddComponentParameter(68, "Icon", (IconBase)BootstrapIcon.Heart);
                                    primaryBuilder.AddComponentParameter(69, "CssClass", "heart-outline-color");
                                    primaryBuilder.AddComponentParameter(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TogglePrimaryImage(context)));
                                    primaryBuilder.CloseComponent();
                                }
                            }));
                            itemBuilder.CloseComponent();

                            itemBuilder.CloseElement();
                            itemBuilder.CloseElement();
                        }));
                        cardBuilder.CloseComponent();
                    }));
                    bodyBuilder.CloseComponent();
                }
                bodyBuilder.CloseElement();
            }));
            builder.AddAttribute(71, "FooterTemplate", (RenderFragment)(footerBuilder =>
            {
                footerBuilder.OpenElement(72, "div");
                footerBuilder.AddAttribute(73, "style", "display:flex; width:100%; flex-direction:row; justify-content:flex-end; gap:10px;");
                footerBuilder.OpenComponent<HxButton>(74);
                footerBuilder.AddComponentParameter(75, "Text", "Close");
                footerBuilder.AddComponentParameter(76, "Size", (ButtonSize?)ButtonSize.Small);
                // The button stays disabled while a load is in progress.
                footerBuilder.AddComponentParameter(77, "Enabled", (bool?)!_isLoading);
                footerBuilder.AddComponentParameter(78, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseOffCanvas));
                footerBuilder.AddComponentParameter(79, "Color", (ThemeColor?)ThemeColor.Secondary);
                footerBuilder.CloseComponent();
                footerBuilder.CloseElement();
            }));
            // Keeps the panel instance so that ShowAsync and HideAsync can be called from code; it
            // remains null until this first render completes.
            builder.AddComponentReferenceCapture(80, value => _facilityImageOffCanvas = (HxOffcanvas)value);
            builder.CloseComponent();

            builder.OpenComponent<AddEditFacilityImageModal>(82);
            // Reloads the list whenever the modal closes, so added or edited images appear in the
            // panel.
            builder.AddComponentParameter(83, "ModalClosed", EventCallback.Factory.Create(this, LoadFacilityImageData));
            builder.AddComponentReferenceCapture(84, value => AddEditFacilityImageModal = (AddEditFacilityImageModal)value);
            builder.CloseComponent();
        }

    }
}
