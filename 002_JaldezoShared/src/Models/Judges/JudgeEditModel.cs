using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Judges;

/// <summary>
/// Judge form; a judge has one or more judge types and may work at several facilities.
/// </summary>
public class JudgeEditModel
{
    public string Id { get; set; }
    public bool IsActive { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string State { get; set; }
    public Country Country { get; set; }
    public List<string> JudgeTypeIds { get; set; } = new List<string>();
    public List<string> FacilityIds { get; set; } = new List<string>();
}
