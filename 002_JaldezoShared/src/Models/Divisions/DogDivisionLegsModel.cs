/*
 * One division row for a dog: splash type, division name, start and end measurement, order, and a
 * nullable leg count.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Divisions;

public class DogDivisionLegsModel
{
	public SplashType SplashType { get; set; }
	public string Division { get; set; }
	public decimal? StartMeasurement { get; set; }
	public decimal? EndMeasurement { get; set; }
	public int? Order { get; set; }
	public int? Legs { get; set; }
}
