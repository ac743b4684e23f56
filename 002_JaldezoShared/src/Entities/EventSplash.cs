/*
 * One splash of an event, holding two judge ids, its date, type, number, capacity and visibility
 * flags. The string links go to the parent splash, an additional splash and a division. The OLD_
 * integer ids sit beside the string ids, and of these only OLD_EventSplashId is non-nullable.
 */
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

/// <summary>
/// One round of an event.
/// </summary>
public class EventSplash : IBaseEntity<string>
{
	// IBaseEntity
	public string Id       { get; set; }
	public bool   IsActive { get; set; }

	public string     EventId      { get; set; }
	public string     JudgeOneId   { get; set; }
	public string     JudgeTwoId   { get; set; }
	public DateTime   SplashDate   { get; set; }
	public SplashType SplashType   { get; set; }
	public int?       SplashNumber { get; set; }
	public int?       Capacity     { get; set; }
	public string     Label        { get; set; }
	public string     Notes        { get; set; }
	/// <summary>
	/// A null flag is kept distinct from false, so callers must decide how to treat null.
	/// </summary>
	public bool?      HideFromReg  { get; set; }
	public bool?      HideScores   { get; set; }

	public string AdditionalEventSplashId { get; set; }
	public string DivisionId              { get; set; }
	public string ParentSplashId          { get; set; }
	public bool?  Veteran                 { get; set; }

	public int  OLD_EventSplashId  { get; set; }
	public int? OLD_EventId        { get; set; }
	public int? OLD_JudgeId        { get; set; }
	public int? OLD_Judge2Id       { get; set; }
	public int? OLD_ParentSplashId { get; set; }
	public int? OLD_DivisionId     { get; set; }
}
