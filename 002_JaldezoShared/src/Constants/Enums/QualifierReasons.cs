/*
 * Builds a dropdown list of every QualifierReason value with its display name, in Enum.GetValues
 * order. Without Distinct, members sharing a number each add an item.
 */
using Agilx.Extensions;
using Jaldezo.Shared.Models.Generic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jaldezo.Shared.Constants.Enums
{
    public class QualifierReasons
    {
        public static List<DropdownItem<QualifierReason>> QualifierReasonsList => Enum.GetValues(typeof(QualifierReason)).Cast<QualifierReason>().Select(m => new DropdownItem<QualifierReason>
        {
            Name = m.GetDisplayAttribute(),
            Value = m
        }).ToList();
    }
}
