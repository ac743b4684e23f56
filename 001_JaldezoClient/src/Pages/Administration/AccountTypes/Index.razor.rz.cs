/*
 * Renders the account types page at /administration/accounttypes inside MainLayout, running
 * interactively on WebAssembly without prerendering. Inside a TelerikLayout, an AuthorizeView
 * checks the "System Admin" policy. Authorized users get a page title, a card with a search box
 * bound to SearchText, a Clear button, a loader and a paged Telerik grid, followed by the edit
 * offcanvas. Everyone else is sent to RedirectToLogin. The component references captured during
 * rendering fill _grid and _editOffcanvas, which the page's event handlers rely on.
 */
namespace Jaldezo.Client.Pages.Administration.AccountTypes
{
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::Jaldezo.Client.Layouts.MainLayout))]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/administration/accounttypes")]
    [Index.__PrivateComponentRenderModeAttribute]
    public partial class Index : global::Microsoft.AspNetCore.Components.ComponentBase, global::System.IDisposable
    {
        #pragma warning disable 1998
        /// <summary>
        /// The integer passed with each frame is a sequence number the renderer uses to diff one
        /// render against the next. The numbers must stay unique and in order within the method for
        /// updates to match the right frames.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Everything on the page is passed to TelerikLayout as its ChildContent fragment.
            __builder.OpenComponent<global::Jaldezo.Client.Layouts.TelerikLayout>(0);
            __builder.AddAttribute(1, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(2);
                // Only users who satisfy the "System Admin" policy get the Authorized fragment
                // below.
                __builder2.AddComponentParameter(3, "Policy", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("System Admin"));
                __builder2.AddAttribute(4, "Authorized", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((authContext) => (__builder3) => {
                    __builder3.OpenComponent<global::Jaldezo.Client.Components.Generic.Environment.EnvironmentPageTitle>(5);
                        __builder3.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            // The title text is the two literal parts joined, "Account Types -
                            // JALDEZO".
                            __builder4.AddContent(7, "Account Types - ");
                            __builder4.AddContent(8, "JALDEZO");
                        }
                        ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(9, "\r\n            ");
                    __builder3.OpenElement(10, "div");
                    __builder3.AddAttribute(11, "class", "row");
                    __builder3.OpenElement(12, "div");
                    __builder3.AddAttribute(13, "class", "col-md");
                    // HxCard takes separate header and body fragments; the header is fixed markup
                    // with the card heading.
                    __builder3.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxCard>(14);
                        __builder3.AddAttribute(15, "HeaderTemplate", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.AddMarkupContent(16, "<div class=\"d-flex w-100 justify-content-between\"><h5 class=\"mb-0\">Account Types</h5></div>");
                        }
                        ));
                        __builder3.AddAttribute(17, "BodyTemplate", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenElement(18, "div");
                            __builder4.AddAttribute(19, "class", "row");
                            __builder4.OpenElement(20, "div");
                            __builder4.AddAttribute(21, "class", "col-md-8");
                            // The search box is the only input that changes Filter.SearchText from
                            // the page.
                            __builder4.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxInputText>(22);
                            __builder4.AddComponentParameter(23, "Placeholder", "Search");
                            // OnInput pushes every keystroke into SearchText rather than waiting
                            // for blur. Each keystroke runs the setter's rebind, so the grid read
                            // is what absorbs the typing burst.
                            __builder4.AddComponentParameter(24, "BindEvent", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Havit.Blazor.Components.Web.Bootstrap.BindEvent>(global::Havit.Blazor.Components.Web.Bootstrap.BindEvent.OnInput));
                            __builder4.AddComponentParameter(25, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(SearchText));
                            // ValueChanged assigns the new text to SearchText, which runs its
                            // setter and so resets paging and rebinds.
                            __builder4.AddComponentParameter(26, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SearchText = __value, SearchText))));
                            // ValueExpression tells the input which property it is bound to, for
                            // field identification.
                            __builder4.AddComponentParameter(27, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<System.String>>>(() => SearchText));
                            __builder4.CloseComponent();
                            __builder4.CloseElement();
                            __builder4.AddMarkupContent(28, "\r\n                                ");
                            __builder4.OpenElement(29, "div");
                            __builder4.AddAttribute(30, "class", "col-md-4");
                            __builder4.OpenElement(31, "div");
                            __builder4.AddAttribute(32, "class", "d-inline-flex align-items-center");
                            // Clear runs ClearFilter, which replaces Filter with an empty one so
                            // SearchText reads "", then rebinds from page one.
                            __builder4.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxButton>(33);
                            __builder4.AddComponentParameter(34, "Text", "Clear");
                            __builder4.AddComponentParameter(35, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<Havit.Blazor.Components.Web.Bootstrap.ThemeColor>>(global::Havit.Blazor.Components.Web.Bootstrap.ThemeColor.Secondary));
                            __builder4.AddComponentParameter(36, "Outline", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<System.Boolean>>(true));
                            __builder4.AddComponentParameter(37, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ClearFilter)));
                            __builder4.CloseComponent();
                            __builder4.CloseElement();
                            __builder4.CloseElement();
                            __builder4.CloseElement();
                            __builder4.AddMarkupContent(38, "\r\n                            ");
                            __builder4.OpenElement(39, "div");
                            __builder4.AddAttribute(40, "class", "row");
                            __builder4.AddAttribute(41, "style", "margin-top: 20px");
                            __builder4.OpenElement(42, "div");
                            __builder4.AddAttribute(43, "class", "col-md");
                            // The loader is visible while _initialLoad is true, which lasts until
                            // the first ReadItems call finishes and the page re-renders.
                            __builder4.OpenComponent<global::Telerik.Blazor.Components.TelerikLoaderContainer>(44);
                            __builder4.AddComponentParameter(45, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_initialLoad));
                            __builder4.AddComponentParameter(46, "Text", "Please wait...");
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(47, "\r\n                                    ");
                            // The grid holds no data of its own. Each page, sort, group or filter
                            // change raises OnRead, and ReadItems supplies the rows through the
                            // event args.
                            __builder4.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<global::Jaldezo.Shared.Models.AccountTypes.AccountTypeGridViewModel>>(48);
                            __builder4.AddComponentParameter(49, "Height", "calc(100vh - 180px)");
                            __builder4.AddComponentParameter(50, "Sortable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                            __builder4.AddComponentParameter(51, "Pageable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                            __builder4.AddComponentParameter(52, "Groupable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                            // 25 rows per page. The size, current page, sorts and filters reach
                            // the server inside args.Request.
                            __builder4.AddComponentParameter(53, "PageSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(25));
                            __builder4.AddComponentParameter(54, "OnRead", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<Telerik.Blazor.Components.GridReadEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridReadEventArgs>(this, ReadItems)));
                            __builder4.AddComponentParameter(55, "SelectionMode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.GridSelectionMode>(global::Telerik.Blazor.GridSelectionMode.Single));
                            // Column filter menus add their filters to the same DataSourceRequest
                            // that ReadItems forwards.
                            __builder4.AddComponentParameter(56, "FilterMode", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Telerik.Blazor.GridFilterMode>(global::Telerik.Blazor.GridFilterMode.FilterMenu));
                            __builder4.AddAttribute(57, "GridColumns", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(58);
                                // The grid sorts, groups and filters on this column by the Name
                                // field of AccountTypeGridViewModel.
                                __builder5.AddComponentParameter(59, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Name"));
                                __builder5.AddComponentParameter(60, "Title", "Name");
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(61, "\r\n                                            ");
                                __builder5.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(62);
                                __builder5.AddComponentParameter(63, "Title", "Actions");
                                // The template receives each row as object, so it is cast back. A
                                // row that is not an AccountTypeGridViewModel renders an empty
                                // cell.
                                __builder5.AddAttribute(64, "Template", (global::Microsoft.AspNetCore.Components.RenderFragment<System.Object>)((context) => (__builder6) => {
                                    var accountType = context as global::Jaldezo.Shared.Models.AccountTypes.AccountTypeGridViewModel;
                                    if (accountType != null)
                                    {
                                        __builder6.OpenComponent<global::Havit.Blazor.Components.Web.Bootstrap.HxTooltip>(65);
                                        __builder6.AddComponentParameter(66, "Text", "Edit this environment");
                                        __builder6.AddAttribute(67, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.OpenComponent<global::Havit.Blazor.Components.Web.HxIcon>(68);
                                            __builder7.AddComponentParameter(69, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Havit.Blazor.Components.Web.IconBase>(Havit.Blazor.Components.Web.Bootstrap.BootstrapIcon.PencilFill));
                                            __builder7.AddComponentParameter(70, "style", "cursor: pointer;margin-left: 10px;");
                                            // Clicking the pencil calls Edit with the row captured
                                            // by this lambda, opening the offcanvas for that row's
                                            // Id.
                                            __builder7.AddComponentParameter(71, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => Edit(accountType)));
                                            __builder7.CloseComponent();
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                    }
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            ));
                            // Stores the grid instance in _grid so OnFilter can reset CurrentPage
                            // and call Rebind. The field holds nothing usable until this capture
                            // has run during rendering.
                            __builder4.AddComponentReferenceCapture(72, (__value) => {
                                _grid = (Telerik.Blazor.Components.TelerikGrid<Jaldezo.Shared.Models.AccountTypes.AccountTypeGridViewModel>)__value;
                            }
                            );
                            __builder4.CloseComponent();
                            __builder4.CloseElement();
                            __builder4.CloseElement();
                        }
                        ));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(73, "\r\n            ");
                    // The offcanvas sits outside the card and is reused for both Add (null Id) and
                    // Edit.
                    __builder3.OpenComponent<Jaldezo.Client.Pages.Administration.AccountTypes.AccountTypeEditOffcanvas>(74);
                    // When the offcanvas closes, OnFilter resets to page one and reloads, so saved
                    // changes show up in the grid.
                    __builder3.AddComponentParameter(75, "OffcanvasClosed", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, OnFilter)));
                    // Stores the offcanvas instance in _editOffcanvas, which Add and Edit call
                    // AddEditAsync on.
                    __builder3.AddComponentReferenceCapture(76, (__value) => {
                               _editOffcanvas = (Jaldezo.Client.Pages.Administration.AccountTypes.AccountTypeEditOffcanvas)__value;
                    }
                    );
                    __builder3.CloseComponent();
                }
                ));
                // Users who fail the policy see only RedirectToLogin instead of the page content.
                __builder2.AddAttribute(77, "NotAuthorized", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((authContext) => (__builder3) => {
                    __builder3.OpenComponent<global::Jaldezo.Client.Pages.RedirectToLogin>(78);
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998

        /// <summary>
        /// Render-mode attribute applied to this page class, giving interactive WebAssembly
        /// rendering.
        /// </summary>
        private sealed class __PrivateComponentRenderModeAttribute : global::Microsoft.AspNetCore.Components.RenderModeAttribute
        {
            /// <summary>
            /// A new mode object is built on each read; the false argument turns prerendering off,
            /// so the page first renders in the browser.
            /// </summary>
            private static global::Microsoft.AspNetCore.Components.IComponentRenderMode ModeImpl => new global::Microsoft.AspNetCore.Components.Web.InteractiveWebAssemblyRenderMode(false);

            public override global::Microsoft.AspNetCore.Components.IComponentRenderMode Mode => ModeImpl;
        }
    }
}
