namespace Jaldezo.Shared.Models.FacilityImages;

/// <summary>
/// Form model for one image of a facility.
/// </summary>
public class FacilityImageEditModel
{
    public string Id { get; set; }
    public string FacilityId { get; set; }
    public string ImageId { get; set; }
    public string Url { get; set; }
    public string OriginalFileName { get; set; }
    public int Order { get; set; }
    public bool PrimaryImage { get; set; }
}
