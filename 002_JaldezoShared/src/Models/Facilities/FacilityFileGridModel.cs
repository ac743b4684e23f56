namespace Jaldezo.Shared.Models.Facilities;

/// <summary>
/// Row of a facility's files grid.
/// </summary>
public class FacilityFileGridModel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Url { get; set; }
    public long? FileSize { get; set; }
    public bool IsRequiredForRegistration { get; set; }
}
