/*
 * Wraps its child content in a div with the page-subheader class and mb-3 bottom margin, giving
 * subtitles one shared container and spacing below.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Jaldezo.Client.Components.Global
{
    public class PageSubheader : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "page-subheader mb-3");
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }
    }
}
