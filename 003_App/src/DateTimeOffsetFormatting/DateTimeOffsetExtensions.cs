/*
 * Formats DateTimeOffset values with the invariant culture, either after converting them into a
 * named system time zone or after moving them to a fixed offset in minutes. Two relative-time
 * methods sort a value by whole 24-hour periods between it and now, then either build a count
 * string or format through the matching helper: one takes a minute offset, the other a time zone
 * id.
 */
using System;
using System.Globalization;

namespace DateTimeOffsetFormatting {

	internal static class DateTimeOffsetExtensions {
		public static string FormatInTimeZone(
			this System.DateTimeOffset value,
			string timeZoneId,
			string format
		) => ConvertToTimeZone(value, timeZoneId).ToString(format, CultureInfo.InvariantCulture);
		public static string FormatShiftedByMinutes(
			this System.DateTimeOffset value,
			int offsetMinutes,
			string format
		) => ShiftByMinutes(value, offsetMinutes).ToString(format, CultureInfo.InvariantCulture);
		/// <summary>
		/// An unknown id makes FindSystemTimeZoneById throw TimeZoneNotFoundException; the instant
		/// is kept and only the offset changes.
		/// </summary>
		public static System.DateTimeOffset ConvertToTimeZone(this System.DateTimeOffset value, string timeZoneId) => TimeZoneInfo.ConvertTime(value, TimeZoneInfo.FindSystemTimeZoneById(timeZoneId));
		/// <summary>
		/// For example, 330 gives an offset of +05:30; ToOffset throws if the offset is beyond ±14
		/// hours.
		/// </summary>
		public static System.DateTimeOffset ShiftByMinutes(this System.DateTimeOffset value, int offsetMinutes) => value.ToOffset(new TimeSpan(0, offsetMinutes, 0));
		public static string ToRelativeTime(
			this System.DateTimeOffset value,
			bool includeAt,
			int offsetMinutes
		) {
			string result = null;
			// Subtracting UTC times counts elapsed 24-hour periods, not calendar days, and the
			// cast truncates toward zero: 1.9 days ago gives 1, and 0.5 days ahead gives 0.
			int days = (int)(System.DateTimeOffset.Now.UtcDateTime - value.UtcDateTime).TotalDays;
			if( days< -1) {
				string prefix = "in ";
				// For example, 3.2 days ahead gives -3, so the result is "in 3 days".
				int count = -days;
				result = prefix
					+ count.ToString()
					+ " days";
			} else if( days== -1) {
				// The quoted format yields the literal word, so the shift does not change this
				// text.
				result = value.FormatShiftedByMinutes (offsetMinutes, "'Tomorrow'") + " ";
			} else if( days== 0) {
				result = value.FormatShiftedByMinutes (offsetMinutes, "'Today'") + (includeAt ? "[ at ]" : "");
			} else if( days== 1) {
				result = value.FormatShiftedByMinutes (offsetMinutes, "'Yesterday'") + " ";
			} else if( days< 7) {
				result = days.ToString() + "on ";
			} else {
				result = value.FormatShiftedByMinutes(offsetMinutes, "L LT");
			}
			return result;
		}
		public static string ToRelativeTimeWithFormat(
			this System.DateTimeOffset value,
			bool includeAt,
			string timeZoneId
		) {
			string result = null;
			// Days are counted as in ToRelativeTime; only the time zone conversion used for
			// formatting differs.
			int days = (int)(System.DateTimeOffset.Now.UtcDateTime - value.UtcDateTime).TotalDays;
			if( days< -1) {
				string prefix = "in ";
				int count = -days;
				result = prefix
					+ count.ToString()
					+ " days";
			} else if( days== -1) {
				result = value.FormatInTimeZone (timeZoneId, "'Tomorrow'") + " ";
			} else if( days== 0) {
				result = value.FormatInTimeZone (timeZoneId, "'Today'") + (includeAt ? "[ at ]" : "");
			} else if( days== 1) {
				result = value.FormatInTimeZone (timeZoneId, "'Yesterday'") + " ";
			} else if( days< 7) {
				result = days.ToString() + "on ";
			} else {
				result = value.FormatInTimeZone(timeZoneId, "L LT");
			}
			return result;
		}
		/// <summary>
		/// The result is year * 100 + month in value's own offset, with no shift applied. For
		/// example, March 2024 gives 202403.
		/// </summary>
		public static int ToYearMonthKey(this System.DateTimeOffset value) => value.Year * 100 + value.Month;
	}
}
