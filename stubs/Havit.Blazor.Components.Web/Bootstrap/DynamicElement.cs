// Stand-in for Havit.Blazor (not served by any registry here): an element whose tag name is chosen at run time (used by the toggle elements).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Havit.Blazor.Components.Web.Bootstrap;

public class DynamicElement : ComponentBase
{
    [Parameter] public string Name { get; set; }
    [Parameter] public IEnumerable<KeyValuePair<string, object>> Attributes { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, Name);
        builder.AddMultipleAttributes(1, Attributes);
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}
