/*
 * A season year with optional start and end dates, its championship and junior championship
 * events, a current-season flag, and the minimum jump count for a nationals invite in each splash
 * type.
 */
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// Season with its dates, championship events and the jump counts needed for a nationals invite.
/// </summary>
public class Season : IBaseEntity<string>
{
	// IBaseEntity
	public string Id       { get; set; }
	public bool   IsActive { get; set; }

	public int       SeasonYear            { get; set; }
	public DateTime? StartDate             { get; set; }
	public DateTime? EndDate               { get; set; }
	public string    ChampionshipEventId   { get; set; }
	public string    JrChampionshipEventId { get; set; }
	public bool      CurrentSeason         { get; set; }

	/// <summary>
	/// There is one minimum per splash type: distance jump, hydro dash and air retrieve.
	/// </summary>
	public int DistanceJumpMinimumJumpCountForNationalsInvite { get; set; }
	public int HydroDashMinimumJumpCountForNationalsInvite    { get; set; }
	public int AirRetrieveMinimumJumpCountForNationalsInvite  { get; set; }

	public int  OLD_SeasonId              { get; set; }
	public int? OLD_ChampionshipEventId   { get; set; }
	public int? OLD_JrChampionshipEventId { get; set; }
}
