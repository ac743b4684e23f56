/*
 * Minimal layout that renders the routed Body with none of the banner, toasts, sidebar or consent
 * components. Body is followed by a static block with id wasmloader holding a ring spinner and
 * "Loading..." text.
 */
namespace Jaldezo.Client.Layouts
{
    public class NoSidebardLayout : Microsoft.AspNetCore.Components.LayoutComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddContent(0, Body);
            __builder.AddMarkupContent(1, "\r\n\r\n");
            // Unlike MainLayout, this wasmloader block wraps only the spinner, not Body, and uses
            // height 100% instead of 100vh.
            __builder.AddMarkupContent(2,
                "<div id=\"wasmloader\" class=\"bt-mobile-padding bg-body-secondary d-flex flex-fill flex-column p-2\" style=\"scrollbar-gutter: stable; height: 100%;\" b-b6o7dcatce>" +
                "<div class=\"loader d-flex align-items-center justify-content-center\" style=\"height: calc(94vh);\" b-b6o7dcatce>" +
                "<div b-b6o7dcatce><div class=\"align-middle\" style=\"text-align: center\" b-b6o7dcatce>" +
                "<div class=\"lds-ring\" b-b6o7dcatce><div b-b6o7dcatce></div>\r\n" +
                "                    <div b-b6o7dcatce></div>\r\n" +
                "                    <div b-b6o7dcatce></div>\r\n" +
                "                    <div b-b6o7dcatce></div></div>\r\n" +
                "                <div style=\"text-align: center\" b-b6o7dcatce>\r\n" +
                "                    Loading...\r\n" +
                "                </div></div></div></div></div>");
        }
    }
}
