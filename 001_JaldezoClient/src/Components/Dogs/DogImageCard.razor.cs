/*
 * Shows one dog image as a small card with two icons: a trash icon and a heart icon that marks
 * primary status. The card does not change any data itself. Clicking the trash raises OnDelete
 * with the image's Id, and clicking the heart raises OnSetPrimary with the whole model; the parent
 * then acts and passes back new parameters. The heart is filled when PrimaryImage is true and
 * outlined otherwise.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Shared.Models.DogImages;

namespace Jaldezo.Client.Components.Dogs;

[DogImageCard.RenderModeInteractiveWebAssembly]
public class DogImageCard : ComponentBase
{
    /// <summary>
    /// Each card instance writes this as markup, so every card adds its own copy of these rules.
    /// </summary>
    private const string ImageCardStyleSheet = "<style>\r\n    .image-card{\r\n        width: 200px;\r\n        max-width: 200px;\r\n        margin: 6px;\r\n    }\r\n    .image-card-body{\r\n        padding: 4px !important; \r\n    }\r\n</style>\r\n";

    [Parameter]
    public DogImageEditModel DogImage { get; set; }

    [Parameter]
    public EventCallback<string> OnDelete { get; set; }

    [Parameter]
    public EventCallback<DogImageEditModel> OnSetPrimary { get; set; }

    private async Task TogglePrimary()
    {
        // Passes the whole model, including its PrimaryImage flag, not just the Id.
        await OnSetPrimary.InvokeAsync(DogImage);
    }

    private async Task Delete()
    {
        await OnDelete.InvokeAsync(DogImage.Id);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, ImageCardStyleSheet);
        builder.OpenComponent<HxCard>(1);
        builder.AddAttribute(2, "CssClass", "image-card row-hover");
        builder.AddAttribute(3, "BodyCssClass", "image-card-body");
        builder.AddAttribute(4, "BodyTemplate", (RenderFragment)RenderBody);
        builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "bg-body");
        builder.AddAttribute(2, "style", "display:flex;");
        builder.OpenElement(3, "img");
        builder.AddAttribute(4, "class", "img-fluid");
        builder.AddAttribute(5, "src", DogImage.Url);
        // The uploaded file's original name is used as the alt text.
        builder.AddAttribute(6, "alt", DogImage.OriginalFileName);
        builder.CloseElement();
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "dog-image-parent-div hover-target");
        AddActionIcon(builder, 9, "Delete Image", BootstrapIcon.Trash, "edit-icon", Delete);
        // The two branches use separate sequences, 10 and 11, so switching primary status swaps in
        // a new icon subtree rather than patching the old one.
        if (DogImage.PrimaryImage)
        {
            AddActionIcon(builder, 10, "Set Primary Image", BootstrapIcon.HeartFill, "heart-color", TogglePrimary);
        }
        else
        {
            AddActionIcon(builder, 11, "Set Primary Image", BootstrapIcon.Heart, "heart-outline-color", TogglePrimary);
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Each icon sits in its own region numbered by the caller and is wrapped in a tooltip placed
    /// on top. The click callback is bound to this component, so the component re-renders after the
    /// handler finishes.
    /// </summary>
    private void AddActionIcon(RenderTreeBuilder builder, int sequence, string tooltip, IconBase icon, string cssClass, Func<Task> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxTooltip>(0);
        builder.AddAttribute(1, "Text", tooltip);
        builder.AddAttribute(2, "Placement", TooltipPlacement.Top);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<HxIcon>(0);
            content.AddAttribute(1, "Icon", icon);
            content.AddAttribute(2, "CssClass", cssClass);
            content.AddAttribute(3, "style", "cursor: pointer;");
            content.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Same render-mode attribute as in DogCard: WebAssembly only, with no prerender.
    /// </summary>
    private sealed class RenderModeInteractiveWebAssemblyAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(prerender: false);
    }
}
