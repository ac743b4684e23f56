/*
 * Supplies the three InviteOption choices with labels that spell out how each affects
 * registration: open to the public, early access by invite, or invite required. Each read of
 * InviteOptionsList builds a new list.
 */
using Jaldezo.Shared.Constants.Enums;
using System.Collections.Generic;
using Jaldezo.Shared.Models.Generic;

namespace Jaldezo.Shared.Constants.Enums;

public static class InviteOptions
{
    public static List<DropdownItem<InviteOption>> InviteOptionsList =>
        [
            new()
            {
                Value = InviteOption.NoInvite, Name = "No Invite - Registration Open to the Public"
            },
            new()
            {
                Value = InviteOption.InviteEarly, Name = "Early Registration Available by Invite"
            },
            new()
            {
                Value = InviteOption.InviteOnly, Name = "Invite Only - Invite Required for Registration"
            }
        ];
}
