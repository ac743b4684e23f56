using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.FacilityImages;

namespace Jaldezo.Shared.Models.Facilities;

/// <summary>
/// Facility edit form, also read by the public facility and event pages and by checkout for the
/// facility's own payment credentials.
/// </summary>
public class FacilityEditModel
{
    public string Id { get; set; }
    public bool IsActive { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public FacilityType FacilityType { get; set; }
    public LocationType LocationType { get; set; }
    public string SecretaryId { get; set; }
    public string SecretaryPhone { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Website { get; set; }

    public string Address1 { get; set; }
    public string AdditionalAddressInfo { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public Country Country { get; set; }
    public string Location { get; set; }
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }

    public string LogoId { get; set; }
    public string LogoUrl { get; set; }
    public string OriginalFileName { get; set; }
    public List<FacilityImageGridModel> FacilityImages { get; set; }

    /// <summary>
    /// Optional payment credentials of the facility: PayPal, and Square's AppId, Token and LocId.
    /// The edit form sets PaypalApikey; checkout reads PaypalClientId.
    /// </summary>
    public string PaypalApikey { get; set; }
    public string PaypalClientId { get; set; }
    public string AppId { get; set; }
    public string Token { get; set; }
    public string LocId { get; set; }
}
