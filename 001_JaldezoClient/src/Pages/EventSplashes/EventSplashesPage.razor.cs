/*
 * Defines a page at /EventSplashs that only authorized users can reach. It renders a TelerikLayout
 * holding an EnvironmentPageTitle whose text reads "Event Splashes - JALDEZO". The page runs in
 * interactive WebAssembly mode with prerendering off.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Components.Generic.Environment;
using Jaldezo.Client.Layouts;

namespace Jaldezo.Client.Pages.EventSplashes
{
    [Authorize]
    [Route("/EventSplashs")]
    [Layout(typeof(MainLayout))]
    [EventSplashesPage.WebAssemblyRenderModeAttribute]
    public class EventSplashesPage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TelerikLayout>(0);
            __builder.AddAttribute(1, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<EnvironmentPageTitle>(2);
                __builder2.AddAttribute(3, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(4, "Event Splashes - ");
                    __builder3.AddContent(5, "JALDEZO");
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        private sealed class WebAssemblyRenderModeAttribute : RenderModeAttribute
        {
            /// <summary>
            /// Passing false turns prerendering off, so the page renders only after the WebAssembly
            /// runtime has loaded in the browser.
            /// </summary>
            public override IComponentRenderMode Mode => new InteractiveWebAssemblyRenderMode(false);
        }
    }
}
