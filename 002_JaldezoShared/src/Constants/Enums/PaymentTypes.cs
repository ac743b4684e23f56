/*
 * Builds a dropdown list of every PaymentType value with its display name. Distinct keeps one item
 * where member names share a number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilx.Extensions;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Enums
{
    public static class PaymentTypes
    {
        public static List<DropdownItem<PaymentType>> EventStatusesList => Enum.GetValues(typeof(PaymentType)).Cast<PaymentType>().Distinct().Select(m => new DropdownItem<PaymentType>
        {
            Name = m.GetDisplayAttribute(),
            Value = m
        }).ToList();
    }
}
