/*
 * Maps every EventRegistrationType value, in the order Enum.GetValues returns them (sorted by
 * underlying value), to a dropdown item labelled with the member name from ToString.
 */
using Jaldezo.Shared.Constants.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Enums;

public static class EventRegistrationTypes
{
	public static List<DropdownItem<EventRegistrationType>> EventRegistrationTypesList =>
			Enum.GetValues(typeof(EventRegistrationType)).Cast<EventRegistrationType>().Select(m => new DropdownItem<EventRegistrationType>
			{
				Name = m.ToString(),
				Value = m
			}).ToList();
}
