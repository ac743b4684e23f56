/*
 * Zip code reference entity with city, state, classification, and optional coordinates and
 * population. Code is a string, so leading zeros survive, and Latitude and Longitude are decimal,
 * stored without binary floating-point rounding.
 */
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

public class Zipcode : IBaseEntity<string>
{
	public string    Id             { get; set; }
	public DateTime  DateCreatedUtc { get; set; }
	public DateTime? DateDeletedUtc { get; set; }
	public bool      IsActive       { get; set; }
	public string    Code           { get; set; }
	public string    City           { get; set; }
	public string    State          { get; set; }
	public decimal?   Latitude       { get; set; }
	public decimal?   Longitude      { get; set; }
	public string    Classification { get; set; }
	public int?      Population     { get; set; }
}
