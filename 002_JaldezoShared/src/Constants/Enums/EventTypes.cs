/*
 * Hand-written dropdown entries for nine EventType values, each with a descriptive label that
 * differs from the member name; the list is rebuilt on every read.
 */
using Jaldezo.Shared.Constants.Enums;
using System.Collections.Generic;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Enums;

public static class EventTypes
{
	public static List<DropdownItem<EventType>> EventTypesList =>
		[
			new DropdownItem<EventType>
			{
				// Entries appear in this written order, the labels are display text only, and an
				// EventType member not listed here never shows up in this dropdown.
				Value = EventType.Regular, Name = "Regular Event"
			},
			new DropdownItem<EventType>
			{
				Value = EventType.Qualifying, Name = "Qualifying Event (Qualifiers report enabled)"
			},
			new DropdownItem<EventType>
			{
				Value = EventType.ShowcaseQualifying, Name = "Showcase Qualifying Event (Qualifiers report enabled)"
			},
			new DropdownItem<EventType>
			{
				Value = EventType.Regional, Name = "Regional Event (Invitation Only)"
			},
			new DropdownItem<EventType>
			{
				Value = EventType.JuniorRegional, Name = "Junior Handlers Regional Event"
			},
			new DropdownItem<EventType>
			{
				Value = EventType.NationalChampionship, Name = "National Championship (Invitation Only)"
			},
			new DropdownItem<EventType>
			{
				Value = EventType.JuniorNationalChampionship, Name = "Jr Handler National Championship (Invitation Only)"
			},
			new DropdownItem<EventType>
			{
				Value = EventType.SpecialtyEvent, Name = "Specialty Event"
			},
			new DropdownItem<EventType>
			{
				Value = EventType.Hidden, Name = "Hidden Event (Unlisted)"
			}
		];
}
