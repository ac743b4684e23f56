/*
 * Offers a non-nullable Bootstrap select of years as strings, bound through Value, ValueChanged
 * and ValueExpression for two-way binding and validation. On every parameter update it rebuilds
 * the option list around the current local year. It then appends CurrentlySelectedYear if that
 * year falls outside the range. BuildRenderTree passes the list and the caller's Label to the
 * select.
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
    public class YearSelector : ComponentBase
    {
        [Parameter] public string Value { get; set; }
        [Parameter] public string Label { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        [Parameter] public Expression<Func<string>> ValueExpression { get; set; }
        [Parameter] public ValidationMessageMode ValidationMessageMode { get; set; }

        [Parameter]
        public string CurrentlySelectedYear { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<HxSelect<string, DropdownItem>>(0);
            builder.AddComponentParameter(1, "Label", Label);
            builder.AddComponentParameter(2, "Data", (IEnumerable<DropdownItem>)Data);
            builder.AddComponentParameter(3, "TextSelector", new Func<DropdownItem, string>(p => p.Name));
            builder.AddComponentParameter(4, "ValueSelector", new Func<DropdownItem, string>(p => p.Value));
            // With Nullable set to false, no empty option is rendered.
            builder.AddComponentParameter(5, "Nullable", (bool?)false);
            builder.AddComponentParameter(6, "Value", Value);
            builder.AddComponentParameter(7, "LabelCssClass", "small text-muted");
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, ValueChanged));
            builder.AddComponentParameter(9, "ValueExpression", ValueExpression);
            builder.AddComponentParameter(10, "ValidationMessageMode", (ValidationMessageMode?)ValidationMessageMode);
            builder.CloseComponent();
        }

        protected override void OnParametersSet()

        {
            // The year comes from the local clock each time parameters are set, so the range moves
            // forward once the year changes and the component next receives parameters.
            var now = DateTime.Now.Year;

            // Thirteen options run downward from two years ahead to ten years back. With a current
            // year Y, the list is Y+2, Y+1, Y, then Y-1 through Y-10, and Value and Name hold the
            // same text.
            Data = new List<DropdownItem>
            {
                new DropdownItem() { Value = (now + 2).ToString(), Name = (now + 2).ToString() },
                new DropdownItem() { Value = (now + 1).ToString(), Name = (now + 1).ToString() },
                new DropdownItem() { Value = (now + 0).ToString(), Name = (now + 0).ToString() },
                new DropdownItem() { Value = (now - 1).ToString(), Name = (now - 1).ToString() },
                new DropdownItem() { Value = (now - 2).ToString(), Name = (now - 2).ToString() },
                new DropdownItem() { Value = (now - 3).ToString(), Name = (now - 3).ToString() },
                new DropdownItem() { Value = (now - 4).ToString(), Name = (now - 4).ToString() },
                new DropdownItem() { Value = (now - 5).ToString(), Name = (now - 5).ToString() },
                new DropdownItem() { Value = (now - 6).ToString(), Name = (now - 6).ToString() },
                new DropdownItem() { Value = (now - 7).ToString(), Name = (now - 7).ToString() },
                new DropdownItem() { Value = (now - 8).ToString(), Name = (now - 8).ToString() },
                new DropdownItem() { Value = (now - 9).ToString(), Name = (now - 9).ToString() },
                new DropdownItem() { Value = (now - 10).ToString(), Name = (now - 10).ToString() },
            };

            // The list is rebuilt above, so an added year lasts only until the next parameter
            // update and duplicates cannot build up.
            if(CurrentlySelectedYear != null)
            {
                bool exists = Data.Any(m => m.Value == CurrentlySelectedYear);

                if(!exists)
                {
                    // An out-of-range year such as Y-15 goes at the end, after Y-10, not in
                    // numeric order. The match is an exact string comparison, so text with
                    // surrounding spaces also counts as missing.
                    Data.Add(new DropdownItem() { Value = CurrentlySelectedYear, Name = CurrentlySelectedYear });
                }
            }
        }

        /// <summary>
        /// Starts empty and is replaced in OnParametersSet, which the framework calls before the
        /// first render.
        /// </summary>
        private List<DropdownItem> Data { get; set; } = new List<DropdownItem>();
    }
}
