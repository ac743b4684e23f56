/*
 * Builds the main page shell. An outer full-size scrolling column holds a status banner and a
 * toast host, followed by a row. That row stacks below the md breakpoint and sits side by side
 * from md up. It contains the sidebar, the mobile header menu, a scroll container with the routed
 * page body and a static loading spinner, and the cookie consent component.
 */
namespace Jaldezo.Client.Layouts
{
    public class MainLayout : Microsoft.AspNetCore.Components.LayoutComponentBase
    {
        private const string ScopeAttribute = "b-gih4xcizu9";

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Sequence numbers are fixed literals in source order, and the renderer diffs by them,
            // so each source position should keep its own number when markup is added or moved.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "w-100 h-100 d-flex flex-column");
            __builder.AddAttribute(2, "style", "overflow-y:auto;");
            // ScopeAttribute is added with no value to each element opened here, and the markup
            // string at sequence 22 repeats the same literal by hand, so a change to the constant
            // has to be mirrored there.
            __builder.AddAttribute(3, ScopeAttribute);

            // The banner and the toast host sit above the row, so they span the full width
            // whatever the sidebar does.
            __builder.OpenComponent<global::Jaldezo.Client.Components.Generic.StatusBanner>(4);
            __builder.CloseComponent();
            __builder.AddMarkupContent(5, "\r\n    ");

            __builder.OpenComponent<global::Jaldezo.Client.Components.Global.ToastComponent>(6);
            __builder.CloseComponent();
            __builder.AddMarkupContent(7, "\r\n    ");

            // The row uses flex-fill to take the height left after the banner and toasts.
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "w-100 flex-fill d-flex flex-column flex-md-row");
            __builder.AddAttribute(10, ScopeAttribute);

            __builder.OpenComponent<global::Jaldezo.Client.Components.Global.Sidebar>(11);
            __builder.CloseComponent();
            __builder.AddMarkupContent(12, "\r\n\r\n        ");

            // The sidebar and the mobile header menu are both always added to the tree, and this
            // layout applies no condition to either.
            __builder.OpenComponent<global::Jaldezo.Client.Components.Global.MobileHeaderMenu>(13);
            __builder.CloseComponent();
            __builder.AddMarkupContent(14, "\r\n   \r\n        ");

            // Scroll container for page content: horizontal overflow is hidden, and the stable
            // scrollbar gutter reserves space so the width does not shift when vertical scrolling
            // appears.
            __builder.OpenElement(15, "div");
            __builder.AddAttribute(16, "id", "wasmloader");
            __builder.AddAttribute(17, "class", "bt-mobile-padding bg-body-secondary d-flex flex-fill flex-column overflow-auto overflow-x-hidden p-2");
            __builder.AddAttribute(18, "style", "scrollbar-gutter: stable; height: 100vh;");
            __builder.AddAttribute(19, ScopeAttribute);
            // Body is the routed page content passed in through LayoutComponentBase.
            __builder.AddContent(20, Body);
            __builder.AddMarkupContent(21, "\r\n            ");
            // The spinner markup is static and always rendered after Body inside the same
            // container, and nothing in this class removes it.
            __builder.AddMarkupContent(22,
                "<div class=\"loader d-flex align-items-center justify-content-center\" style=\"height: calc(94vh);\" b-gih4xcizu9>" +
                "<div b-gih4xcizu9><div class=\"align-middle\" style=\"text-align: center\" b-gih4xcizu9>" +
                "<div class=\"lds-ring\" b-gih4xcizu9><div b-gih4xcizu9></div>\r\n" +
                "                            <div b-gih4xcizu9></div>\r\n" +
                "                            <div b-gih4xcizu9></div>\r\n" +
                "                            <div b-gih4xcizu9></div></div>\r\n" +
                "                        <div style=\"text-align: center\" b-gih4xcizu9>\r\n" +
                "                            Loading...\r\n" +
                "                        </div></div></div></div>");
            __builder.CloseElement();
            __builder.AddMarkupContent(23, "\r\n        \r\n\r\n        ");

            // Cookie consent is the last child of the row, placed after the scroll container.
            __builder.OpenComponent<global::Jaldezo.Client.Components.Global.ConsentCookie>(24);
            __builder.CloseComponent();

            // Closes the row div and then the outer column div; these must pair with the two
            // OpenElement calls on the elements still open.
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
