namespace Jaldezo.Shared.Models.Facilities;

/// <summary>
/// A file of a facility, marked when entrants must have it to register.
/// </summary>
public class FacilityFileEditModel
{
    public string Id { get; set; }
    public string FacilityId { get; set; }
    public string Name { get; set; }
    public bool IsRequiredForRegistration { get; set; }
    public string UploadedFileId { get; set; }
    public string Url { get; set; }
    public string OriginalFileName { get; set; }
    public long? FileSize { get; set; }
    public DateTime? DateCreatedUtc { get; set; }
}
