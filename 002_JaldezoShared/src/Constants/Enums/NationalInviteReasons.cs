/*
 * Builds dropdown items for every NationalInviteReason labelled through GetDisplayAttribute, then
 * drops None and Breed after projection, so those two values can never be picked from this list.
 */
using System.Linq;
using Agilx.Extensions;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Enums;

public class NationalInviteReasons
{
	public static List<DropdownItem<NationalInviteReason>> NationalInviteReasonsList =>
			Enum.GetValues(typeof(NationalInviteReason)).Cast<NationalInviteReason>()
					.Select(m => new DropdownItem<NationalInviteReason>
					{
						Name = m.GetDisplayAttribute(), Value = m
					}).Where(m => m.Value != NationalInviteReason.None && m.Value != NationalInviteReason.Breed)
					.ToList();
}
