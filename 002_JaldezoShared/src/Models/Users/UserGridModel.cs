/*
 * Flat row shape for the user grid, with tenant and facility names alongside contact fields.
 */
namespace Jaldezo.Shared.Models.Users;

public class UserGridModel
{
    public string? Id { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? PhoneNumber { get; set; }
    public string? Email { get; set; }
    public string? City { get; set; }
    public string? State { get; set; }
    public string? TenantName { get; set; }
    public string? AccountType { get; set; }
    public bool IsActive { get; set; }
    
    /// <summary>
    /// Both counts start at 0, not null, so an unset count shows as zero unless a caller assigns
    /// null.
    /// </summary>
    public int? EventCount { get; set; } = 0;
    public int? PendingEventsCount { get; set; } = 0;
    
    public string? FacilityId { get; set; }
    public string? FacilityName { get; set; }

    
}
