/*
 * Renders the event settings form by hand into a RenderTreeBuilder as a Bootstrap row of Telerik
 * numeric boxes, date and date-time pickers, Havit selects and checkboxes. Each input gets the
 * current EventEditModel value, a ValueChanged callback that writes back into the model, and a
 * ValueExpression naming the same property for validation. BuildEventSettings lays out the grid
 * and uses _canEdit, _isPending and _isAdmin to pick which fields appear and which are enabled.
 * The Add* helpers each wrap one component in its own region, so they can number their frames from
 * zero. Start date, event type and facility changes go through UpdateStartDate, UpdateEventType
 * and GetFacilityInfo rather than plain assignment.
 */
using System.Linq.Expressions;
using Agilx.Extensions;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Services;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Events;
using Jaldezo.Shared.Models.Generic;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Events;

public partial class EventDetail : ComponentBase
{
    private void BuildEventSettings(RenderTreeBuilder builder)
    {
        // && binds tighter than ||, so this reads (_canEdit && _isPending) || _isAdmin: an admin
        // may always edit, while an editor may edit only while _isPending is true. For example,
        // _canEdit true, _isPending false and _isAdmin false gives false, so the inputs render but
        // are disabled.
        var fieldsEnabled = _canEdit && _isPending || _isAdmin;

        // Sequence numbers are fixed literals, one per source position, so Blazor's diff can match
        // frames between renders. Blocks inside an if keep their own numbers, so showing or hiding
        // them does not shift the frames after them; keep new numbers unique and increasing.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row gy-2");

        // Jumps Per Splash appears only for editors. It is a whole-number box (0 decimals), unlike
        // the two-decimal fee boxes further down.
        if (_canEdit)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-4 col-lg-3");
            builder.AddMarkupContent(4, "<label class=\"form-label small text-muted\">Jumps Per Splash</label>");
            AddNumericBox(builder, 5, 0, fieldsEnabled, EventEditModel.JumpsPerSplash,
                value => EventEditModel.JumpsPerSplash = value, () => EventEditModel.JumpsPerSplash);
            AddValidationMessage(builder, 6, () => EventEditModel.JumpsPerSplash);
            builder.CloseElement();
        }

        // This empty column fills the rest of the first row and is rendered even when the Jumps
        // Per Splash column is not.
        builder.AddMarkupContent(7, "<div class=\"col-8 col-lg-9\"></div>");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "col-6 col-lg-4");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "k-form-field");
        builder.AddMarkupContent(12, "<label for=\"g-standard\" class=\"mb-2 small text-muted\">Start Date</label>");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "k-form-field-wrap");
        // The start date picker sits inside extra k-form-field wrappers, which the end date picker
        // below does not have.
        builder.OpenComponent<TelerikDatePicker<DateOnly?>>(15);
        builder.AddComponentParameter(16, "Value", EventEditModel.StartDate);
        // The new value goes to UpdateStartDate instead of being assigned directly, as the end
        // date's callback does.
        builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, s => UpdateStartDate(s)));
        // The cast is needed because AddComponentParameter takes object, and a bare lambda has no
        // type. The cast turns it into the expression tree the picker uses to identify the bound
        // field.
        builder.AddComponentParameter(18, "ValueExpression", (Expression<Func<DateOnly?>>)(() => EventEditModel.StartDate));
        builder.AddComponentParameter(19, "Enabled", fieldsEnabled);
        builder.CloseComponent();
        AddValidationMessage(builder, 20, () => EventEditModel.StartDate);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "col-6 col-lg-4");
        builder.AddMarkupContent(23, "<label for=\"g-standard\" class=\"mb-2 small text-muted\">End Date</label>");
        builder.OpenComponent<TelerikDatePicker<DateOnly?>>(24);
        builder.AddComponentParameter(25, "Enabled", fieldsEnabled);
        builder.AddComponentParameter(26, "Value", EventEditModel.EndDate);
        builder.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, value => EventEditModel.EndDate = value));
        builder.AddComponentParameter(28, "ValueExpression", (Expression<Func<DateOnly?>>)(() => EventEditModel.EndDate));
        builder.CloseComponent();
        AddValidationMessage(builder, 29, () => EventEditModel.EndDate);
        builder.CloseElement();

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "col-6 col-lg-4");
        builder.AddMarkupContent(32, "<label for=\"g-standard\" class=\"mb-2 small text-muted\">Registration Start Date/Time</label>");
        // Registration dates hold a time as well, so they use the DateTime? picker helper, not the
        // DateOnly? pickers used for the event dates.
        AddDateTimePicker(builder, 33, fieldsEnabled, EventEditModel.RegistrationOpenDate,
            value => EventEditModel.RegistrationOpenDate = value, () => EventEditModel.RegistrationOpenDate);
        AddValidationMessage(builder, 34, () => EventEditModel.RegistrationOpenDate);
        builder.CloseElement();

        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "col-6 col-lg-4");
        builder.AddMarkupContent(37, "<label for=\"g-standard\" class=\"mb-2 small text-muted\">Registration Deadline</label>");
        AddDateTimePicker(builder, 38, fieldsEnabled, EventEditModel.RegistrationDeadline,
            value => EventEditModel.RegistrationDeadline = value, () => EventEditModel.RegistrationDeadline);
        AddValidationMessage(builder, 39, () => EventEditModel.RegistrationDeadline);
        builder.CloseElement();

        // Read-only viewers get a spacer column in place of the Type and Status selects, which
        // keeps the Facility and Secretary selects on the next row.
        if (!_canEdit)
        {
            builder.AddMarkupContent(40, "<div class=\"col-6 col-lg-8\"></div>");
        }
        else
        {
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "col-12 col-lg-4");
            // Event type cannot be cleared (nullable false), and each selection goes through
            // UpdateEventType.
            AddSelect(builder, 43, "Event Type", fieldsEnabled, EventTypes.EventTypesList,
                p => p.Name, p => p.Value, false, EventEditModel.Type,
                EventCallback.Factory.Create<EventType>(this, s => UpdateEventType(s)),
                () => EventEditModel.Type);
            builder.CloseElement();

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "col-12 col-lg-4");
            // Status is enabled only for admins, whatever _canEdit or _isPending are.
            AddSelect(builder, 46, "Event Status", _isAdmin, EventStatuses.EventStatusesList,
                p => p.Name, p => p.Value, false, EventEditModel.Status,
                EventCallback.Factory.Create<EventStatus>(this, value => EventEditModel.Status = value),
                () => EventEditModel.Status);
            builder.CloseElement();
        }

        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "col-12 col-lg-6");
        // Facility is nullable, so the select shows the "Select..." entry. The chosen string value
        // is passed to GetFacilityInfo instead of being stored here directly.
        AddSelect(builder, 49, "Facility", fieldsEnabled, Facilities,
            p => p.Name, p => p.Value, true, EventEditModel.FacilityId,
            EventCallback.Factory.Create<string>(this, s => GetFacilityInfo(s)),
            () => EventEditModel.FacilityId);
        builder.CloseElement();

        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "col-12 col-lg-6");
        // Like status, the secretary can be changed only by admins.
        AddSelect(builder, 52, "Secretary", _isAdmin, Secretaries,
            p => p.Name, p => p.Value, true, EventEditModel.SecretaryUserId,
            EventCallback.Factory.Create<string>(this, value => EventEditModel.SecretaryUserId = value),
            () => EventEditModel.SecretaryUserId);
        builder.CloseElement();

        if (_canEdit)
        {
            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "col-8 col-md-4");
            builder.AddMarkupContent(55, "<label class=\"form-label small text-muted\">Pre-Registration Fee (Per Splash)</label>");
            // Fee boxes use 2 decimals, so amounts such as 12.50 show with cents.
            AddNumericBox(builder, 56, 2, fieldsEnabled, EventEditModel.PreRegPrice,
                value => EventEditModel.PreRegPrice = value, () => EventEditModel.PreRegPrice);
            AddValidationMessage(builder, 57, () => EventEditModel.PreRegPrice);
            builder.CloseElement();

            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "col-8 col-md-4");
            builder.AddMarkupContent(60, "<label class=\"form-label small text-muted\">On-Site Entry Fee (Per Splash)</label>");
            AddNumericBox(builder, 61, 2, fieldsEnabled, EventEditModel.SplashFee,
                value => EventEditModel.SplashFee = value, () => EventEditModel.SplashFee);
            AddValidationMessage(builder, 62, () => EventEditModel.SplashFee);
            builder.CloseElement();

            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "col-8 col-md-4");
            builder.AddMarkupContent(65, "<label class=\"form-label small text-muted\">Payment Fee (Per Splash)</label>");
            AddNumericBox(builder, 66, 2, fieldsEnabled, EventEditModel.PricePerSplash,
                value => EventEditModel.PricePerSplash = value, () => EventEditModel.PricePerSplash);
            AddValidationMessage(builder, 67, () => EventEditModel.PricePerSplash);
            builder.CloseElement();

            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "col-12 col-md-6");
            // The selected item's Value is a bool that goes straight into PrePayRequired, so
            // TValue is inferred as bool here.
            AddSelect(builder, 70, "Pre-Registration Payment Options", fieldsEnabled, PreRegOptions,
                p => p.Name, p => p.Value, false, EventEditModel.PrePayRequired,
                EventCallback.Factory.Create<bool>(this, value => EventEditModel.PrePayRequired = value),
                () => EventEditModel.PrePayRequired);
            builder.CloseElement();

            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "col-12 col-md-6");
            AddSelect(builder, 73, "Invite Options", fieldsEnabled, InviteOptions.InviteOptionsList,
                p => p.Name, p => p.Value, false, EventEditModel.InviteOption,
                EventCallback.Factory.Create<InviteOption>(this, value => EventEditModel.InviteOption = value),
                () => EventEditModel.InviteOption);
            builder.CloseElement();

            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "col-6 col-lg-6");
            builder.AddMarkupContent(76, "<label class=\"form-label small text-muted\">Other Options</label>");
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "d-flex flex-column");
            AddCheckbox(builder, 79, "Mobile Dock Facility", fieldsEnabled, EventEditModel.MobileDockFacility,
                value => EventEditModel.MobileDockFacility = value, () => EventEditModel.MobileDockFacility);
            AddCheckbox(builder, 80, "Jump Cards will be used", fieldsEnabled, EventEditModel.JumpCards,
                value => EventEditModel.JumpCards = value, () => EventEditModel.JumpCards);
            AddCheckbox(builder, 81, "Indoor Event", fieldsEnabled, EventEditModel.Indoors,
                value => EventEditModel.Indoors = value, () => EventEditModel.Indoors);
            AddCheckbox(builder, 82, "Try-Its will be offered", fieldsEnabled, EventEditModel.TryIts,
                value => EventEditModel.TryIts = value, () => EventEditModel.TryIts);
            AddCheckbox(builder, 83, "Independent Event Finals", fieldsEnabled, EventEditModel.IndependentEventFinals,
                value => EventEditModel.IndependentEventFinals = value, () => EventEditModel.IndependentEventFinals);
            AddCheckbox(builder, 84, "Two Judge Event", fieldsEnabled, EventEditModel.HasTwoJudges,
                value => EventEditModel.HasTwoJudges = value, () => EventEditModel.HasTwoJudges);
            // The Public checkbox appears when MobileDockFacility is checked, and also stays while
            // Public is already true. That way a user who clears MobileDockFacility after checking
            // Public can still see and uncheck Public.
            if (EventEditModel.MobileDockFacility || EventEditModel.Public)
            {
                AddCheckbox(builder, 85, "Public Event", fieldsEnabled, EventEditModel.Public,
                    value => EventEditModel.Public = value, () => EventEditModel.Public);
            }
            builder.CloseElement();
            builder.CloseElement();

            // Public Event Total Amount is rendered only while Public is true. Because each
            // checkbox callback re-renders the component, ticking Public makes this field appear
            // and unticking it removes it.
            if (EventEditModel.Public)
            {
                builder.OpenElement(86, "div");
                builder.AddAttribute(87, "class", "col-6 col-md-6");
                builder.AddMarkupContent(88, "<label class=\"form-label small text-muted\">Public Event Total Amount</label>");
                AddNumericBox(builder, 89, 2, fieldsEnabled, EventEditModel.PublicAmount,
                    value => EventEditModel.PublicAmount = value, () => EventEditModel.PublicAmount);
                AddValidationMessage(builder, 90, () => EventEditModel.PublicAmount);
                builder.CloseElement();
            }
        }

        // This closes the outer row div opened at the top of the method.
        builder.CloseElement();
    }

    /// <summary>
    /// Renders one Telerik numeric box whose type TValue is inferred from the model property passed
    /// in. The caller's sequence opens a region, so the inner numbers 0 to 7 are local and each
    /// call uses only one number in the caller's numbering. Spinner arrows are off and text is
    /// right-aligned.
    /// </summary>
    private void AddNumericBox<TValue>(RenderTreeBuilder builder, int sequence, int decimals, bool enabled,
        TValue value, Action<TValue> setValue, Expression<Func<TValue>> field)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TelerikNumericTextBox<TValue>>(0);
        builder.AddComponentParameter(1, "Decimals", decimals);
        builder.AddComponentParameter(2, "Arrows", false);
        builder.AddComponentParameter(3, "Enabled", enabled);
        builder.AddComponentParameter(4, "Class", "text-end");
        builder.AddComponentParameter(5, "Value", value);
        // Passing this as the receiver means the component re-renders after setValue runs, so
        // conditional parts such as the Public fields update.
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(7, "ValueExpression", field);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Format "g" is the .NET general short date and short time pattern, so how it shows depends on
    /// the current culture.
    /// </summary>
    private void AddDateTimePicker(RenderTreeBuilder builder, int sequence, bool enabled,
        DateTime? value, Action<DateTime?> setValue, Expression<Func<DateTime?>> field)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TelerikDateTimePicker<DateTime?>>(0);
        builder.AddComponentParameter(1, "Format", "g");
        // Every picker made by this helper gets the same Id, which the labels in
        // BuildEventSettings point to with for="g-standard".
        builder.AddComponentParameter(2, "Id", "g-standard");
        builder.AddComponentParameter(3, "Enabled", enabled);
        builder.AddComponentParameter(4, "Value", value);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(6, "ValueExpression", field);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders an HxSelect over data, with text and value taken from each item by the selectors.
    /// Unlike the other helpers, it takes a ready-made EventCallback, so callers can route changes
    /// to methods such as UpdateEventType or GetFacilityInfo.
    /// </summary>
    private void AddSelect<TValue, TItem>(RenderTreeBuilder builder, int sequence, string label, bool enabled,
        IEnumerable<TItem> data, Func<TItem, string> textSelector, Func<TItem, TValue> valueSelector,
        bool nullable, TValue value, EventCallback<TValue> valueChanged, Expression<Func<TValue>> field)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxSelect<TValue, TItem>>(0);
        builder.AddComponentParameter(1, "Label", label);
        builder.AddComponentParameter(2, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(3, "Enabled", (bool?)enabled);
        builder.AddComponentParameter(4, "Data", data);
        builder.AddComponentParameter(5, "TextSelector", textSelector);
        builder.AddComponentParameter(6, "ValueSelector", valueSelector);
        // AutoSort off keeps items in the order of the data sequence passed in.
        builder.AddComponentParameter(7, "AutoSort", false);
        builder.AddComponentParameter(8, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        builder.AddComponentParameter(9, "Nullable", (bool?)nullable);
        // The NullText placeholder is added only for nullable selects. Skipping sequence 10
        // otherwise is fine, because sequence numbers only need to follow source order.
        if (nullable)
        {
            builder.AddComponentParameter(10, "NullText", "Select...");
        }
        // NullDataText is what HxSelect shows when Data is null. It is set for every select,
        // nullable or not.
        builder.AddComponentParameter(11, "NullDataText", "Loading...");
        builder.AddComponentParameter(12, "Value", value);
        builder.AddComponentParameter(13, "ValueChanged", valueChanged);
        builder.AddComponentParameter(14, "ValueExpression", field);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders one HxCheckbox bound to a bool model property. All checkboxes in the Other Options
    /// group use this helper.
    /// </summary>
    private void AddCheckbox(RenderTreeBuilder builder, int sequence, string text, bool enabled,
        bool value, Action<bool> setValue, Expression<Func<bool>> field)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<HxCheckbox>(0);
        builder.AddComponentParameter(1, "Enabled", (bool?)enabled);
        builder.AddComponentParameter(2, "Text", text);
        builder.AddComponentParameter(3, "Value", value);
        // As with the other helpers, the callback targets this component, so changing a checkbox
        // re-renders the form, and the Public fields above respond at once.
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(5, "ValueExpression", field);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// This helper is static because it uses no instance state. ValidationMessage reads messages
    /// for the field named by the expression from the cascading EditContext, so each call must pass
    /// the same property as the matching input's ValueExpression.
    /// </summary>
    private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<ValidationMessage<TValue>>(0);
        // ValidationMessage passes unmatched attributes such as class through to its rendered
        // elements, so the styling is set with AddAttribute, not as a component parameter.
        builder.AddAttribute(1, "class", "text-danger validation-text-size");
        builder.AddComponentParameter(2, "For", field);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
