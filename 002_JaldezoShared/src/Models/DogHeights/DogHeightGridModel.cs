/*
 * Height grid row: value, verified and active flags, creation time in UTC, judge, event and last
 * editor.
 */
namespace Jaldezo.Shared.Models.DogHeights;

public class DogHeightGridModel
{
	public string Id { get; set; }
	public bool IsActive { get; set; }
	public decimal Height { get; set; }
	public bool Verified { get; set; }
	public DateTime DateCreatedUtc { get; set; }
	public string JudgeName { get; set; }
	public string EventName { get; set; }
	public string LastModifiedBy { get; set; }
}
