/*
 * One change of a dog's class, holding old and new height, event, changer and date. It also
 * carries the dog's name, birth date and breed, an optional judge, and the dog's height rows for
 * display.
 */
using Jaldezo.Shared.Models.DogHeights;

namespace Jaldezo.Shared.Models.ClassChanges;

public class ClassChangeEditModel
{
	public string Id { get; set; }
	public int JaldezoId { get; set; }
	public string Event { get; set; }
	public string ChangedBy { get; set; }
	public decimal OldHeight { get; set; }
	public decimal NewHeight { get; set; }
	public string CurrentClass { get; set; }
	public DateOnly DateChanged { get; set; }

	public string? JudgeName { get; set; }
	public string DogName { get; set; }
	public DateOnly Dob { get; set; }
	public string DogBreed { get; set; } 

	public List<DogHeightGridModel> DogHeights { get; set; }
}
