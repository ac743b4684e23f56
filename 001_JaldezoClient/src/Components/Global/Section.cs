/*
 * Renders child content in a shadowed, flex-filling section div. The background is bg-dark when
 * Dark is true and bg-light otherwise, followed by CssClass. For example, Dark true with CssClass
 * "p-3" yields "section shadow-sm flex-fill bg-dark p-3".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Jaldezo.Client.Components.Global
{
    public class Section : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public bool Dark { get; set; } = false;

        [Parameter]
        public string CssClass { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"section shadow-sm flex-fill {(Dark ? "bg-dark" : "bg-light")} {CssClass}");
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }
    }
}
