/*
 * Renders the routed page /demo/topmenu, which is a Bootstrap navigation bar built from Havit
 * components: a logo, a toggler, and a collapsible region that holds a row of dropdown menus and
 * links followed by a search form. BuildRenderTree records the whole tree in one pass from the
 * outermost navbar inward, and each nested lambda is a RenderFragment that runs only when the
 * child component receiving it renders. The only state is the query field, which the search input
 * reads and writes through a two-way binding inside an EditForm whose model is the page itself.
 * The page renders inside TopBarLayout and runs interactively in the browser on WebAssembly
 * without prerendering, and warning 1591 about missing XML documentation on public members is off
 * for the whole file.
 */
#pragma warning disable 1591
namespace Jaldezo.Client.Pages.Demo
{
    using System;
    using System.Linq.Expressions;
    using System.Net.Http;
    using System.Net.Http.Json;
    using Havit.Blazor.Components.Web;
    using Havit.Blazor.Components.Web.Bootstrap;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.AspNetCore.Components.WebAssembly.Http;
    using Microsoft.JSInterop;
    using Jaldezo.Client;
    using Jaldezo.Client.Layouts;
    using Jaldezo.Client.Pages.Demo;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.DataSource;

    /// <summary>
    /// LayoutAttribute makes the router render this page as the Body of TopBarLayout, so the navbar
    /// appears inside whatever that layout draws around it. RouteAttribute registers the path
    /// /demo/topmenu, and since the template has no parameters the page takes no values from the
    /// URL. The third attribute attaches the private nested class at the end of this type, and that
    /// class decides where the page runs and when it becomes interactive.
    /// </summary>
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(TopBarLayout))]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/demo/topmenu")]
    [TopMenu.__PrivateComponentRenderModeAttribute]
    public class TopMenu : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// ComponentBase calls this method each time the page renders: once after initialisation
        /// and again whenever StateHasChanged runs, for instance after the search input writes
        /// query. Every call passes a sequence number, a fixed constant that is unique and rises in
        /// source order across all the nested lambdas, from the first frame through the last.
        /// Blazor's diff matches frames between renders by these numbers, so a new frame needs a
        /// number of its own, and reusing or reordering numbers makes the diff pair unrelated
        /// frames.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Every OpenComponent or OpenElement must be matched by a CloseComponent or
            // CloseElement on the same builder, with the most recently opened frame closed first.
            // All attributes and parameters of a frame must come before any child content, because
            // adding an attribute after content throws. The navbar opened here stays open through
            // the whole method and is closed by its very last call.
            __builder.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxNavbar>(0);
            // AddComponentParameter sets a declared parameter of the open component. Wrapping the
            // name in nameof ties the string to the real property, so a rename in the library
            // breaks the build instead of failing when the page renders. bg-body-tertiary is a
            // Bootstrap background utility class, handed to the navbar as its CssClass.
            __builder.AddComponentParameter(1, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxNavbar.CssClass), "bg-body-tertiary");
            // The navbar's ChildContent is one fragment holding the brand, the toggler and the
            // collapse, in that order, and they keep that order on screen. AddAttribute with a
            // component open also sets a parameter, here the ChildContent RenderFragment. The
            // fragment is only stored at this point and runs later, when the navbar renders its
            // own content, so the Close calls after it end this frame before the inner content
            // exists.
            __builder.AddAttribute(2, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxNavbar.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The brand holds only an image, with no text beside it, so the logo alone
                // identifies the site in the bar.
                __builder2.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxNavbarBrand>(3);
                __builder2.AddAttribute(4, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxNavbarBrand.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Worked example: a wide logo given width 100% could grow tall in a wide bar.
                    // max-height 25px caps the box, and object-fit contain scales the picture down
                    // to fit that box while keeping its aspect ratio, so the logo is neither
                    // cropped nor stretched.
                    __builder3.OpenElement(5, "img");
                    // The source is an absolute address, so the logo loads from the same place
                    // whatever route or base path the app is served under.
                    __builder3.AddAttribute(6, "src", "https://storage.example/public/HorizLockup.png");
                    __builder3.AddAttribute(7, "style", "width:100%; max-height: 25px;object-fit: contain;");
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
                // Whitespace-only markup frames carry the line breaks and indentation found
                // between tags in the page's markup. Browsers collapse such runs to at most one
                // space, and that space shows only between inline content, so these frames do not
                // change the layout of the navbar's block and flex children.
                __builder2.AddMarkupContent(8, "\r\n    ");
                // In a Bootstrap navbar the toggler is the button that shows and hides the
                // collapsible region when the viewport is too narrow for the full menu. It gets no
                // parameters here, so it renders with the library's defaults.
                __builder2.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxNavbarToggler>(9);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(10, "\r\n    ");
                // Everything inside this collapse, both the nav of menus and links and the search
                // form, is what the toggler hides on narrow screens. On wide screens it shows
                // inline as one row.
                __builder2.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxNavbarCollapse>(11);
                __builder2.AddAttribute(12, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxNavbarCollapse.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxNav>(13);
                    // me-auto gives the nav an automatic end margin, and in the collapse's flex
                    // row that margin pushes the next sibling, the search form, to the far end of
                    // the bar. mb-2 adds bottom spacing while items are stacked on small screens,
                    // and mb-lg-0 removes it from the lg breakpoint up, where everything sits on
                    // one line.
                    __builder3.AddComponentParameter(14, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxNav.CssClass), "me-auto mb-2 mb-lg-0");
                    __builder3.AddAttribute(15, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxNav.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // Each HxDropdown pairs a toggle element with a menu, with the toggle
                        // added first and the menu second in the dropdown's content. This Admin
                        // dropdown is the only one whose items carry icons and flex wrappers.
                        __builder4.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdown>(16);
                        __builder4.AddAttribute(17, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdown.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The toggle is the clickable caption. Clicking it opens and closes
                            // the menu that follows it inside the same dropdown.
                            __builder5.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement>(18);
                            // ElementName a makes the toggle render as an anchor, matching the
                            // plain nav links in the same row. Caret true adds the small arrow
                            // that marks the caption as one that opens a menu.
                            __builder5.AddComponentParameter(19, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.ElementName), "a");
                            __builder5.AddComponentParameter(20, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.Caret), true);
                            // role is passed as a plain string rather than through nameof, so
                            // nothing checks it at build time. If the toggle neither declares a
                            // parameter called role nor captures unmatched values, Blazor throws
                            // when it sets the parameters. An anchor with role button is announced
                            // as a button, which fits a control that opens a menu instead of
                            // navigating.
                            __builder5.AddComponentParameter(21, "role", "button");
                            __builder5.AddAttribute(22, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                // AddContent writes the caption as a text node, so any markup
                                // characters in it are escaped and shown literally. This differs
                                // from the label spans in the items below, which are inserted as
                                // raw HTML.
                                __builder6.AddContent(23, "Admin");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(24, "\r\n                ");
                            // The menu content is one fragment listing the Admin items in display
                            // order: Dogs, Events, Facilities, Secretaries, Judges, Payments,
                            // Seasons, Titles, Breeds and Divisions. To add an item, repeat the
                            // block below and give every new call a sequence number unused
                            // elsewhere in the method.
                            __builder5.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownMenu>(25);
                            __builder5.AddAttribute(26, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownMenu.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                // Every Admin item has the same shape. It is a dropdown item link
                                // with an Href, and its content is a div with class d-flex that
                                // holds an icon component, a one-space text node and a label span.
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(27);
                                __builder6.AddComponentParameter(28, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(29, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenElement(30, "div");
                                    // d-flex turns the div into a flex row, placing the icon and
                                    // the label side by side on one line even when the label's
                                    // span would otherwise flow differently.
                                    __builder7.AddAttribute(31, "class", "d-flex");
                                    // HxIcon is a component rather than an element, so it is
                                    // opened with OpenComponent and must be closed with
                                    // CloseComponent, not CloseElement.
                                    __builder7.OpenComponent<global::Havit.Blazor.Components.Web.HxIcon>(32);
                                    // Icons taken from Jaldezo.Client.Icons.CustomSvgIcon are
                                    // given no CssClass here, while the Bootstrap icons in this
                                    // menu get text-primary. The custom icons therefore keep
                                    // whatever colour they carry themselves instead of the theme's
                                    // primary colour.
                                    __builder7.AddComponentParameter(33, nameof(global::Havit.Blazor.Components.Web.HxIcon.Icon), Jaldezo.Client.Icons.CustomSvgIcon.Paw);
                                    __builder7.CloseComponent();
                                    // This one-space text node sits inside the d-flex div. In a
                                    // flex container a text run made only of whitespace is not
                                    // rendered, so the visible gap between icon and label comes
                                    // only from the span's 6px left margin.
                                    __builder7.AddContent(34, " ");
                                    // AddMarkupContent inserts the span as raw HTML that the
                                    // browser parses, not as escaped text, and the string is
                                    // fixed. Changing a label means editing HTML text, so the tags
                                    // and the inline margin must stay balanced and intact.
                                    __builder7.AddMarkupContent(35, "<span style=\"margin-left: 6px;\">Dogs</span>");
                                    __builder7.CloseElement();
                                }
                                ));
                                // Closing the item ends its frame in the menu. The next item
                                // starts with its own whitespace frame and a fresh block of
                                // sequence numbers.
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(36, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(37);
                                __builder6.AddComponentParameter(38, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(39, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenElement(40, "div");
                                    __builder7.AddAttribute(41, "class", "d-flex");
                                    __builder7.OpenComponent<global::Havit.Blazor.Components.Web.HxIcon>(42);
                                    // Icon is set from the library's BootstrapIcon set here and
                                    // from CustomSvgIcon in some other items of this menu.
                                    // AddComponentParameter passes the value as an object, so a
                                    // value the Icon parameter can't accept would fail only when
                                    // the item renders, not at build time.
                                    __builder7.AddComponentParameter(43, nameof(global::Havit.Blazor.Components.Web.HxIcon.Icon), Havit.Blazor.Components.Web.Bootstrap.BootstrapIcon.CalendarEvent);
                                    // The class goes to the icon component alone. The label span
                                    // beside it keeps the normal text colour of the dropdown item.
                                    __builder7.AddComponentParameter(44, nameof(global::Havit.Blazor.Components.Web.HxIcon.CssClass), "text-primary");
                                    __builder7.CloseComponent();
                                    __builder7.AddContent(45, " ");
                                    __builder7.AddMarkupContent(46, "<span style=\"margin-left: 6px;\">Events</span>");
                                    __builder7.CloseElement();
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(47, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(48);
                                __builder6.AddComponentParameter(49, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(50, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenElement(51, "div");
                                    __builder7.AddAttribute(52, "class", "d-flex");
                                    __builder7.OpenComponent<global::Havit.Blazor.Components.Web.HxIcon>(53);
                                    __builder7.AddComponentParameter(54, nameof(global::Havit.Blazor.Components.Web.HxIcon.Icon), Havit.Blazor.Components.Web.Bootstrap.BootstrapIcon.Buildings);
                                    __builder7.AddComponentParameter(55, nameof(global::Havit.Blazor.Components.Web.HxIcon.CssClass), "text-primary");
                                    __builder7.CloseComponent();
                                    __builder7.AddContent(56, " ");
                                    __builder7.AddMarkupContent(57, "<span style=\"margin-left: 6px;\">Facilities</span>");
                                    __builder7.CloseElement();
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(58, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(59);
                                __builder6.AddComponentParameter(60, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(61, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenElement(62, "div");
                                    __builder7.AddAttribute(63, "class", "d-flex");
                                    __builder7.OpenComponent<global::Havit.Blazor.Components.Web.HxIcon>(64);
                                    __builder7.AddComponentParameter(65, nameof(global::Havit.Blazor.Components.Web.HxIcon.Icon), Havit.Blazor.Components.Web.Bootstrap.BootstrapIcon.People);
                                    __builder7.AddComponentParameter(66, nameof(global::Havit.Blazor.Components.Web.HxIcon.CssClass), "text-primary");
                                    __builder7.CloseComponent();
                                    __builder7.AddContent(67, " ");
                                    __builder7.AddMarkupContent(68, "<span style=\"margin-left: 6px;\">Secretaries</span>");
                                    __builder7.CloseElement();
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(69, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(70);
                                __builder6.AddComponentParameter(71, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(72, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenElement(73, "div");
                                    __builder7.AddAttribute(74, "class", "d-flex");
                                    __builder7.OpenComponent<global::Havit.Blazor.Components.Web.HxIcon>(75);
                                    __builder7.AddComponentParameter(76, nameof(global::Havit.Blazor.Components.Web.HxIcon.Icon), Jaldezo.Client.Icons.CustomSvgIcon.Gavel);
                                    __builder7.CloseComponent();
                                    __builder7.AddContent(77, " ");
                                    __builder7.AddMarkupContent(78, "<span style=\"margin-left: 6px;\">Judges</span>");
                                    __builder7.CloseElement();
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(79, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(80);
                                __builder6.AddComponentParameter(81, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(82, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenElement(83, "div");
                                    __builder7.AddAttribute(84, "class", "d-flex");
                                    __builder7.OpenComponent<global::Havit.Blazor.Components.Web.HxIcon>(85);
                                    __builder7.AddComponentParameter(86, nameof(global::Havit.Blazor.Components.Web.HxIcon.Icon), Havit.Blazor.Components.Web.Bootstrap.BootstrapIcon.CurrencyDollar);
                                    __builder7.AddComponentParameter(87, nameof(global::Havit.Blazor.Components.Web.HxIcon.CssClass), "text-primary");
                                    __builder7.CloseComponent();
                                    __builder7.AddContent(88, " ");
                                    __builder7.AddMarkupContent(89, "<span style=\"margin-left: 6px;\">Payments</span>");
                                    __builder7.CloseElement();
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(90, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(91);
                                __builder6.AddComponentParameter(92, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(93, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenElement(94, "div");
                                    __builder7.AddAttribute(95, "class", "d-flex");
                                    __builder7.OpenComponent<global::Havit.Blazor.Components.Web.HxIcon>(96);
                                    __builder7.AddComponentParameter(97, nameof(global::Havit.Blazor.Components.Web.HxIcon.Icon), Havit.Blazor.Components.Web.Bootstrap.BootstrapIcon.CalendarRange);
                                    __builder7.AddComponentParameter(98, nameof(global::Havit.Blazor.Components.Web.HxIcon.CssClass), "text-primary");
                                    __builder7.CloseComponent();
                                    __builder7.AddContent(99, " ");
                                    __builder7.AddMarkupContent(100, "<span style=\"margin-left: 6px;\">Seasons</span>");
                                    __builder7.CloseElement();
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(101, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(102);
                                __builder6.AddComponentParameter(103, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(104, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenElement(105, "div");
                                    __builder7.AddAttribute(106, "class", "d-flex");
                                    __builder7.OpenComponent<global::Havit.Blazor.Components.Web.HxIcon>(107);
                                    __builder7.AddComponentParameter(108, nameof(global::Havit.Blazor.Components.Web.HxIcon.Icon), Havit.Blazor.Components.Web.Bootstrap.BootstrapIcon.Award);
                                    __builder7.AddComponentParameter(109, nameof(global::Havit.Blazor.Components.Web.HxIcon.CssClass), "text-primary");
                                    __builder7.CloseComponent();
                                    __builder7.AddContent(110, " ");
                                    __builder7.AddMarkupContent(111, "<span style=\"margin-left: 6px;\">Titles</span>");
                                    __builder7.CloseElement();
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(112, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(113);
                                __builder6.AddComponentParameter(114, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(115, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenElement(116, "div");
                                    __builder7.AddAttribute(117, "class", "d-flex");
                                    __builder7.OpenComponent<global::Havit.Blazor.Components.Web.HxIcon>(118);
                                    __builder7.AddComponentParameter(119, nameof(global::Havit.Blazor.Components.Web.HxIcon.Icon), Jaldezo.Client.Icons.CustomSvgIcon.Breed);
                                    __builder7.CloseComponent();
                                    __builder7.AddContent(120, " ");
                                    __builder7.AddMarkupContent(121, "<span style=\"margin-left: 6px;\">Breeds</span>");
                                    __builder7.CloseElement();
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(122, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(123);
                                __builder6.AddComponentParameter(124, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(125, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenElement(126, "div");
                                    __builder7.AddAttribute(127, "class", "d-flex");
                                    __builder7.OpenComponent<global::Havit.Blazor.Components.Web.HxIcon>(128);
                                    __builder7.AddComponentParameter(129, nameof(global::Havit.Blazor.Components.Web.HxIcon.Icon), Jaldezo.Client.Icons.CustomSvgIcon.Ranking);
                                    __builder7.CloseComponent();
                                    __builder7.AddContent(130, " ");
                                    __builder7.AddMarkupContent(131, "<span style=\"margin-left: 6px;\">Divisions</span>");
                                    __builder7.CloseElement();
                                }
                                ));
                                // This closes the last Admin item, Divisions. The menu's fragment
                                // ends right after it, and then the menu and the dropdown close in
                                // turn.
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        // The Admin dropdown ends here. Everything from this point up to the nav's
                        // close is a sibling at the same depth inside the nav's content.
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(132, "\r\n            ");
                        // The dropdowns from here on share one pattern: an anchor toggle with a
                        // caret and a menu of three text-only items, Templates, Manage and
                        // History, with no icons or flex wrappers.
                        __builder4.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdown>(133);
                        __builder4.AddAttribute(134, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdown.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement>(135);
                            __builder5.AddComponentParameter(136, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.ElementName), "a");
                            __builder5.AddComponentParameter(137, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.Caret), true);
                            __builder5.AddComponentParameter(138, "role", "button");
                            __builder5.AddAttribute(139, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                // The caption is plain text, so renaming a menu means changing
                                // only this string.
                                __builder6.AddContent(140, "Reports");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(141, "\r\n                ");
                            __builder5.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownMenu>(142);
                            __builder5.AddAttribute(143, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownMenu.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                // Text-only items pass their caption straight to AddContent, so
                                // the caption is escaped text rather than markup and needs no
                                // wrapping div or span.
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(144);
                                __builder6.AddComponentParameter(145, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(146, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(147, "Templates");
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(148, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(149);
                                __builder6.AddComponentParameter(150, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(151, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(152, "Manage");
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(153, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(154);
                                __builder6.AddComponentParameter(155, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(156, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(157, "History");
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(158, "\r\n            ");
                        // Plain HxNavLink entries sit directly in the nav without a dropdown, so
                        // clicking one navigates straight to its Href and shows no menu.
                        __builder4.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxNavLink>(159);
                        // The leading slash makes this path root-relative, so the browser resolves
                        // it from the site root and not from the document's base address.
                        __builder4.AddComponentParameter(160, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxNavLink.Href), "/components/HxNavbar");
                        __builder4.AddAttribute(161, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(162, "Class Changes");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(163, "\r\n            ");
                        __builder4.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxNavLink>(164);
                        __builder4.AddComponentParameter(165, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxNavLink.Href), "/components/HxNavbar");
                        __builder4.AddAttribute(166, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(167, "My Watchlist");
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(168, "\r\n            ");
                        // This top-level Events dropdown is a separate menu from the Events item
                        // inside Admin. The two share only the caption.
                        __builder4.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdown>(169);
                        __builder4.AddAttribute(170, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdown.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement>(171);
                            __builder5.AddComponentParameter(172, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.ElementName), "a");
                            __builder5.AddComponentParameter(173, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.Caret), true);
                            __builder5.AddComponentParameter(174, "role", "button");
                            __builder5.AddAttribute(175, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(176, "Events");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(177, "\r\n                ");
                            __builder5.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownMenu>(178);
                            __builder5.AddAttribute(179, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownMenu.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(180);
                                __builder6.AddComponentParameter(181, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(182, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(183, "Templates");
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(184, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(185);
                                __builder6.AddComponentParameter(186, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(187, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(188, "Manage");
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(189, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(190);
                                __builder6.AddComponentParameter(191, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(192, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(193, "History");
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(194, "\r\n            ");
                        // My Dogs follows the same toggle-and-menu pattern. Only the caption and
                        // the sequence numbers differ from the neighbouring dropdowns.
                        __builder4.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdown>(195);
                        __builder4.AddAttribute(196, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdown.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement>(197);
                            __builder5.AddComponentParameter(198, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.ElementName), "a");
                            __builder5.AddComponentParameter(199, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.Caret), true);
                            __builder5.AddComponentParameter(200, "role", "button");
                            __builder5.AddAttribute(201, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(202, "My Dogs");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(203, "\r\n                ");
                            __builder5.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownMenu>(204);
                            __builder5.AddAttribute(205, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownMenu.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(206);
                                __builder6.AddComponentParameter(207, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(208, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(209, "Templates");
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(210, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(211);
                                __builder6.AddComponentParameter(212, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(213, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(214, "Manage");
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(215, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(216);
                                __builder6.AddComponentParameter(217, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(218, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(219, "History");
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(220, "\r\n            ");
                        // The Account dropdown has the same three text items as the dropdowns
                        // before it, each with its own link.
                        __builder4.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdown>(221);
                        __builder4.AddAttribute(222, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdown.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement>(223);
                            __builder5.AddComponentParameter(224, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.ElementName), "a");
                            __builder5.AddComponentParameter(225, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.Caret), true);
                            __builder5.AddComponentParameter(226, "role", "button");
                            __builder5.AddAttribute(227, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(228, "Account");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(229, "\r\n                ");
                            __builder5.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownMenu>(230);
                            __builder5.AddAttribute(231, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownMenu.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(232);
                                __builder6.AddComponentParameter(233, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(234, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(235, "Templates");
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(236, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(237);
                                __builder6.AddComponentParameter(238, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(239, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(240, "Manage");
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(241, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(242);
                                __builder6.AddComponentParameter(243, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(244, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(245, "History");
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(246, "\r\n            ");
                        // This last dropdown also has the caption Reports. Each dropdown keeps its
                        // own menu state, so opening one does not open the other.
                        __builder4.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdown>(247);
                        __builder4.AddAttribute(248, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdown.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement>(249);
                            __builder5.AddComponentParameter(250, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.ElementName), "a");
                            __builder5.AddComponentParameter(251, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.Caret), true);
                            __builder5.AddComponentParameter(252, "role", "button");
                            __builder5.AddAttribute(253, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownToggleElement.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(254, "Reports");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(255, "\r\n                ");
                            __builder5.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownMenu>(256);
                            __builder5.AddAttribute(257, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownMenu.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(258);
                                __builder6.AddComponentParameter(259, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(260, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(261, "Templates");
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(262, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(263);
                                __builder6.AddComponentParameter(264, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(265, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(266, "Manage");
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(267, "\r\n                    ");
                                __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink>(268);
                                __builder6.AddComponentParameter(269, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.Href), "#");
                                __builder6.AddAttribute(270, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxDropdownItemNavLink.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(271, "History");
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        // Closing this dropdown ends the nav's fragment. The nav itself closes in
                        // the enclosing fragment next, and the search form then follows as its
                        // sibling inside the collapse.
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    // This whitespace frame separates the nav from the form in the collapse's
                    // content, and as with the others it has no visible effect between flex
                    // children.
                    __builder3.AddMarkupContent(272, "\r\n        ");
                    // EditForm takes the page itself as its Model. The model therefore stays the
                    // same object while query changes, so the form keeps one EditContext. EditForm
                    // requires Model or EditContext.
                    __builder3.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.EditForm>(273);
                    // Model and ChildContent are named by plain strings rather than nameof, so
                    // their spelling is checked only when EditForm receives its parameters.
                    // EditForm throws if it is given both Model and EditContext.
                    __builder3.AddComponentParameter(274, "Model", this);
                    // EditForm's ChildContent is a RenderFragment<EditContext>: the outer lambda
                    // takes the form's EditContext as context and returns the fragment. The
                    // fragment does not use context itself, because inputs inside the form find
                    // the same EditContext through the cascading value EditForm supplies.
                    __builder3.AddAttribute(275, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder4) => {
                        __builder4.OpenElement(276, "div");
                        // d-flex keeps the input and the button in one row, side by side, instead
                        // of letting them stack.
                        __builder4.AddAttribute(277, "class", "d-flex");
                        __builder4.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxInputText>(278);
                        // me-2 adds an end margin to the input, and that margin is the gap between
                        // the text box and the Search button in the row.
                        __builder4.AddComponentParameter(279, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxInputText.CssClass), "me-2");
                        __builder4.AddComponentParameter(280, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxInputText.Placeholder), "Search");
                        // Value reads query each time this fragment runs. When the page
                        // re-renders, it passes EditForm a new ChildContent delegate, so EditForm
                        // renders its content again and the input receives the current query.
                        __builder4.AddComponentParameter(281, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxInputText.Value), query);
                        // The callback's receiver is this page, so after storing the new text the
                        // page's event handling calls StateHasChanged and the page renders again.
                        // Worked example: typing dog into the box and committing the change sets
                        // query to dog, then the next render passes dog back as Value, so the box
                        // and the field agree.
                        __builder4.AddComponentParameter(282, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxInputText.ValueChanged), global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, (string __value) => query = __value));
                        // Value, ValueChanged and ValueExpression together make up an expanded
                        // two-way binding. The expression points at query on this page, so the
                        // field the EditContext tracks for modification and validation messages is
                        // this page's query member.
                        __builder4.AddComponentParameter(283, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxInputText.ValueExpression), (Expression<Func<string>>)(() => query));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(284, "\r\n                ");
                        // HxSubmit renders a submit button inside the form. Pressing it, or
                        // pressing Enter in the text box, submits the form, and EditForm handles
                        // the submission.
                        __builder4.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxSubmit>(285);
                        // ThemeColor.Success selects Bootstrap's success colour for the button.
                        // This value and the bool below are cast to nullable types to match the
                        // nullable parameters they set.
                        __builder4.AddComponentParameter(286, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxSubmit.Color), (ThemeColor?)ThemeColor.Success);
                        // Outline true draws the button in Bootstrap's outline style, with a
                        // coloured border and text on a transparent background instead of a filled
                        // button.
                        __builder4.AddComponentParameter(287, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxSubmit.Outline), (bool?)true);
                        __builder4.AddAttribute(288, nameof(global::Havit.Blazor.Components.Web.Bootstrap.HxSubmit.ChildContent), (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(289, "Search");
                        }
                        ));
                        __builder4.CloseComponent();
                        // This closes the d-flex div. No validation summary or message components
                        // follow it in the form, so the form shows no validation output.
                        __builder4.CloseElement();
                    }
                    ));
                    // EditForm closes here. It is the last child of the collapse, so it sits at
                    // the end of the bar after the nav's me-auto margin.
                    __builder3.CloseComponent();
                }
                ));
                // Closing the collapse ends the navbar's fragment. The brand, the toggler and the
                // collapse are the navbar's only children.
                __builder2.CloseComponent();
            }
            ));
            // This close matches the navbar opened first, so the page's tree has a single
            // top-level frame.
            __builder.CloseComponent();
        }
        #pragma warning restore 1998

        /// <summary>
        /// query starts empty rather than null. The bound input reads this field. The input writes back
        /// through the ValueChanged callback above.
        /// </summary>
        private string query = string.Empty;

        /// <summary>
        /// This private nested class exists only to carry the page's render mode, and the attribute
        /// placed on TopMenu applies it. RenderModeAttribute is abstract with a Mode property, and
        /// Blazor reads Mode when deciding how to host the component.
        /// </summary>
        private sealed class __PrivateComponentRenderModeAttribute : global::Microsoft.AspNetCore.Components.RenderModeAttribute
        {
            /// <summary>
            /// InteractiveWebAssemblyRenderMode runs the page in the browser on the WebAssembly
            /// runtime. With prerender false the server sends no static HTML first, so the navbar
            /// appears only after the runtime has downloaded and started, and event handlers such
            /// as the search binding work from the first render. A new mode object is built on each
            /// read.
            /// </summary>
            private static global::Microsoft.AspNetCore.Components.IComponentRenderMode ModeImpl { get => new global::Microsoft.AspNetCore.Components.Web.InteractiveWebAssemblyRenderMode(prerender: false); }
            /// <summary>
            /// Mode only forwards to ModeImpl, so the render-mode choice lives in one place, and
            /// changing how the page is hosted means editing ModeImpl alone.
            /// </summary>
            public override global::Microsoft.AspNetCore.Components.IComponentRenderMode Mode { get => ModeImpl; }
        }
    }
}
#pragma warning restore 1591
