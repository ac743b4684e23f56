using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// A dog with its names, birth date, breed and status.
/// </summary>
public class Dog : IBaseEntity<string>
{
	// IBaseEntity
	public string Id { get; set; }

	public string    CallName  { get; set; }
	public string    FullName  { get; set; }
	public DateOnly  Dob       { get; set; }
	public string    Sex       { get; set; }
	public string    DogNotes  { get; set; }
	public string    BreedId   { get; set; }
	public DogStatus DogStatus { get; set; }
}
