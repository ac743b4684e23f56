/*
 * One event row for the report grid, like the event grid row but with a season year and no overlap
 * result.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Events;

public class EventReportGridModel
{
    public string? Id { get; set; }
    public bool IsActive { get; set; }
    public string? Name { get; set; }
    public int? SeasonYear { get; set; }
    public DateOnly? StartDate { get; set; }
    public DateOnly? EndDate { get; set; }
    public string? SecretaryName { get; set; }
    public string? SecretaryId { get; set; }
    public string? FacilityName { get; set; }
    public string? FacilityId { get; set; }
    public EventStatus? Status { get; set; }
    public int Splashes { get; set; }
    public string Location { get; set; } = null!;
    /// <summary>
    /// Non-nullable with no initializer, so it is null until assigned, as Location also is despite
    /// its null!.
    /// </summary>
    public string LocationWithAddress { get; set; }
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
    public double Distance { get; set; }
    public string? PrimaryPhotoUrl { get; set; }
}
