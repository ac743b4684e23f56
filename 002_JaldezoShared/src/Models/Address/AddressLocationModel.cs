/*
 * A geographic point as latitude and longitude, with an optional formatted address string.
 */
namespace Jaldezo.Shared.Models.Address;

public class AddressLocationModel
{
	public double Latitude { get; set; }
	public double Longitude { get; set; }
	public string? FormattedAddress { get; set; }
}
