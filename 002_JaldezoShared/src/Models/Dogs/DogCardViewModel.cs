/*
 * Display data for one dog card: identity, breed, class and owner, separate qualified and
 * nationals-invite flags for distance jump, air retrieve and hydro dash, and season splash counts
 * and payment. It carries the same fields as DogGridModel, with PrimaryImageUrl added and
 * InitialPreRegSplashes left out.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.Dogs;

public class DogCardViewModel
{
    public string? Id { get; set; }
    public string? CallName { get; set; }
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
    /// Splash counts and TotalPaid are nullable, so a missing figure stays distinct from zero.
    /// </summary>
    public int? PreRegSplashes { get; set; }
    public int? OnSiteSplashes { get; set; }
    public decimal? TotalPaid { get; set; }
    public string? PrimaryImageUrl { get; set; }
}
