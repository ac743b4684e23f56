/*
 * One breed grid row: id, active flag, name, abbreviation and an integer count.
 */
namespace Jaldezo.Shared.Models.Breeds;

public class BreedGridModel
{
	public string Id { get; set; }
	public bool IsActive { get; set; }
	public string BreedName { get; set; }
	public string BreedAb { get; set; }
	public int Count { get; set; }
}
