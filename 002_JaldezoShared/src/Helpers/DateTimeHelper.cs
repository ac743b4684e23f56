/*
 * Static calendar helpers. They test for week, two-week, month and quarter starts, step a date
 * forward or back to a weekday or period end, round on ticks, and combine two UTC instants so a
 * local wall-clock time holds across a daylight-saving change.
 */
namespace Jaldezo.Shared.Helpers;

public static class DateTimeHelper
{
	public static bool IsStartOfWeek(DateTime dateToCheck)
	{
		return dateToCheck.Date.DayOfWeek == DayOfWeek.Sunday;
	}

	public static DateTime GetNextWeekEnd(DateTime input)
	{
		// Always advances at least one day, so a Saturday input yields the following Saturday; the
		// time of day is kept.
		for (var i = 1; i < 8; i++)
		{
			input = input.AddDays(1);
			if (input.Date.DayOfWeek == DayOfWeek.Saturday)
				break;
		}

		return input;
	}

	public static bool IsStartOfBiWeek(DateTime dateToCheck, DateTime startDate)
	{
		// The anchor is the first Sunday strictly after startDate, so a Sunday moves a full week.
		// The method is true when dateToCheck is 1, 15, 29… days after it; earlier dates give
		// negative remainders.
		for (var i = 1; i < 8; i++)
		{
			startDate = startDate.AddDays(1);
			if (startDate.Date.DayOfWeek == DayOfWeek.Sunday)
				break;
		}

		var days = (dateToCheck.Date - startDate.Date).TotalDays;
		return (days % 14 == 1 || days == 1);
	}

	public static DateTime GetEndOfNextBiWeek(DateTime input, DateTime startDate)
	{
		for (var i = 1; i < 8; i++)
		{
			startDate = startDate.AddDays(1);
			if (startDate.Date.DayOfWeek == DayOfWeek.Sunday)
				break;
		}

		// Only days 1 to 13 ahead are checked for a multiple of 14 from the anchor Sunday. If
		// input already sits on one, nothing matches and input plus 13 days is returned.
		for (var i = 1; i < 14; i++)
		{
			input = input.AddDays(1);
			if ((input.Date - startDate.Date).TotalDays % 14 == 0)
				break;
		}

		return input;
	}

	public static bool IsStartOfMonth(DateTime dateToCheck)
	{
		return dateToCheck.Date.Day == 1;
	}

	public static bool IsEndOfMonth(DateTime dateToCheck)
	{
		return dateToCheck.Day == DateTime.DaysInMonth(dateToCheck.Year, dateToCheck.Month);
	}

	public static DateTime GetEndOfNextMonth(DateTime input)
	{
		var daysInMonth = DateTime.DaysInMonth(input.Year, input.Month);
		// Rebuilds the last day of the input's own month and drops milliseconds; the result's Kind
		// is Unspecified.
		return new DateTime(input.Year, input.Month, daysInMonth, input.Hour, input.Minute, input.Second);
	}

	public static bool IsStartOfQuarter(DateTime dateToCheck)
	{
		var date = dateToCheck.Date;
		if (date.Day != 1)
		{
			return false;
		}

		var month = dateToCheck.Month;

		switch (month)
		{
			case (1):
			case (4):
			case (7):
			case (10):
				return true;
			default:
				return false;
		}
	}

	public static DateTime GetNextOccurrenceOf(DateTime input, DayOfWeek day)
	{
		while (input.DayOfWeek != day)
		{
			input = input.AddDays(1);
		}

		return input;
	}

	public static DateTime GetLastOccurrenceOf(DateTime input, DayOfWeek day)
	{
		while (input.DayOfWeek != day)
		{
			input = input.AddDays(-1);
		}

		return input;
	}

	public static DateTime RoundToNearest(DateTime date, TimeSpan timePart)
	{
		var remainder = date.Ticks % timePart.Ticks;
		// Exact halves round down. With a 15-minute span, a 7.5-minute remainder goes down and an
		// 8-minute one goes up. A zero span throws DivideByZeroException.
		var add = remainder > timePart.Ticks / 2 ? timePart.Ticks : 0;
		return new DateTime(date.Ticks + add - remainder, date.Kind);
	}

	public static DateTime? GetTimeOfUtcDateUsingUtcDateInTimezone(DateTime? from, DateTime? to, TimeZoneInfo timeZone)
	{
		if (!from.HasValue || !to.HasValue)
			return null;

		return GetTimeOfUtcDateUsingUtcDateInTimezone(from.Value, to.Value, timeZone);
	}

	public static DateTime GetTimeOfUtcDateUsingUtcDateInTimezone(DateTime from, DateTime to, TimeZoneInfo timeZone)
	{
		var periodStartDate = TimeZoneInfo.ConvertTimeFromUtc(from, timeZone);
		var inDaylightSavingsOnStart = periodStartDate.IsDaylightSavingTime();
		var periodEndDate = TimeZoneInfo.ConvertTimeFromUtc(to, timeZone);
		var inDaylightSavingsOnEnd = periodEndDate.IsDaylightSavingTime();

		//get time to use in the period
		if (inDaylightSavingsOnStart && !inDaylightSavingsOnEnd)
			return to.Date.Add(from.TimeOfDay).AddHours(1);
		if (!inDaylightSavingsOnStart && inDaylightSavingsOnEnd)
			return to.Date.Add(from.TimeOfDay).AddHours(-1);

		return to.Date.Add(from.TimeOfDay);
	}

}
