/*
 * Wraps a Havit HxSelect in a dropdown of provinces and territories, with each two-letter code as
 * the bound value and the full name as the option text. BuildRenderTree passes the component's
 * parameters straight through to the inner select, so two-way binding works as it would on
 * HxSelect itself. Before each render, OnParametersSet makes sure CurrentlySelectedProvince has a
 * matching entry in Data, so a value outside the list still shows as selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Client.Components.Generic.Selectors
{
    /// <summary>
    /// Dropdown of Canadian provinces and territories, the sibling of StateSelector: the two-letter
    /// code is the value, the full name is shown. Callers also read Data to map a saved province name
    /// to its code.
    /// </summary>
    public class ProvinceSelector : ComponentBase
    {
        [Parameter] public string Value { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        [Parameter] public Expression<Func<string>> ValueExpression { get; set; }
        [Parameter] public ValidationMessageMode ValidationMessageMode { get; set; }
        /// <summary>
        /// Compared against each item's Value (the code), not its Name; null means nothing has to
        /// be added.
        /// </summary>
        [Parameter] public string CurrentlySelectedProvince { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;

        /// <summary>
        /// The sequence numbers 0–12 are fixed, which lets Blazor match each parameter between
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The first type argument is the bound value type (the code) and the second is the
            // item type held in Data.
            builder.OpenComponent<HxSelect<string, DropdownItem>>(0);
            builder.AddComponentParameter(1, "Label", "Province");
            builder.AddComponentParameter(2, "Data", (IEnumerable<DropdownItem>)Data);
            builder.AddComponentParameter(3, "TextSelector", new Func<DropdownItem, string>(p => p.Name));
            builder.AddComponentParameter(4, "ValueSelector", new Func<DropdownItem, string>(p => p.Value));
            // Nullable with NullText adds a blank first option labelled "Select a Province", so
            // the value can start out or return to null.
            builder.AddComponentParameter(5, "Nullable", (bool?)true);
            builder.AddComponentParameter(6, "NullText", "Select a Province");
            builder.AddComponentParameter(7, "Enabled", (bool?)Enabled);
            builder.AddComponentParameter(8, "Value", Value);
            builder.AddComponentParameter(9, "LabelCssClass", "small text-muted");
            // Forwards the parent's callback, so a pick in the inner select updates the parent's
            // bound property.
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, ValueChanged));
            builder.AddComponentParameter(11, "ValueExpression", ValueExpression);
            builder.AddComponentParameter(12, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode);
            builder.CloseComponent();
        }

        /// <summary>A saved value that is not in the list is added, as StateSelector does.</summary>
        protected override void OnParametersSet()
        {
            // Runs on every parameter update, and the Any check stops the same code being added
            // twice. With "ON" nothing changes; with "XX" one item {Value "XX", Name "XX"} is
            // added and shows its code as its text.
            if (CurrentlySelectedProvince != null && !Data.Any(m => m.Value == CurrentlySelectedProvince))
            {
                // Data is an instance property, so the added item stays with this component and
                // does not reach other selectors.
                Data.Add(new DropdownItem() { Value = CurrentlySelectedProvince, Name = CurrentlySelectedProvince });
            }
        }

        /// <summary>
        /// The thirteen entries are in alphabetical order of name, and added items go to the end.
        /// </summary>
        public List<DropdownItem> Data { get; set; } = new List<DropdownItem>()
        {
            new DropdownItem() { Value = "AB", Name = "Alberta" },
            new DropdownItem() { Value = "BC", Name = "British Columbia" },
            new DropdownItem() { Value = "MB", Name = "Manitoba" },
            new DropdownItem() { Value = "NB", Name = "New Brunswick" },
            new DropdownItem() { Value = "NL", Name = "Newfoundland and Labrador" },
            new DropdownItem() { Value = "NS", Name = "Nova Scotia" },
            new DropdownItem() { Value = "NT", Name = "Northwest Territories" },
            new DropdownItem() { Value = "NU", Name = "Nunavut" },
            new DropdownItem() { Value = "ON", Name = "Ontario" },
            new DropdownItem() { Value = "PE", Name = "Prince Edward Island" },
            new DropdownItem() { Value = "QC", Name = "Quebec" },
            new DropdownItem() { Value = "SK", Name = "Saskatchewan" },
            new DropdownItem() { Value = "YT", Name = "Yukon" },
        };
    }
}
