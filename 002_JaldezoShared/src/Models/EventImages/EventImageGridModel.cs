namespace Jaldezo.Shared.Models.EventImages;

/// <summary>
/// Grid row for an event image: URL, order, original name, primary flag, image id and description.
/// </summary>
public class EventImageGridModel
{
    public string? Id { get; set; }
    public string? Url { get; set; }
    public int Order { get; set; }
    public string? OriginalFileName { get; set; }
    public bool PrimaryImage { get; set; }
    public string? ImageId { get; set; }
    public string? Description { get; set; }
}
