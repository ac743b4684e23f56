/*
 * Builds a dropdown list of every SystemEmailStatus value with its display name. Without Distinct,
 * members sharing a number each add an item.
 */
using Agilx.Extensions;
using Jaldezo.Shared.Models.Generic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jaldezo.Shared.Constants.Enums
{
    public static class SystemEmailStatuses
    {
        public static List<DropdownItem<SystemEmailStatus>> EventStatusesList => Enum.GetValues(typeof(SystemEmailStatus)).Cast<SystemEmailStatus>().Select(m => new DropdownItem<SystemEmailStatus>
        {
            Name = m.GetDisplayAttribute(),
            Value = m
        }).ToList();
    }
}
