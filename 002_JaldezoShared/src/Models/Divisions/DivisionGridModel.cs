/*
 * Division grid row mirroring the entity: name, class, splash type, an optional start and end
 * measurement, and display order.
 */
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;

namespace Jaldezo.Shared.Models.Divisions;

public class DivisionGridModel
{
	public string Id { get; set; }
	public bool IsActive { get; set; }
	public string Name { get; set; }
	public string Class { get; set; }
	public SplashType Type { get; set; }
	public decimal? Start { get; set; }
	public decimal? End { get; set; }
	public int? Order { get; set; }
}
