/*
 * Saves invites for a list of dog ids under one splash type and event, with an optional division.
 */
using Jaldezo.Shared.Constants.Enums;

namespace Jaldezo.Shared.Models.DogInvites;

public class SaveTop25DogInvites
{
	public List<string> DogIds { get; set; }
	public string? DivisionId { get; set; }
	public SplashType SplashType { get; set; }
	public string EventId { get; set; }
}
