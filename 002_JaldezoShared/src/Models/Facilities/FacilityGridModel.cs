/*
 * One row of the facilities grid: identity, secretary, location, type and how many events it has
 * held.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Facilities;

/// <summary>
/// Row of the facilities grid.
/// </summary>
public class FacilityGridModel
{
    public string Id { get; set; }
    public bool IsActive { get; set; }
    public string? Name { get; set; }
    public string SecretaryId { get; set; }
    public string? SecretaryName { get; set; }
    public string? City { get; set; }
    public string State { get; set; }
    public Country Country { get; set; }
    public FacilityType FacilityType { get; set; }
    public int EventCount { get; set; }
}
