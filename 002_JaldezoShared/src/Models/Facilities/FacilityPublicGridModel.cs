using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Facilities;

/// <summary>
/// Facility as the public facilities page lists and maps it.
/// </summary>
public class FacilityPublicGridModel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Location { get; set; }
    public LocationType LocationType { get; set; }
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
    public int NumberOfEvents { get; set; }
    public string PrimaryPhotoUrl { get; set; }
}
