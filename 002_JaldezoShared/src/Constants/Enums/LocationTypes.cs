/*
 * Exposes Outdoors then Indoors as dropdown items whose labels come from each member's ToString
 * name, so renaming an enum member changes the shown text.
 */
using System.Collections.Generic;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Enums;

public static class LocationTypes
{
    public static List<DropdownItem<LocationType>> LocationsList =>
       [
            new DropdownItem<LocationType>
            {
                Value = LocationType.Outdoors, Name = LocationType.Outdoors.ToString()
            },
            new DropdownItem<LocationType>
            {
                Value = LocationType.Indoors, Name = LocationType.Indoors.ToString()
            }
        ];
}
