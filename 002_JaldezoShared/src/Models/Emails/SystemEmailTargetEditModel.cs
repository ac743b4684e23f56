namespace Jaldezo.Shared.Models.Emails;

/// <summary>
/// One recipient of a system email: the address, name parts, and the facility linked by id and
/// name.
/// </summary>
public class SystemEmailTargetEditModel
{
    public string? EmailAddress { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? FacilityName { get; set; } = null!;
    public string? FacilityId { get; set; }
}
