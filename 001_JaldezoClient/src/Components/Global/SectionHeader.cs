/*
 * Wraps its child content in a div with the section-header class and mb-3 bottom margin, so
 * headings inside a Section share styling and spacing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Jaldezo.Client.Components.Global
{
    public class SectionHeader : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "section-header mb-3");
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }
    }
}
