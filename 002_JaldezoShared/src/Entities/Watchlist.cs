/*
 * Records a user's watch on an event or facility, with channel switches (Email, Sms) and
 * per-trigger notification switches. TargetType and ListType are free strings, and the entity
 * itself does not restrict which of the two target ids is set.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using GenericRepository.CoreInterfaces;
using Jaldezo.Shared.Entities.Base;

namespace Jaldezo.Shared.Entities;

public class Watchlist : IBaseEntity<string>
{
	public string Id { get; set; }

	public DateTime  DateCreatedUtc { get; set; }
	public DateTime? DateDeletedUtc { get; set; }


	public string              UserId { get; set; }
	public virtual ApplicationUser User   { get; set; }


	public string TargetEventId { get; set; }
	public virtual Event TargetEvent { get; set; }


	public string TargetFacilityId { get; set; }
	public virtual Facility TargetFacility { get; set; }


	public string TargetType { get; set; }

	/// <summary>
	/// Every notification flag starts true through its initializer, so a new watch opts into all
	/// notifications until one is turned off.
	/// </summary>
	[DefaultValue(true)]
	public bool Email { get; set; } = true;
	[DefaultValue(true)]
	public bool Sms { get; set; } = true;
	[DefaultValue(true)]
	public bool NotifyOnUpdate { get; set; } = true;
	[DefaultValue(true)]
	public bool NotifyWhenRegistrationOpens { get; set; } = true;
	[DefaultValue(true)]
	public bool NotifyPriorToEventStart { get; set; } = true;
	[DefaultValue(true)]
	public bool NotifyWhenEventIsApprovedUnderFacility { get; set; } = true;
	
	public string ListType { get; set; }

	/// <summary>
	/// ListEmail is nullable, unlike Email, so it can also be left unset.
	/// </summary>
	public bool? ListEmail { get; set; }

	public int  OLD_WatchListId { get; set; }
	public int? OLD_UserId      { get; set; }
	public int? OLD_TargetId    { get; set; }
}
