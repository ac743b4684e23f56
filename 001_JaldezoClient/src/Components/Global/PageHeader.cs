/*
 * Wraps its child content in a div with the page-header class and mb-2 bottom margin, giving page
 * titles one shared container and spacing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Jaldezo.Client.Components.Global
{
    public class PageHeader : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "page-header mb-2");
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }
    }
}
