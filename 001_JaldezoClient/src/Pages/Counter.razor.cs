/*
 * Renders a page at /counter that shows a number and a button, and each click raises the number by
 * one. The count is a per-instance field, so every new instance of the page starts at zero. The
 * nested attribute class sets the InteractiveAuto render mode.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Layouts;

namespace Jaldezo.Client.Pages
{
    [Route("/counter")]
    [Layout(typeof(MainLayout))]
    [Counter.InteractiveAutoRenderModeAttribute]
    public class Counter : ComponentBase
    {
        private int currentCount = 0;

        /// <summary>
        /// The integer passed to each builder call is a sequence number that Blazor's diffing uses
        /// to match frames between renders. Each number must stay fixed for its call site, so a new
        /// call needs a new number and existing calls are not renumbered.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(2, "Counter");
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\r\n\r\n");
            __builder.AddMarkupContent(4, "<h1>Counter</h1>\r\n\r\n");
            __builder.OpenElement(5, "p");
            __builder.AddAttribute(6, "role", "status");
            __builder.AddContent(7, "Current count: ");
            __builder.AddContent(8, currentCount);
            __builder.CloseElement();
            __builder.AddMarkupContent(9, "\r\n\r\n");
            __builder.OpenElement(10, "button");
            __builder.AddAttribute(11, "class", "btn btn-primary");
            // An EventCallback tied to this component makes Blazor re-render it after
            // IncrementCount returns, so the new count appears without calling StateHasChanged.
            __builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IncrementCount));
            __builder.AddContent(13, "Click me");
            __builder.CloseElement();
        }

        private void IncrementCount()
        {
            currentCount++;
        }

        private sealed class InteractiveAutoRenderModeAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => RenderMode.InteractiveAuto;
        }
    }
}
