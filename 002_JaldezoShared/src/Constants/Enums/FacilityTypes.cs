/*
 * Offers two facility choices: Mobile is shown with the custom label "Mobile Dock", while Regular
 * uses its member name from ToString.
 */
using Jaldezo.Shared.Constants.Enums;
using System.Collections.Generic;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Enums;

public static class FacilityTypes
{
	public static List<DropdownItem<FacilityType>> FacilityTypesList =>
		[
			new DropdownItem<FacilityType>
			{
				Value = FacilityType.Mobile, Name = "Mobile Dock"
			},
			new DropdownItem<FacilityType>
			{
				Value = FacilityType.Regular, Name = FacilityType.Regular.ToString()
			}
		];
}
