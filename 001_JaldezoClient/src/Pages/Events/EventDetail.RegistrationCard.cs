/*
 * Renders the event page's registration card: a card whose header has a button that opens the
 * register-existing-dog modal, and whose body has a Telerik grid of the event's registrations,
 * followed by the modal itself. The grid asks ReadEventRegItems for its rows through OnRead. Each
 * row gets templates for status, a dog link, the owner, a registration-type badge and action icons
 * that pass the row model to CheckIn, UnCheckIn, EditRegistration, AddNoShow, RemoveNoShow or
 * CancelEventReg. Reference captures put the grid in _eventRegGrid and the modal in
 * RegisterExistingDogModal, so other members of the partial class can reach both after render.
 */
using System;
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Jaldezo.Client.Components.Events;
using Jaldezo.Client.Services;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Helpers;
using Jaldezo.Shared.Models.EventRegistration;
using Plk.Blazor.DragDrop;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Editor;
using Telerik.SvgIcons;
using Microsoft.AspNetCore.Components.Rendering;

namespace Jaldezo.Client.Pages.Events;

public partial class EventDetail
{
    /// <summary>
    /// Appends the card and the modal to a builder that the page's render logic already has open,
    /// and leaves it balanced, with every Open closed before return. The numeric literals are the
    /// sequence numbers the Blazor renderer diffs by. They must stay fixed and unique within this
    /// method, so a new frame needs a new unused number rather than a shifted or reused one.
    /// </summary>
    private void RenderRegistrationCard(RenderTreeBuilder __builder4)
    {
        // Both column titles are rebuilt from EventEditModel on every render, so a changed price
        // shows in the headers the next time the card renders. For example, a PreRegPrice of 25
        // gives the title "Pre (25)". The text is whatever the price value's string conversion
        // produces.
        string preRegTitle = $"Pre ({EventEditModel.PreRegPrice})";
        string quickRegTitle = $"On-Site ({EventEditModel.PricePerSplash})";

        // HxCard receives its header and body as RenderFragment parameters, each a lambda that
        // writes into a nested builder, rather than as child content.
        __builder4.OpenComponent<HxCard>(704);
        __builder4.AddAttribute(705, "HeaderTemplate", (RenderFragment)((__builder5) => {
            // The h5 is empty, so the left side of the header shows no title, and only the floated
            // button on the right has content.
            __builder5.AddMarkupContent(706, "<div style=\"float: left;\"><h5 class=\"mb-0\"></h5></div>\r\n                                ");
            __builder5.OpenElement(707, "div");
            __builder5.AddAttribute(708, "style", "float: right;");
            __builder5.OpenComponent<HxButton>(709);
            // TypeCheck returns its argument unchanged. It only pins the parameter's static type,
            // so it does not convert the value at runtime.
            __builder5.AddComponentParameter(710, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Havit.Blazor.Components.Web.Bootstrap.ButtonSize?>(ButtonSize.Small));
            __builder5.AddComponentParameter(711, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Havit.Blazor.Components.Web.Bootstrap.ThemeColor?>(ThemeColor.Primary));
            __builder5.AddComponentParameter(712, "CssClass", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(string.Empty));
            // The callback is created with this component as receiver, so the page re-renders
            // after ShowRegisterExistingDogModal runs, whether it completes synchronously or
            // asynchronously.
            __builder5.AddComponentParameter(713, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>(this, ShowRegisterExistingDogModal)));
            __builder5.AddComponentParameter(714, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<IconBase>(BootstrapIcon.PlusCircle));
            __builder5.AddComponentParameter(715, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Add Dog (Existing JALDEZO #)"));
            __builder5.CloseComponent();
            __builder5.CloseElement();
        }
        ));
        __builder4.AddAttribute(716, "BodyTemplate", (RenderFragment)((__builder5) => {
            __builder5.OpenElement(717, "div");
            __builder5.AddAttribute(718, "class", "row");
            __builder5.OpenElement(719, "div");
            __builder5.AddAttribute(720, "class", "col-12");
            // The grid has no Data parameter, so its rows come only from the OnRead handler.
            // Sorting, paging, grouping, resizing, selection and filtering are all switched off,
            // which keeps every read request the same plain full-list request.
            __builder5.OpenComponent<TelerikGrid<EventRegistrationGridModel>>(721);
            __builder5.AddComponentParameter(722, "Class", "grid-no-scroll");
            __builder5.AddComponentParameter(723, "Sortable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder5.AddComponentParameter(724, "Pageable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder5.AddComponentParameter(725, "Groupable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder5.AddComponentParameter(726, "Resizable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            // Paging is off and the page size is set to 1000, so the grid expects the
            // registrations in one read rather than in pages.
            __builder5.AddComponentParameter(727, "PageSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1000));
            __builder5.AddComponentParameter(728, "OnRead", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<GridReadEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<GridReadEventArgs>(this, ReadEventRegItems)));
            __builder5.AddComponentParameter(729, "SelectionMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Telerik.Blazor.GridSelectionMode>(Telerik.Blazor.GridSelectionMode.None));
            __builder5.AddComponentParameter(730, "FilterMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Telerik.Blazor.GridFilterMode>(Telerik.Blazor.GridFilterMode.None));
            // The columns appear in the order they are added here. The first, narrow status column
            // is locked so it stays in view when the grid scrolls sideways.
            __builder5.AddAttribute(731, "GridColumns", (RenderFragment)((__builder6) => {
                __builder6.OpenComponent<GridColumn>(732);
                __builder6.AddComponentParameter(733, "Width", "40px");
                __builder6.AddComponentParameter(734, "Locked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                // Column templates receive the row as object, so each template casts it back to
                // EventRegistrationGridModel with as before reading fields.
                __builder6.AddAttribute(735, "Template", (RenderFragment<object>)((context) => (__builder7) => {
                    var model = context as EventRegistrationGridModel;

                    // The nullable flags are cast to bool. CheckedIn is tested first, so a row
                    // flagged both checked in and no-show shows only the green check. A row with
                    // neither flag leaves this cell empty.
                    if ((bool)model.CheckedIn)
                    {
                        __builder7.OpenElement(736, "div");
                        __builder7.AddAttribute(737, "class", "d-flex justify-content-center text-success");
                        __builder7.OpenComponent<HxTooltip>(738);
                        __builder7.AddComponentParameter(739, "Text", "Checked In");
                        __builder7.AddAttribute(740, "ChildContent", (RenderFragment)((__builder8) => {
                            __builder8.OpenComponent<HxIcon>(741);
                            __builder8.AddComponentParameter(742, "Icon", (global::Havit.Blazor.Components.Web.IconBase)(BootstrapIcon.CheckCircleFill));
                            __builder8.CloseComponent();
                        }
                        ));
                        __builder7.CloseComponent();
                        __builder7.CloseElement();
                    }
                    else if ((bool)model.NoShow)
                    {
                        __builder7.OpenElement(743, "div");
                        __builder7.AddAttribute(744, "class", "d-flex justify-content-center text-danger");
                        __builder7.OpenComponent<HxTooltip>(745);
                        __builder7.AddComponentParameter(746, "Text", "No Show");
                        __builder7.AddAttribute(747, "ChildContent", (RenderFragment)((__builder8) => {
                            __builder8.OpenComponent<HxIcon>(748);
                            __builder8.AddComponentParameter(749, "Icon", (global::Havit.Blazor.Components.Web.IconBase)(BootstrapIcon.CalendarX));
                            __builder8.CloseComponent();
                        }
                        ));
                        __builder7.CloseComponent();
                        __builder7.CloseElement();
                    }
                }
                ));
                __builder6.CloseComponent();
                // Whitespace markup between columns adds text frames only and has no visible
                // effect inside the grid.
                __builder6.AddMarkupContent(750, "\r\n                                                ");
                __builder6.OpenComponent<GridColumn>(751);
                __builder6.AddComponentParameter(752, "Title", "Jaldezo Id");
                __builder6.AddComponentParameter(753, "Width", "80px");
                // The Field is given with nameof, so renaming the model property updates the
                // binding instead of leaving a stale string.
                __builder6.AddComponentParameter(754, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(EventRegistrationGridModel.JaldezoId)));
                __builder6.CloseComponent();
                __builder6.AddMarkupContent(755, "\r\n                                                ");
                __builder6.OpenComponent<GridColumn>(756);
                __builder6.AddComponentParameter(757, "Title", "Call Name");
                __builder6.AddComponentParameter(758, "Width", "200px");
                __builder6.AddComponentParameter(759, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(EventRegistrationGridModel.CallName)));
                // The call name becomes a link to the dog's edit page, opened in a new tab; for
                // DogId 42 the href is /dog/edit/42. A tabindex of -1 keeps these links out of
                // keyboard tab order, so tabbing does not step through every row.
                __builder6.AddAttribute(760, "Template", (RenderFragment<object>)((context) => (__builder7) => {
                    var model = context as EventRegistrationGridModel;

                    __builder7.OpenElement(761, "a");
                    __builder7.AddAttribute(762, "class", "hover-link text-dark splash-name-col havit-ellipsis");
                    __builder7.AddAttribute(763, "tabindex", "-1");
                    __builder7.AddAttribute(764, "style", "cursor: pointer; text-decoration:underline;");
                    __builder7.AddAttribute(765, "target", "_blank");
                    __builder7.AddAttribute(766, "href", "/dog/edit/" + model.DogId);
                    __builder7.AddContent(767, model.CallName);
                    __builder7.CloseElement();
                }
                ));
                __builder6.CloseComponent();
                __builder6.AddMarkupContent(768, "\r\n                                                ");
                __builder6.OpenComponent<GridColumn>(769);
                __builder6.AddComponentParameter(770, "Title", "Breed");
                __builder6.AddComponentParameter(771, "Width", "250px");
                __builder6.AddComponentParameter(772, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(EventRegistrationGridModel.Breed)));
                __builder6.CloseComponent();
                __builder6.AddMarkupContent(773, "\r\n                                                ");
                __builder6.OpenComponent<GridColumn>(774);
                __builder6.AddComponentParameter(775, "Title", "Owner");
                __builder6.AddComponentParameter(776, "Width", "200px");
                __builder6.AddComponentParameter(777, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(EventRegistrationGridModel.Owner)));
                __builder6.AddAttribute(778, "Template", (RenderFragment<object>)((context) => (__builder7) => {
                    var model = context as EventRegistrationGridModel;
                    // Unlike the other templates, this one renders nothing when the context is not
                    // an EventRegistrationGridModel.
                    if(model != null)
                    {
                        // Only admins get a clickable owner cell. The lambda captures this row's
                        // model, so the click calls EditUser with that row's OwnerId rather than
                        // one from a later row. Other users see the same text without a handler.
                        if (_isAdmin)
                        {
                            __builder7.OpenElement(779, "div");
                            __builder7.AddAttribute(780, "class", "custom-ellipsis hover-link");
                            __builder7.AddAttribute(781, "style", "cursor: pointer;");
                            // The onclick value is an EventCallback with this component as
                            // receiver, so the page re-renders once EditUser finishes.
                            __builder7.AddAttribute(782, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => EditUser(model.OwnerId)));
                            __builder7.AddContent(783, model.Owner);
                            __builder7.CloseElement();
                        }
                        else
                        {
                            __builder7.OpenElement(784, "div");
                            __builder7.AddAttribute(785, "class", "custom-ellipsis");
                            __builder7.AddContent(786, model.Owner);
                            __builder7.CloseElement();
                        }
                    }
                }
                ));
                __builder6.CloseComponent();
                __builder6.AddMarkupContent(787, "\r\n                                                ");
                __builder6.OpenComponent<GridColumn>(788);
                __builder6.AddComponentParameter(789, "Title", "Reg Type");
                __builder6.AddComponentParameter(790, "Width", "85px");
                __builder6.AddComponentParameter(791, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(EventRegistrationGridModel.EventRegType)));
                __builder6.AddAttribute(792, "Template", (RenderFragment<object>)((context) => (__builder7) => {
                    // Only PreReg gets the blue "Pre" badge. Every other EventRegistrationType
                    // value falls to the green "On-Site" badge, so adding a new enum member would
                    // silently show as On-Site.
                    var regType =  (context as EventRegistrationGridModel).EventRegType;

                    if(regType == EventRegistrationType.PreReg)
                    {
                        // Both badges use w-100, so they fill the 85px column and line up whatever
                        // the label length.
                        __builder7.OpenComponent<HxBadge>(793);
                        __builder7.AddComponentParameter(794, "Type", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Havit.Blazor.Components.Web.Bootstrap.BadgeType?>(BadgeType.RoundedPill));
                        __builder7.AddComponentParameter(795, "CssClass", "w-100");
                        __builder7.AddComponentParameter(796, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Havit.Blazor.Components.Web.Bootstrap.ThemeColor?>(ThemeColor.Primary));
                        __builder7.AddAttribute(797, "ChildContent", (RenderFragment)((__builder8) => {
                            __builder8.AddContent(798, "Pre");
                        }
                        ));
                        __builder7.CloseComponent();
                    }
                    else
                    {
                        __builder7.OpenComponent<HxBadge>(799);
                        __builder7.AddComponentParameter(800, "Type", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Havit.Blazor.Components.Web.Bootstrap.BadgeType?>(BadgeType.RoundedPill));
                        __builder7.AddComponentParameter(801, "CssClass", "w-100");
                        __builder7.AddComponentParameter(802, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Havit.Blazor.Components.Web.Bootstrap.ThemeColor?>(ThemeColor.Success));
                        __builder7.AddAttribute(803, "ChildContent", (RenderFragment)((__builder8) => {
                            __builder8.AddContent(804, "On-Site");
                        }
                        ));
                        __builder7.CloseComponent();
                    }
                }
                ));
                __builder6.CloseComponent();
                __builder6.AddMarkupContent(805, "\r\n                                                ");
                __builder6.OpenComponent<GridColumn>(806);
                // The titles are the strings built at the top of the method, so they carry the
                // current pre-registration and on-site prices beside the splash counts.
                __builder6.AddComponentParameter(807, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(preRegTitle));
                __builder6.AddComponentParameter(808, "Width", "120px");
                __builder6.AddComponentParameter(809, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(EventRegistrationGridModel.PreRegSplashes)));
                __builder6.CloseComponent();
                __builder6.AddMarkupContent(810, "\r\n                                                ");
                __builder6.OpenComponent<GridColumn>(811);
                __builder6.AddComponentParameter(812, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(quickRegTitle));
                __builder6.AddComponentParameter(813, "Width", "120px");
                __builder6.AddComponentParameter(814, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(EventRegistrationGridModel.QuickRegSplashes)));
                __builder6.CloseComponent();
                __builder6.AddMarkupContent(815, "\r\n                                                ");
                __builder6.OpenComponent<GridColumn>(816);
                __builder6.AddComponentParameter(817, "Title", "Entry Fee");
                __builder6.AddComponentParameter(818, "Width", "90px");
                // Entry Fee is shown as the model supplies it. This method does not compute it
                // from the splash counts or prices.
                __builder6.AddComponentParameter(819, "Field", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(nameof(EventRegistrationGridModel.EntryFee)));
                __builder6.CloseComponent();
                __builder6.AddMarkupContent(820, "\r\n                                                ");
                __builder6.OpenComponent<GridColumn>(821);
                __builder6.AddComponentParameter(822, "Width", "90px");
                // The action column has no Field or Title, so it binds no data and shows an empty
                // header. It lays its icons out in one flex row with a 10px gap.
                __builder6.AddAttribute(823, "Template", (RenderFragment<object>)((context) => (__builder7) => {
                    var reg = context as EventRegistrationGridModel;

                    __builder7.OpenElement(824, "div");
                    __builder7.AddAttribute(825, "class", "d-flex flex-row");
                    __builder7.AddAttribute(826, "style", "gap:10px;");

                    // Check-in decides which icons appear. An unchecked row offers only Check In,
                    // while a checked-in row offers Edit and Uncheck In, so editing a registration
                    // is reachable only after check-in.
                    if (!(bool)reg.CheckedIn)
                    {
                        __builder7.OpenElement(827, "div");
                        __builder7.AddAttribute(828, "class", "d-flex justify-content-center");
                        __builder7.OpenComponent<HxTooltip>(829);
                        __builder7.AddComponentParameter(830, "Text", "Check In");
                        __builder7.AddAttribute(831, "ChildContent", (RenderFragment)((__builder8) => {
                            __builder8.OpenComponent<HxIcon>(832);
                            __builder8.AddComponentParameter(833, "Icon", (global::Havit.Blazor.Components.Web.IconBase)(BootstrapIcon.Clipboard2Check));
                            __builder8.AddComponentParameter(834, "style", "cursor: pointer;");
                            // The handler is passed to HxIcon as an onclick parameter. The lambda
                            // discards the mouse arguments and captures this row's reg, so each
                            // icon acts on its own registration.
                            __builder8.AddComponentParameter(835, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (_) => CheckIn(reg)));
                            __builder8.CloseComponent();
                        }
                        ));
                        __builder7.CloseComponent();
                        __builder7.CloseElement();
                    }
                    else
                    {
                        __builder7.OpenElement(836, "div");
                        __builder7.AddAttribute(837, "class", "d-flex justify-content-center");
                        __builder7.OpenComponent<HxTooltip>(838);
                        __builder7.AddComponentParameter(839, "Text", "Edit");
                        __builder7.AddAttribute(840, "ChildContent", (RenderFragment)((__builder8) => {
                            __builder8.OpenComponent<HxIcon>(841);
                            __builder8.AddComponentParameter(842, "Icon", (global::Havit.Blazor.Components.Web.IconBase)(BootstrapIcon.PencilFill));
                            __builder8.AddComponentParameter(843, "style", "cursor: pointer;");
                            // EditRegistration receives the whole grid model rather than an id, so
                            // it works from the row's data as last read.
                            __builder8.AddComponentParameter(844, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (_) => EditRegistration(reg)));
                            __builder8.CloseComponent();
                        }
                        ));
                        __builder7.CloseComponent();
                        __builder7.CloseElement();
                        __builder7.AddMarkupContent(845, "\r\n                                                                ");
                        __builder7.OpenElement(846, "div");
                        __builder7.AddAttribute(847, "class", "d-flex justify-content-center");
                        __builder7.OpenComponent<HxTooltip>(848);
                        __builder7.AddComponentParameter(849, "Text", "Uncheck In");
                        __builder7.AddAttribute(850, "ChildContent", (RenderFragment)((__builder8) => {
                            __builder8.OpenComponent<HxIcon>(851);
                            __builder8.AddComponentParameter(852, "Icon", (global::Havit.Blazor.Components.Web.IconBase)(BootstrapIcon.Clipboard2X));
                            __builder8.AddComponentParameter(853, "style", "cursor: pointer;");
                            // Unchecking sends the same row model to UnCheckIn. After a refresh
                            // the cell switches back to the single Check In icon.
                            __builder8.AddComponentParameter(854, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (_) => UnCheckIn(reg)));
                            __builder8.CloseComponent();
                        }
                        ));
                        __builder7.CloseComponent();
                        __builder7.CloseElement();
                    }

                    // The no-show toggle is independent of check-in, so a checked-in row can still
                    // be marked no-show. In that case the status column keeps the green check,
                    // because it tests CheckedIn first.
                    if (!(bool)reg.NoShow)
                    {
                        __builder7.OpenElement(855, "div");
                        __builder7.AddAttribute(856, "class", "d-flex justify-content-center");
                        __builder7.OpenComponent<HxTooltip>(857);
                        __builder7.AddComponentParameter(858, "Text", "Add No Show");
                        __builder7.AddAttribute(859, "ChildContent", (RenderFragment)((__builder8) => {
                            __builder8.OpenComponent<HxIcon>(860);
                            __builder8.AddComponentParameter(861, "Icon", (global::Havit.Blazor.Components.Web.IconBase)(BootstrapIcon.Calendar));
                            __builder8.AddComponentParameter(862, "style", "cursor: pointer;");
                            __builder8.AddComponentParameter(863, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (_) => AddNoShow(reg)));
                            __builder8.CloseComponent();
                        }
                        ));
                        __builder7.CloseComponent();
                        __builder7.CloseElement();
                    }
                    else
                    {
                        __builder7.OpenElement(864, "div");
                        __builder7.AddAttribute(865, "class", "d-flex justify-content-center");
                        __builder7.OpenComponent<HxTooltip>(866);
                        __builder7.AddComponentParameter(867, "Text", "Remove No Show");
                        __builder7.AddAttribute(868, "ChildContent", (RenderFragment)((__builder8) => {
                            __builder8.OpenComponent<HxIcon>(869);
                            // The Remove No Show icon reuses the CalendarX icon from the status
                            // column, so the same symbol marks the state and the action that
                            // clears it.
                            __builder8.AddComponentParameter(870, "Icon", (global::Havit.Blazor.Components.Web.IconBase)(BootstrapIcon.CalendarX));
                            __builder8.AddComponentParameter(871, "style", "cursor: pointer;");
                            __builder8.AddComponentParameter(872, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (_) => RemoveNoShow(reg)));
                            __builder8.CloseComponent();
                        }
                        ));
                        __builder7.CloseComponent();
                        __builder7.CloseElement();
                    }

                    // Cancel is rendered for every row whatever its check-in or no-show state, so
                    // CancelEventReg must cope with any of those states.
                    __builder7.OpenElement(873, "div");
                    __builder7.AddAttribute(874, "class", "d-flex justify-content-center");
                    __builder7.OpenComponent<HxTooltip>(875);
                    __builder7.AddComponentParameter(876, "Text", "Cancel Event Registration");
                    __builder7.AddAttribute(877, "ChildContent", (RenderFragment)((__builder8) => {
                        __builder8.OpenComponent<HxIcon>(878);
                        __builder8.AddComponentParameter(879, "Icon", (global::Havit.Blazor.Components.Web.IconBase)(BootstrapIcon.XCircle));
                        __builder8.AddComponentParameter(880, "style", "cursor: pointer;");
                        __builder8.AddComponentParameter(881, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (_) => CancelEventReg(reg)));
                        __builder8.CloseComponent();
                    }
                    ));
                    __builder7.CloseComponent();
                    __builder7.CloseElement();
                    // This close matches the outer flex div that wraps all the action icons, and
                    // it must come after the three icon groups for the tree to stay balanced.
                    __builder7.CloseElement();
                }
                ));
                __builder6.CloseComponent();
            }
            ));
            // Blazor requires a reference capture to follow the component's parameters and precede
            // its close. The assignment runs when the grid renders, so _eventRegGrid is unset
            // until the card has rendered once.
            __builder5.AddComponentReferenceCapture(882, (__value) => {
                _eventRegGrid = (TelerikGrid<EventRegistrationGridModel>)__value;
            }
            );
            // These closes end the grid, then the col-12 div, then the row div, in the reverse of
            // their opening order.
            __builder5.CloseComponent();
            __builder5.CloseElement();
            __builder5.CloseElement();
        }
        ));
        __builder4.CloseComponent();
        __builder4.AddMarkupContent(883, "\r\n\r\n                        ");
        // The modal is a sibling of the card, not part of its body, and is rendered on every pass.
        // Keeping it in the tree lets the captured RegisterExistingDogModal reference stay valid
        // for the header button's handler.
        __builder4.OpenComponent<RegisterExistingDogModal>(884);
        __builder4.AddComponentReferenceCapture(885, (__value) => {
            // The capture overwrites the page-level reference each time the modal instance is
            // attached. That reference is what other members of the class use to reach the modal.
            RegisterExistingDogModal = (RegisterExistingDogModal)__value;
        }
        );
        __builder4.CloseComponent();
    }
}
