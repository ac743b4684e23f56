namespace Jaldezo.Shared.Models.ClassChanges;

/// <summary>
/// Class change awaiting review; JaldezoId may be absent.
/// </summary>
public class PendingClassChangeGridModel
{
	public string Id { get; set; }
	public int? JaldezoId { get; set; }
	public string DogName { get; set; }
	public string CurrentClass { get; set; }
	public decimal OldHeight { get; set; }
	public decimal NewHeight { get; set; }
	public string Event { get; set; }
	public DateOnly DateChanged { get; set; }
	public string ChangedBy { get; set; }
}
