/*
 * Wraps a Bootstrap select over U.S. states and Washington D.C. It binds a two-letter code string
 * through Value, ValueChanged and ValueExpression, so it works with two-way binding and form
 * validation. Each instance owns its own list of code and name pairs. Before each render,
 * OnParametersSet makes sure the code in CurrentlySelectedState has an option, and appends one
 * when the built-in list lacks it. BuildRenderTree then hands that list to the select, which shows
 * names, stores codes and offers an empty choice labeled with NullText.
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
    public class StateSelector : ComponentBase
    {
        /// <summary>
        /// Value is the selected code passed straight to the select. CurrentlySelectedState is
        /// separate and only decides whether an extra option must exist.
        /// </summary>
        [Parameter] public string Value { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        [Parameter] public Expression<Func<string>> ValueExpression { get; set; }
        [Parameter] public ValidationMessageMode ValidationMessageMode { get; set; }

        [Parameter]
        public string CurrentlySelectedState { get; set; }

        /// <summary>
        /// Text of the empty option, which is offered because the select is rendered as nullable.
        /// </summary>
        [Parameter] public string NullText { get; set; } = "Select a State";
        /// <summary>
        /// Cast to bool? when passed on, and false renders the select disabled.
        /// </summary>
        [Parameter] public bool Enabled { get; set; } = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxSelect<string, DropdownItem>>(0);
            builder.AddComponentParameter(1, "Label", "State");
            // Data is read at render time, so any option added in OnParametersSet is already in
            // it.
            builder.AddComponentParameter(2, "Data", (IEnumerable<DropdownItem>)Data);
            // Options show the full name while the bound value is the code; for example, choosing
            // Texas sets Value to TX.
            builder.AddComponentParameter(3, "TextSelector", new Func<DropdownItem, string>(p => p.Name));
            builder.AddComponentParameter(4, "ValueSelector", new Func<DropdownItem, string>(p => p.Value));
            builder.AddComponentParameter(5, "Nullable", (bool?)true);
            builder.AddComponentParameter(6, "NullText", NullText);
            builder.AddComponentParameter(7, "Enabled", (bool?)Enabled);
            builder.AddComponentParameter(8, "Value", Value);
            builder.AddComponentParameter(9, "LabelCssClass", "small text-muted");
            // Selections are forwarded to the parent's ValueChanged callback, with this component
            // as the receiver.
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, ValueChanged));
            builder.AddComponentParameter(11, "ValueExpression", ValueExpression);
            builder.AddComponentParameter(12, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode);
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            // A null CurrentlySelectedState skips the check and leaves the list unchanged.
            if(CurrentlySelectedState != null)
            {
                // Matching is an exact, case-sensitive string comparison on the code: TX finds
                // Texas, but tx finds nothing and gets its own option.
                bool exists = Data.Any(m => m.Value == CurrentlySelectedState);

                if(!exists)
                {
                    // A missing code is appended at the end with the code as its name, so an
                    // unknown value such as PR still shows as PR rather than as an empty
                    // selection. Nothing removes these entries, so they stay in this instance's
                    // list across later parameter updates. The Any check above keeps the same code
                    // from being added twice.
                    Data.Add(new DropdownItem()
                    {
                        Value = CurrentlySelectedState, Name = CurrentlySelectedState
                    });

                }
            }
        }

        /// <summary>
        /// Set by a field initializer, so each component instance starts with its own copy of the
        /// 51 entries. Entries that OnParametersSet adds in one instance never reach another.
        /// </summary>
        private List<DropdownItem> Data { get; set; } = new List<DropdownItem>()
        {
            new DropdownItem() { Value = "AL", Name = "Alabama" },
            new DropdownItem() { Value = "AK", Name = "Alaska" },
            new DropdownItem() { Value = "AZ", Name = "Arizona" },
            new DropdownItem() { Value = "AR", Name = "Arkansas" },
            new DropdownItem() { Value = "CA", Name = "California" },
            new DropdownItem() { Value = "CO", Name = "Colorado" },
            new DropdownItem() { Value = "CT", Name = "Connecticut" },
            new DropdownItem() { Value = "DC", Name = "Washington D.C." },
            new DropdownItem() { Value = "DE", Name = "Delaware" },
            new DropdownItem() { Value = "FL", Name = "Florida" },
            new DropdownItem() { Value = "GA", Name = "Georgia" },
            new DropdownItem() { Value = "HI", Name = "Hawaii" },
            new DropdownItem() { Value = "ID", Name = "Idaho" },
            new DropdownItem() { Value = "IL", Name = "Illinois" },
            new DropdownItem() { Value = "IN", Name = "Indiana" },
            new DropdownItem() { Value = "IA", Name = "Iowa" },
            new DropdownItem() { Value = "KS", Name = "Kansas" },
            new DropdownItem() { Value = "KY", Name = "Kentucky" },
            new DropdownItem() { Value = "LA", Name = "Louisiana" },
            new DropdownItem() { Value = "ME", Name = "Maine" },
            new DropdownItem() { Value = "MD", Name = "Maryland" },
            new DropdownItem() { Value = "MA", Name = "Massachusetts" },
            new DropdownItem() { Value = "MI", Name = "Michigan" },
            new DropdownItem() { Value = "MN", Name = "Minnesota" },
            new DropdownItem() { Value = "MS", Name = "Mississippi" },
            new DropdownItem() { Value = "MO", Name = "Missouri" },
            new DropdownItem() { Value = "MT", Name = "Montana" },
            new DropdownItem() { Value = "NE", Name = "Nebraska" },
            new DropdownItem() { Value = "NV", Name = "Nevada" },
            new DropdownItem() { Value = "NH", Name = "New Hampshire" },
            new DropdownItem() { Value = "NJ", Name = "New Jersey" },
            new DropdownItem() { Value = "NM", Name = "New Mexico" },
            new DropdownItem() { Value = "NY", Name = "New York" },
            new DropdownItem() { Value = "NC", Name = "North Carolina" },
            new DropdownItem() { Value = "ND", Name = "North Dakota" },
            new DropdownItem() { Value = "OH", Name = "Ohio" },
            new DropdownItem() { Value = "OK", Name = "Oklahoma" },
            new DropdownItem() { Value = "OR", Name = "Oregon" },
            new DropdownItem() { Value = "PA", Name = "Pennsylvania" },
            new DropdownItem() { Value = "RI", Name = "Rhode Island" },
            new DropdownItem() { Value = "SC", Name = "South Carolina" },
            new DropdownItem() { Value = "SD", Name = "South Dakota" },
            new DropdownItem() { Value = "TN", Name = "Tennessee" },
            new DropdownItem() { Value = "TX", Name = "Texas" },
            new DropdownItem() { Value = "UT", Name = "Utah" },
            new DropdownItem() { Value = "VT", Name = "Vermont" },
            new DropdownItem() { Value = "VA", Name = "Virginia" },
            new DropdownItem() { Value = "WA", Name = "Washington" },
            new DropdownItem() { Value = "WV", Name = "West Virginia" },
            new DropdownItem() { Value = "WI", Name = "Wisconsin" },
            new DropdownItem() { Value = "WY", Name = "Wyoming" },
        };
    }
}
