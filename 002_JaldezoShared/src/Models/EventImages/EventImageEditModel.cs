/*
 * Edit form for one event image: the stored image id and URL, the owning event, the original file
 * name, a primary flag and the display order.
 */
namespace Jaldezo.Shared.Models.EventImages;

public class EventImageEditModel
{
    public string? Id { get; set; }
    public string? ImageId { get; set; }
    public string? Url { get; set; }
    public string? EventId { get; set; }
    public string? OriginalFileName { get; set; }
    public bool PrimaryImage { get; set; }
    public int Order { get; set; }
}
