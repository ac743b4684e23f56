namespace Jaldezo.Shared.Models.FacilityImages;

/// <summary>
/// Read-only row for a facility image.
/// </summary>
public class FacilityImageGridModel
{
    public string Id { get; set; }
    public string ImageId { get; set; }
    public string Url { get; set; }
    public string OriginalFileName { get; set; }
    public int Order { get; set; }
    public bool PrimaryImage { get; set; }
}
