/*
 * Lists every DogOwnerType value in Enum.GetValues order, labelled with its GetDisplayAttribute
 * text; the expression body rebuilds the list on each read.
 */
using System;
using System.Linq;
using Agilx.Extensions;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Enums;

public static class DogOwnerTypes
{
	public static List<DropdownItem<DogOwnerType>> DogOwnerTypesList =>
			Enum.GetValues(typeof(DogOwnerType)).Cast<DogOwnerType>().Select(m => new DropdownItem<DogOwnerType>
			{
				Name = m.GetDisplayAttribute(),
				Value = m
			}).ToList();
}
