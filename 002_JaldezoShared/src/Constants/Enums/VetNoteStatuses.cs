/*
 * Builds a dropdown list of every VetNoteStatus value, named by ToString rather than a display
 * attribute, in Enum.GetValues order.
 */
using Agilx.Extensions;
using Jaldezo.Shared.Models.Generic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jaldezo.Shared.Constants.Enums
{
    public static class VetNoteStatuses
    {
        public static List<DropdownItem<VetNoteStatus>> VetNoteStatusesList => Enum.GetValues(typeof(VetNoteStatus)).Cast<VetNoteStatus>().Select(m => new DropdownItem<VetNoteStatus>
        {
            Name = m.ToString(),
            Value = m
        }).ToList();
    }
}
