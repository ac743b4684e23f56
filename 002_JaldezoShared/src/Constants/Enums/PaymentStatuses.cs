/*
 * Builds a dropdown list of every PaymentStatus value with its display name. Distinct keeps one
 * item where several member names share a number.
 */
using Agilx.Extensions;
using Jaldezo.Shared.Models.Generic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jaldezo.Shared.Constants.Enums
{
    public static class PaymentStatuses
    {
        public static List<DropdownItem<PaymentStatus>> EventStatusesList => Enum.GetValues(typeof(PaymentStatus)).Cast<PaymentStatus>().Distinct().Select(m => new DropdownItem<PaymentStatus>
        {
            Name = m.GetDisplayAttribute(),
            Value = m
        }).ToList();
    }
}
