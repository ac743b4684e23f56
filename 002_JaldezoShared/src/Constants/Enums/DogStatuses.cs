/*
 * Turns each distinct DogStatus value into a dropdown item named by its enum member name; Distinct
 * keeps a value that has two names from appearing twice.
 */
using Jaldezo.Shared.Constants.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Enums;

public static class DogStatuses
{
    public static List<DropdownItem<DogStatus>> DogStatusesList =>
        Enum.GetValues(typeof(DogStatus)).Cast<DogStatus>().Distinct().Select(m => new DropdownItem<DogStatus>
        {
            Name = m.ToString(),
            Value = m,
        }).ToList();
}
