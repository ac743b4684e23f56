/*
 * Builds a dropdown list from every PaymentSourceType value, named by GetDisplayAttribute.
 * Enum.GetValues returns one entry per member name, so Distinct keeps one item where two names
 * share a number.
 */
using Jaldezo.Shared.Models.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using Agilx.Extensions;

namespace Jaldezo.Shared.Constants.Enums
{
    public static class PaymentSourceTypes
    {
        public static List<DropdownItem<PaymentSourceType>> PaymentSourceTypesList => Enum.GetValues(typeof(PaymentSourceType)).Cast<PaymentSourceType>().Distinct().Select(m => new DropdownItem<PaymentSourceType>
        {
            Name = m.GetDisplayAttribute(),
            Value = m
        }).ToList();
    }
}
