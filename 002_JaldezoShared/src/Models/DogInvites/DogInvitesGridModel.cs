/*
 * One invite row for a dog. It holds splash type, season, division, class, event, reason text, and
 * the required and achieved splash counts.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.DogInvites;

public class DogInvitesGridModel
{
	public string Id { get; set; }
	public SplashType SplashType { get; set; }
	public int Season { get; set; }
	public string DivisionName { get; set; }
	public string OtherReason { get; set; }
	public string Class { get; set; }
	public DateTime? DateEarned { get; set; }
	public string EventName { get; set; }
	public NationalInviteReason Reason { get; set; }
	public int SplashesRequired { get; set; }
	public int SplashCount { get; set; }
}
