/*
 * Class change grid row. Confirmed, ReviewedBy and DateReviewed are nullable, so a row can lack
 * any review outcome.
 */
namespace Jaldezo.Shared.Models.ClassChanges;

public class ClassChangeGridModel
{
	public string Id { get; set; }
	public int JaldezoId { get; set; }
	public string DogName { get; set; }
	public string CurrentClass { get; set; }
	public decimal OldHeight { get; set; }
	public decimal NewHeight { get; set; }
	public bool? Confirmed { get; set; }
	public string? ReviewedBy { get; set; }
	public DateOnly? DateReviewed { get; set; }
}
