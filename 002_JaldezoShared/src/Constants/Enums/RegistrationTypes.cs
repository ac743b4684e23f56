/*
 * Builds a dropdown list of RegistrationType values named by their member names rather than
 * display attributes. The list is sorted alphabetically by that name, so its order does not follow
 * the numeric values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilx.Extensions;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Enums
{
    public static class RegistrationTypes
    {
        public static List<DropdownItem<RegistrationType>> RegistrationTypesList => Enum.GetValues(typeof(RegistrationType)).Cast<RegistrationType>()
            .Select(m => new DropdownItem<RegistrationType>
            {
                Name = m.ToString(),
                Value = m
            })
            .OrderBy(m => m.Name).ToList();
    }
}
