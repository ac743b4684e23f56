/*
 * Row shape for dog grids. It carries the identity, per-splash-type qualification flags, owner and
 * season fields, and it is reused as the dog list of RegisterEventModel and
 * EventRegistrationInformation.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Dogs;

public class DogGridModel
{
    /// <summary>
    /// Both properties are nullable and start as null, because the null! initializer only silences
    /// the compiler.
    /// </summary>
    public string? Id { get; set; } = null!;
    public string? CallName { get; set; } = null!;
    public string? Breed { get; set; }
    public bool Qualified { get; set; }
    public bool NationalsInviteDistanceJump { get; set; }
    public bool NationalsInviteAirRetrieve { get; set; }
    public bool NationalsInviteHydroDash { get; set; }
    public bool QualifiedDistanceJump { get; set; }
    public bool QualifiedAirRetrieve { get; set; }
    public bool QualifiedHydroDash { get; set; }
    public string? Class { get; set; }
    public bool VerifiedHeight { get; set; }
    public string? Owner { get; set; }
    public string? OwnerId { get; set; }
    public DogStatus Status { get; set; }
    public DateOnly Dob { get; set; }
    public string? Sex { get; set; }
    public int JaldezoNumber { get; set; }
    public int Season { get; set; }
    /// <summary>
    /// Kept apart from PreRegSplashes so that one row can hold two different pre-registration
    /// counts.
    /// </summary>
    public int? InitialPreRegSplashes { get; set; }   
    public int? PreRegSplashes { get; set; }
    public int? OnSiteSplashes { get; set; }
    public decimal? TotalPaid { get; set; }    
}
