/*
 * Selects divisions for the dog with this id.
 */
namespace Jaldezo.Shared.Models.Divisions;

public class DogDivisionFilterModel
{
	public string DogId { get; set; }
}
