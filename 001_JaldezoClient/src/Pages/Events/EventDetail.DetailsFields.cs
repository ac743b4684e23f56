/*
 * Builds the general-details section of the event edit form by hand with a RenderTreeBuilder
 * rather than Razor markup. RenderDetailsFields lays out a Bootstrap row and calls three helpers,
 * each of which emits one labelled input inside a column div, starting from a base sequence number
 * plus fixed offsets. Every input is bound two-way to EventEditModel through Value, ValueChanged
 * and ValueExpression, so edits flow back into the model and validation can find the bound field.
 * The _canEdit flag drives the editing state: it sets Enabled on the Hx inputs and selectors, sets
 * ReadOnly on the editor, and hides the geocode button and coordinate inputs entirely.
 */
using Append.Blazor.WebShare;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Jaldezo.Client.Components.Generic.Selectors;
using Jaldezo.Client.Layouts;
using Jaldezo.Shared;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Generic;
using Square;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text.Json;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

namespace Jaldezo.Client.Pages.Events;

/// <summary>
/// Allows for CRUD for the event table details
/// </summary>
public partial class EventDetail
{
    /// <summary>
    /// Renders the general event fields: errors, name, seasons, location, coordinates and description
    /// </summary>
    private void RenderDetailsFields(RenderTreeBuilder builder)
    {
        // The error block is emitted only when the list is non-null and has at least one entry.
        // The empty sibling div with the is-invalid class is there because Bootstrap shows
        // .invalid-feedback only after a sibling marked is-invalid.
        if (_additionalErrors != null && _additionalErrors.Count > 0)
        {
            builder.OpenElement(0, "div");
            builder.AddMarkupContent(1, "<div class=\"is-invalid\"></div>");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "invalid-feedback");
            foreach (string error in _additionalErrors)
            {
                // Every iteration reuses sequences 4 and 5, which is the normal Blazor pattern
                // inside a loop: the sequence identifies the source position, not the item.
                builder.OpenElement(4, "div");
                builder.AddContent(5, error);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        // The bases passed to the helpers are spaced 20 apart (20, 40, 60, and so on), so no two
        // calls share a sequence number. For example, the Season select uses 40 to 55 and the Stat
        // Season select uses 60 to 75.
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row gy-2");

        AddTextInput(builder, 20, "col-lg-6", "Name", EventEditModel.Name, value => EventEditModel.Name = value, () => EventEditModel.Name);
        AddSeasonSelect(builder, 40, "Season", EventEditModel.SeasonId, value => EventEditModel.SeasonId = value, () => EventEditModel.SeasonId);
        AddSeasonSelect(builder, 60, "Stat Season", EventEditModel.StatSeasonId, value => EventEditModel.StatSeasonId = value, () => EventEditModel.StatSeasonId);
        AddTextInput(builder, 80, "col-lg-6", "Location Name", EventEditModel.LocationName, value => EventEditModel.LocationName = value, () => EventEditModel.LocationName);
        AddTextInput(builder, 100, "col-lg-6", "Street Address", EventEditModel.Address1, value => EventEditModel.Address1 = value, () => EventEditModel.Address1);

        builder.OpenElement(120, "div");
        builder.AddAttribute(121, "class", "col-lg-3");
        // Country is bound directly to the enum, and the options come from Countries.CountriesList
        // in list order because AutoSort is off. With Nullable false there is no empty choice, and
        // NullDataText is shown while Data is null.
        builder.OpenComponent<HxSelect<Country, DropdownItem<Country>>>(122);
        builder.AddComponentParameter(123, "Label", "Country");
        builder.AddComponentParameter(124, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(125, "Enabled", (bool?)_canEdit);
        builder.AddComponentParameter(126, "Data", (IEnumerable<DropdownItem<Country>>)Countries.CountriesList);
        builder.AddComponentParameter(127, "TextSelector", new Func<DropdownItem<Country>, string>(p => p.Name));
        builder.AddComponentParameter(128, "ValueSelector", new Func<DropdownItem<Country>, Country>(p => p.Value));
        builder.AddComponentParameter(129, "AutoSort", false);
        builder.AddComponentParameter(130, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        builder.AddComponentParameter(131, "Value", EventEditModel.Country);
        builder.AddComponentParameter(132, "ValueExpression", (Expression<Func<Country>>)(() => EventEditModel.Country));
        // Unlike the other fields, a new country is not written inline. It is passed to
        // UpdateCountry, which receives the selected value.
        builder.AddComponentParameter(133, "ValueChanged", EventCallback.Factory.Create<Country>(this, country => UpdateCountry(country)));
        builder.AddComponentParameter(134, "Nullable", (bool?)false);
        builder.AddComponentParameter(135, "NullDataText", "Loading...");
        builder.CloseComponent();
        builder.CloseElement();

        AddTextInput(builder, 140, "col-lg-3", "City", EventEditModel.City, value => EventEditModel.City = value, () => EventEditModel.City);

        builder.OpenElement(160, "div");
        builder.AddAttribute(161, "class", "col-lg-3");
        // The branch picks the province picker for Canada and the state picker for every other
        // country. The two branches use separate sequence ranges (162 to 168 and 170 to 176), so
        // when the country changes the diff replaces one component with the other instead of
        // reusing it. Both pickers write to the same EventEditModel.State property.
        if (EventEditModel.Country == Country.Canada)
        {
            builder.OpenComponent<ProvinceSelector>(162);
            builder.AddComponentParameter(163, "Enabled", _canEdit);
            builder.AddComponentParameter(164, "CurrentlySelectedProvince", EventEditModel.State);
            builder.AddComponentParameter(165, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.AddComponentParameter(166, "Value", EventEditModel.State);
            builder.AddComponentParameter(167, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EventEditModel.State = value));
            builder.AddComponentParameter(168, "ValueExpression", (Expression<Func<string>>)(() => EventEditModel.State));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<StateSelector>(170);
            builder.AddComponentParameter(171, "Enabled", _canEdit);
            builder.AddComponentParameter(172, "CurrentlySelectedState", EventEditModel.State);
            builder.AddComponentParameter(173, "ValidationMessageMode", ValidationMessageMode.Regular);
            builder.AddComponentParameter(174, "Value", EventEditModel.State);
            builder.AddComponentParameter(175, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EventEditModel.State = value));
            builder.AddComponentParameter(176, "ValueExpression", (Expression<Func<string>>)(() => EventEditModel.State));
            builder.CloseComponent();
        }
        builder.CloseElement();

        AddTextInput(builder, 180, "col-lg-3", "Zip", EventEditModel.Zip, value => EventEditModel.Zip = value, () => EventEditModel.Zip);
        AddTextInput(builder, 200, "col-12", "Additional Address Information (Optional)", EventEditModel.Address2, value => EventEditModel.Address2 = value, () => EventEditModel.Address2);

        // Outside edit mode the geocode button and both coordinate inputs are not rendered at all,
        // so read-only viewers never see latitude or longitude.
        if (_canEdit)
        {
            builder.OpenElement(220, "div");
            builder.AddAttribute(221, "class", "col-12");
            builder.OpenComponent<HxButton>(222);
            builder.AddComponentParameter(223, "CssClass", "mt-2");
            builder.AddComponentParameter(224, "Text", "Generate Lat/Long From Address");
            builder.AddComponentParameter(225, "Outline", (bool?)true);
            builder.AddComponentParameter(226, "Color", (ThemeColor?)ThemeColor.Primary);
            // Creating the callback with this as the receiver makes Blazor re-render the page once
            // the GeoCodeAddress task completes.
            builder.AddComponentParameter(227, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(GeoCodeAddress)));
            builder.CloseComponent();
            builder.CloseElement();

            // The two coordinate inputs take bases 230 and 250, and each helper call uses ten
            // consecutive sequence numbers from its base.
            AddCoordinateInput(builder, 230, "Latitude", EventEditModel.Latitude, value => EventEditModel.Latitude = value, () => EventEditModel.Latitude);
            AddCoordinateInput(builder, 250, "Longitude", EventEditModel.Longitude, value => EventEditModel.Longitude = value, () => EventEditModel.Longitude);
        }

        builder.OpenElement(270, "div");
        builder.AddAttribute(271, "class", "col-12");
        builder.AddMarkupContent(272, "<label class=\"small text-muted mb-2\">Description</label>");
        // The description editor stays rendered for everyone and is made read-only, rather than
        // hidden, when _canEdit is false.
        builder.OpenComponent<TelerikEditor>(273);
        builder.AddComponentParameter(274, "ReadOnly", !_canEdit);
        builder.AddComponentParameter(275, "Height", "400px");
        builder.AddComponentParameter(276, "EditMode", EditorEditMode.Div);
        builder.AddComponentParameter(277, "Class", "");
        builder.AddComponentParameter(278, "Value", EventEditModel.Description);
        builder.AddComponentParameter(279, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EventEditModel.Description = value));
        builder.AddComponentParameter(280, "ValueExpression", (Expression<Func<string>>)(() => EventEditModel.Description));
        // The paste settings strip Word-specific list markup, classes, styles and HTML comments,
        // and all attributes, from pasted content before it reaches Description.
        builder.AddComponentParameter(281, "EditorSettings", (RenderFragment)(settingsBuilder =>
        {
            settingsBuilder.OpenComponent<EditorPasteSettings>(282);
            settingsBuilder.AddComponentParameter(283, "ConvertMsLists", true);
            settingsBuilder.AddComponentParameter(284, "RemoveMsClasses", true);
            settingsBuilder.AddComponentParameter(285, "RemoveMsStyles", true);
            settingsBuilder.AddComponentParameter(286, "RemoveHtmlComments", true);
            settingsBuilder.AddComponentParameter(287, "RemoveAllAttributes", true);
            settingsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Closes the row div opened before the first input, which wraps every field column.
        builder.CloseElement();
    }

    /// <summary>
    /// Uses sequence numbers from sequence to sequence + 9, so any two calls need bases at least 10
    /// apart. The caller supplies the column class, and setValue is the only path by which typed
    /// text reaches the model.
    /// </summary>
    private void AddTextInput(RenderTreeBuilder builder, int sequence, string cssClass, string label, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", cssClass);
        builder.OpenComponent<HxInputText>(sequence + 2);
        builder.AddComponentParameter(sequence + 3, "Label", label);
        builder.AddComponentParameter(sequence + 4, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(sequence + 5, "Enabled", (bool?)_canEdit);
        builder.AddComponentParameter(sequence + 6, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        builder.AddComponentParameter(sequence + 7, "Value", value);
        // Binding the callback to this makes the page re-render after each change, so fields that
        // depend on other values show the new state.
        builder.AddComponentParameter(sequence + 8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddComponentParameter(sequence + 9, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Uses sequence numbers from sequence to sequence + 15, so bases must be at least 16 apart;
    /// the caller's spacing of 20 meets this. Both season selects draw on the same Seasons list and
    /// store the selected DropdownItem's Value string, not its Name.
    /// </summary>
    private void AddSeasonSelect(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", "col-lg-3");
        builder.OpenComponent<HxSelect<string, DropdownItem>>(sequence + 2);
        builder.AddComponentParameter(sequence + 3, "Label", label);
        builder.AddComponentParameter(sequence + 4, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(sequence + 5, "Enabled", (bool?)_canEdit);
        builder.AddComponentParameter(sequence + 6, "Data", (IEnumerable<DropdownItem>)Seasons);
        builder.AddComponentParameter(sequence + 7, "TextSelector", new Func<DropdownItem, string>(p => p.Name));
        builder.AddComponentParameter(sequence + 8, "ValueSelector", new Func<DropdownItem, string>(p => p.Value));
        builder.AddComponentParameter(sequence + 9, "AutoSort", false);
        builder.AddComponentParameter(sequence + 10, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        builder.AddComponentParameter(sequence + 11, "Nullable", (bool?)false);
        builder.AddComponentParameter(sequence + 12, "NullDataText", "Loading...");
        builder.AddComponentParameter(sequence + 13, "Value", value);
        builder.AddComponentParameter(sequence + 14, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddComponentParameter(sequence + 15, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a half-width numeric input with no Enabled parameter; it relies on the caller
    /// drawing it only in edit mode. Decimals of 7 keeps values to 0.0000001 degrees, which at the
    /// equator is about 0.0000001 × 111,320 m ≈ 1.1 cm. Uses sequence numbers from sequence to
    /// sequence + 9.
    /// </summary>
    private void AddCoordinateInput(RenderTreeBuilder builder, int sequence, string label, double? value, Action<double?> setValue, Expression<Func<double?>> valueExpression)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", "col-6");
        builder.OpenComponent<HxInputNumber<double?>>(sequence + 2);
        builder.AddComponentParameter(sequence + 3, "Decimals", (int?)7);
        builder.AddComponentParameter(sequence + 4, "Label", label);
        builder.AddComponentParameter(sequence + 5, "LabelCssClass", "small text-muted");
        builder.AddComponentParameter(sequence + 6, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode.Regular);
        builder.AddComponentParameter(sequence + 7, "Value", value);
        builder.AddComponentParameter(sequence + 8, "ValueChanged", EventCallback.Factory.Create<double?>(this, setValue));
        builder.AddComponentParameter(sequence + 9, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
