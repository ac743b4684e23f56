/*
 * Renders only the routed Body and adds no markup of its own around it.
 */
namespace Jaldezo.Client.Layouts
{
    public class TopBarLayout : Microsoft.AspNetCore.Components.LayoutComponentBase
    {

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddContent(0, Body);
        }
    }
}
