/*
 * CST resolves the zone by its id on every read, throwing TimeZoneNotFoundException when the host
 * lacks it.
 */
namespace Jaldezo.Shared.Constants.Generic;

public static class TimeZones
{
	public static TimeZoneInfo CST => TimeZoneInfo.FindSystemTimeZoneById(Names.CST);

	public static class Names
	{
		public const string CST = "Central Standard Time";
	}
}
