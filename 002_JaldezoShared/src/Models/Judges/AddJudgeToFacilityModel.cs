namespace Jaldezo.Shared.Models.Judges;

/// <summary>
/// Adds the given judges to one facility.
/// </summary>
public class AddJudgeToFacilityModel
{
    public string FacilityId { get; set; }
    public List<string> JudgeIds { get; set; }
}
