using System;
using System.Linq;
using Agilx.Extensions;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Enums;

public static class EmailTargetTypes
{
	/// <summary>
	/// Includes every enum value once (a second name is not a second choice), labelled with its Display attribute text.
	/// </summary>
	public static List<DropdownItem<EmailTargetType>> EmailTargetTypesList =>
			Enum.GetValues(typeof(EmailTargetType)).Cast<EmailTargetType>().Distinct().Select(m => new DropdownItem<EmailTargetType>
			{
				Name = m.GetDisplayAttribute(),
				Value = m
			}).ToList();
}
