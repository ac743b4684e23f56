/*
 * Layout that wraps its ChildContent parameter in a TelerikRootComponent.
 */
namespace Jaldezo.Client.Layouts
{
    public class TelerikLayout : Microsoft.AspNetCore.Components.LayoutComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikRootComponent>(0);
            __builder.AddAttribute(1, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // Only the ChildContent parameter is passed through; this layout does not render
                // the inherited Body.
                __builder2.AddContent(2, ChildContent);
            }
            ));
            __builder.CloseComponent();
        }
        [Microsoft.AspNetCore.Components.Parameter]
        public Microsoft.AspNetCore.Components.RenderFragment ChildContent { get; set; }
    }
}
