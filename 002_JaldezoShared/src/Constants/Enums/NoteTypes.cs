/*
 * Builds a dropdown list of NoteType values, named by GetDisplayAttribute, in a fixed order.
 */
using System.Collections.Generic;
using Jaldezo.Shared.Models.Generic;
using Agilx.Extensions;

namespace Jaldezo.Shared.Constants.Enums
{
    public static class NoteTypes
    {
        /// <summary>
        /// Entries are written out by hand, so a NoteType member not listed here gets no item. A
        /// new list is built on each read.
        /// </summary>
        public static List<DropdownItem<NoteType>> NoteTypesList => new List<DropdownItem<NoteType>>
        {
            { new DropdownItem<NoteType> { Value = NoteType.VetNote, Name = NoteType.VetNote.GetDisplayAttribute() } },
            { new DropdownItem<NoteType> { Value = NoteType.DoctorNote, Name = NoteType.DoctorNote.GetDisplayAttribute() } },
            { new DropdownItem<NoteType> { Value = NoteType.Other, Name = NoteType.Other.GetDisplayAttribute() } },
        };
    }
}
