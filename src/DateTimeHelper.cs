/*
 * Formatting and conversion helpers for DateTime; the string forms follow the current culture's
 * short date and time patterns.
 */
namespace Helpers.Extensions
{
	using System;

	public static class DateTimeHelper
	{
		public static string ToShortDateTimeString(this DateTime dateTime)
		{
			return dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString();
		}

		public static string ToShortDateTimeString(this DateTime dateTime, string separator)
		{
			return dateTime.ToShortDateString() + separator + dateTime.ToShortTimeString();
		}

		public static DateTime ToUtc(this DateTime dateTime)
		{
			// Unspecified kinds are treated as local time.
			return dateTime.ToUniversalTime();
		}
	}
}
