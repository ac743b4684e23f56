using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.NationalInvites;

/// <summary>
/// Selects the jumps ranked for nationals invites: one jump type, class and division.
/// </summary>
public class NationalInviteSplashesFilter
{
    public SplashType SplashType { get; set; }
    public string Class { get; set; }
    public string DivisionId { get; set; }
}
