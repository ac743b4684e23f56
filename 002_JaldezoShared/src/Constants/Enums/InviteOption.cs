/*
 * Explicit numbers 0 to 3; InviteEarly and EarlyInvite are separate values, not aliases.
 */
namespace Jaldezo.Shared.Constants.Enums;

public enum InviteOption
{
   NoInvite = 0,
   InviteEarly = 1,
   InviteOnly = 2,
   EarlyInvite = 3
}
