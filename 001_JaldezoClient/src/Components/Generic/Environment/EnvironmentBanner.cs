/*
 * Shows a notice on every environment except Production: it renders a centered text banner naming
 * the current host environment, followed by a tooltip with the same sentence wrapped around an
 * icon container that starts hidden through d-none. In Production it renders nothing. The nested
 * render-mode attribute makes the component run interactively in the browser under WebAssembly
 * with prerendering off, and that is where the injected WebAssembly host environment is read.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

namespace Jaldezo.Client.Components.Generic.Environment
{
    [EnvironmentBanner.WebAssemblyNoPrerenderAttribute]
    public class EnvironmentBanner : ComponentBase
    {
        [Inject] private IWebAssemblyHostEnvironment HostEnvironment { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // IsProduction matches the environment name against Production without regard to case,
            // so Development, Staging or any custom name shows the banner.
            if (!HostEnvironment.IsProduction())
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "shadow-sm p-2 hideBanners");
                builder.AddAttribute(2, "style", "color:black; background-color: #97ddff;border-radius: 5px;");
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "text-center");
                builder.AddMarkupContent(5, "\r\n            This is the ");
                builder.AddContent(6, HostEnvironment.Environment);
                builder.AddMarkupContent(7, " site.\r\n        ");
                builder.CloseElement();
                builder.CloseElement();

                // Sequence numbers continue on from the banner and into the child fragment. This
                // gives each frame a fixed, distinct number for render-tree diffing.
                builder.OpenComponent<HxTooltip>(8);
                builder.AddComponentParameter(9, "Text", "This is the " + HostEnvironment.Environment + " site.");
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(11, "div");
                    content.AddAttribute(12, "class", "showIcons d-none");
                    content.OpenComponent<HxIcon>(13);
                    content.AddComponentParameter(14, "Icon", (IconBase)BootstrapIcon.CodeSlash);
                    content.CloseComponent();
                    content.CloseElement();
                }));
                builder.CloseComponent();
            }
        }

        private sealed class WebAssemblyNoPrerenderAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
        }
    }
}
