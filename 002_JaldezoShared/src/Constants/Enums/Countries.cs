/*
 * Builds a fresh two-entry country dropdown list, United States then Canada, on every read of
 * CountriesList, so a caller can change its copy without affecting later reads.
 */
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Constants.Enums;

public static class Countries
{
    public static List<DropdownItem<Country>> CountriesList =>
        [
            new()
            {
                Value = Country.US, Name = "United States"
            },
            new()
            {
                Value = Country.CA, Name = "Canada"
            }
        ];
}
