/*
 * One dog image: stored image id, URL, original file name, primary flag and display order.
 */
namespace Jaldezo.Shared.Models.DogImages;

public class DogImageEditModel
{
	public string Id { get; set; }
	public string? ImageId { get; set; }
	public string? Url { get; set; }
	public string DogId { get; set; }
	public string? OriginalFileName { get; set; }
	public bool PrimaryImage { get; set; }
	public int Order { get; set; }
}
