/*
 * Sets the browser page title from its child content and, outside Production, puts the host
 * environment name and a dash in front of it. For example, environment Staging with child content
 * Orders gives the title Staging - Orders. Through the nested render-mode attribute, rendering
 * happens only interactively under WebAssembly, with prerendering off.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

namespace Jaldezo.Client.Components.Generic.Environment
{
    [EnvironmentPageTitle.WebAssemblyNoPrerenderAttribute]
    public class EnvironmentPageTitle : ComponentBase
    {
        [Inject] private IWebAssemblyHostEnvironment HostEnvironment { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            {
                if (HostEnvironment.IsProduction())
                {
                    title.AddContent(2, ChildContent);
                }
                else
                {
                    // This branch uses its own sequence numbers, separate from the Production
                    // branch, so the diff never mixes up the two layouts.
                    title.AddContent(3, HostEnvironment.Environment);
                    title.AddContent(4, " - ");
                    title.AddContent(5, ChildContent);
                }
            }));
            builder.CloseComponent();
        }

        private sealed class WebAssemblyNoPrerenderAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
        }
    }
}
