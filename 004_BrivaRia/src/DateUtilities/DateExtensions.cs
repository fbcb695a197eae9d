/*
 * Static date and time helpers for weekday codes, schedule computation, calendar periods, time
 * zone conversion and display text. NextScheduledTime walks forward day by day from a start date
 * and returns the first matching run time, using a fixed time of day, a repeating minute interval
 * or a sorted list of time slots. GetPeriodRange and GetAprox give the exact and the approximate
 * extent of a calendar period of a given kind. The formatting methods relabel values as UTC
 * through ToUtc before converting with ToTimeZone. No state is shared between calls, but
 * StartOfCurrentWeek and GetPeriodRange depend on the current culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RelativeTime;

namespace DateUtilities
{
    internal static class DateExtensions
    {
        /// <summary>
        /// Numbers weekdays from Sunday as 1 through Friday as 6; Saturday, and any value outside
        /// the enum, fall to the default and give 7.
        /// </summary>
        public static int ToIsoDayNumber(DayOfWeek dow)
        {
            switch (dow)
            {
                case DayOfWeek.Sunday: return 1;
                case DayOfWeek.Monday: return 2;
                case DayOfWeek.Tuesday: return 3;
                case DayOfWeek.Wednesday: return 4;
                case DayOfWeek.Thursday: return 5;
                case DayOfWeek.Friday: return 6;
                default: return 7;
            }
        }

        public static DayOfWeek ParseDayOfWeek(string s)
        {
               // Only the first two characters count, so "monday" and "mo" both give Monday. The
               // comparison is case sensitive, so "Mo" throws. An input shorter than two
               // characters throws from Substring before the switch is reached.
               switch(s.Substring(0,2).Trim())
            {
                case "su": return DayOfWeek.Sunday;
                case "mo": return DayOfWeek.Monday;
                case "tu": return DayOfWeek.Tuesday;
                case "we": return DayOfWeek.Wednesday;
                case "th": return DayOfWeek.Thursday;
                case "fr": return DayOfWeek.Friday;
                case "sa": return DayOfWeek.Saturday;

                default:
                    throw new Exception("Wrong exception code " + s + "for day of week");
            }
        }

        public static DateTime NextScheduledTime(DateTime now,
                int ival, int ioff, bool isRelative, DateTime fromDate,
                DateTime untilDate, SortedList<TimeSpan, TimeSpan> timeslots,
                DayOfWeek[] dows)
        {
            bool found = false;
            // With no weekdays the schedule is a single run at fromDate, which is returned only
            // while it is still in the future.
            if (dows == null)
            {
                if (fromDate <= now)
                {
                    return DateTime.MaxValue;
                }
                return fromDate;
            }

            if (untilDate != DateTime.MaxValue && untilDate < now)
            {
                return DateTime.MaxValue;
            }
     
            // The scan starts at midnight of today, or of fromDate's day when that lies ahead.
            // Each mode below adds the time of day to this midnight.
            DateTime next = now < fromDate ? fromDate.Date : now.Date;

            // Eight passes cover today plus the seven following days, so every weekday is visited
            // at least once and today's weekday twice. An empty or non-matching dows array runs
            // out the loop and throws at the end.
            for (int i = 0; i <= 7; i++)
            {
                foreach (DayOfWeek dow in dows)
                {
                    if (next.DayOfWeek == dow)
                    {
                        if (!isRelative)
                        {
                            // Absolute mode runs at the from date's time of day on each matching
                            // weekday, today only if that time has not passed yet.
                            next = next + fromDate.TimeOfDay;
                            // On later days the candidate is always at or after now. Only on today
                            // can a passed time leave found false.
                            found = next >= now;
                        }
                        // relative time
                        else if (ival > 0)
                        {
                            if (next.Date == now.Date)
                            {
                                var span = now.TimeOfDay;
                                // Worked example with now at 10:07 and ival 15: 607 + 15 = 622,
                                // minus 622 % 15 = 7, gives 615 minutes, which is 10:15. With ioff
                                // 5 the result is 10:20. Near midnight the sum can pass 1440
                                // minutes and spill into the next day, which the day check further
                                // down catches.
                                int mm = (int)span.TotalMinutes + ival; // compute the next target
                                mm -= mm % ival; // round down to a multiple of the interval
                                var date = next.Date;
                                next = date.AddMinutes(mm + ioff);
                            }
                            else
                            {
                                var date = next.Date;
                                // On a later day the first run is ival + ioff minutes after
                                // midnight, for example 00:20 for 15 and 5.
                                next = date.AddMinutes(ival + ioff);
                            }
                            found = true;
                        }
                        else // use the configured time slots
                        {
                            // on the current day start from now
                            if (next.Date == now.Date)
                            {
                                next = now;
                            }

                            // find the next available time slot if any
                            foreach (TimeSpan ts in timeslots.Keys)
                            {
                                // Keys of a SortedList are in ascending order, so the first match
                                // is the earliest remaining slot on that day; on a later day that
                                // may be a slot at midnight.
                                if (next.Date == now.Date ? ts > next.TimeOfDay : ts >= next.TimeOfDay)
                                {
                                        var date = next.Date;
                                        next = date.Add(ts);
                                        found = true;
                                        break; // found
                                    }
                            }
                        }

                        // stop past the end date
                        if (untilDate != DateTime.MaxValue && next > untilDate)
                        {
                            return DateTime.MaxValue;
                        }

                        // hit, return date
                        if (next.DayOfWeek == dow & found)
                        {
                            return next;
                        }

                        // reset to next day and keep going
                        if (next.DayOfWeek != dow)
                        {
                            var date = next.Date;
                            next = date.AddDays(-1);
                        }

                        found = false;
                        // Only the first matching entry of dows is used per day, so duplicate
                        // weekdays have no effect.
                        break;
                    }
                }

                var date0 = next.Date;
                next = date0.AddDays(+1);

                // stop past the end date
                if (untilDate != DateTime.MaxValue && next > untilDate)
                {
                    return DateTime.MaxValue;
                }
            }

            // Reached only when no candidate was found in the eight scanned days and untilDate did
            // not end the scan first.
            throw new Exception("56 days interval is too small... ");
        }

        public static DateTime StartOfCurrentWeek(this DateTime that)
        {
            var culture = CultureInfo.CurrentCulture;
            // Depends on CultureInfo.CurrentCulture, so the same date can give a Sunday or a
            // Monday start depending on the thread's culture.
            return StartOfWeek(that, culture);
        }

        public static DateTime StartOfWeek(this DateTime that, CultureInfo culture)
        {
            var firstDay = culture.DateTimeFormat.FirstDayOfWeek;
            DateTime targetTime = that.Date;
            // Steps back at most six days to the culture's first weekday. For example, a Wednesday
            // with Monday as the first day gives the Monday two days earlier, at midnight.
            while (targetTime.DayOfWeek != firstDay)
            {
                targetTime = targetTime.AddDays(-1);
            }

            return targetTime;
        }

        public static DateTime FirstOfMonth(this DateTime date)
        {
            // The constructor gives an Unspecified Kind whatever the Kind of the input was.
            return new DateTime(date.Year, date.Month, 1);
        }

        /// <summary>
        /// Returns the period of the given kind that contains now, shifted by plus whole periods
        /// (negative for earlier ones). End is the last whole second of the period, at 59 seconds.
        /// </summary>
        public static Timing.TimeRange GetPeriodRange(DateTime now, RetentionUnit.PeriodKind period, int plus = 0)
        {
            Timing.TimeRange due = new Timing.TimeRange();
            switch (period)
            {
                case RetentionUnit.PeriodKind.LastYear:
                    due.Start = new DateTime(now.Year, 1, 1, 0, 0, 0);
                    due.End = new DateTime(now.Year, 12, DateTime.DaysInMonth(now.Year, 12), 23, 59, 59);
                    due.Start = due.Start.AddYears(plus);
                    due.End = due.End.AddYears(plus);
                    break;
                case RetentionUnit.PeriodKind.LastSemester:
                    // (Month - 1) / 3 * 3 + 1 gives the first month of now's three-month block.
                    // For month 5 that is 4 / 3 * 3 + 1 = 4, so the range is April 1 to June 30.
                    due.Start = new DateTime(now.Year, (now.Month - 1) / 3 * 3 + 1, 1, 0, 0, 0);
                    due.End = new DateTime(now.Year, (now.Month - 1) / 3 * 3 + 3, DateTime.DaysInMonth(now.Year, (now.Month - 1) / 3 * 3 + 3), 23, 59, 59);
                    due.Start = due.Start.AddMonths(3 * plus);
                    // The end is shifted through the following day, so that month lengths come out
                    // right. A month ending on the 31st, moved one month on, becomes the 1st at
                    // 23:59:59, then the 1st of the month after, and one day back gives the last
                    // day of the shifted month. A plain AddMonths from a 28th would stop at the
                    // 28th.
                    due.End = due.End.AddDays(1).AddMonths(3 * plus).AddDays(-1);
                    break;
                case RetentionUnit.PeriodKind.LastMonth:
                    due.Start = new DateTime(now.Year, now.Month, 1, 0, 0, 0);
                    due.End = new DateTime(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month), 23, 59, 59);
                    due.Start = due.Start.AddMonths(plus);
                    due.End = due.End.AddDays(1).AddMonths(plus).AddDays(-1);
                    break;
                case RetentionUnit.PeriodKind.LastWeek:
                    // Inherits the culture dependence of StartOfCurrentWeek. The value is then
                    // rebuilt at midnight with an Unspecified Kind.
                    due.Start = StartOfCurrentWeek(now);
                    due.Start = new DateTime(due.Start.Year, due.Start.Month, due.Start.Day, 0, 0, 0);
                    due.End = due.Start.AddDays(6);
                    due.End = new DateTime(due.End.Year, due.End.Month, due.End.Day, 23, 59, 59);
                    due.Start = due.Start.AddDays(7 * plus);
                    due.End = due.End.AddDays(7 * plus);
                    break;
                case RetentionUnit.PeriodKind.LastDay:
                    due.Start = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                    due.End = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);
                    due.Start = due.Start.AddDays(plus);
                    due.End = due.End.AddDays(plus);
                    break;
                case RetentionUnit.PeriodKind.LastHour:
                    due.Start = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0);
                    due.End = new DateTime(now.Year, now.Month, now.Day, now.Hour, 59, 59);
                    due.Start = due.Start.AddHours(plus);
                    due.End = due.End.AddHours(plus);
                    break;
                case RetentionUnit.PeriodKind.Last30Minutes:
                    // Half-hour blocks: minute 0 to 29 maps to :00 to :29:59, and minute 30 to 59
                    // maps to :30 to :59:59.
                    due.Start = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute < 30 ? 0 : 30, 0);
                    due.End = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute < 30 ? 29 : 59, 59);
                    due.Start = due.Start.AddMinutes(30 * plus);
                    due.End = due.End.AddMinutes(30 * plus);
                    break;
                case RetentionUnit.PeriodKind.Last15Minutes:
                    // Integer division floors to the quarter hour. Minute 37 gives 30, so the
                    // range is :30:00 to :44:59.
                    due.Start = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute / 15 * 15, 0);
                    due.End = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute / 15 * 15 + 14, 59);
                    due.Start = due.Start.AddMinutes(15 * plus);
                    due.End = due.End.AddMinutes(15 * plus);
                    break;
                default:
                    throw new ArgumentException($"has {period} to be enumerated");
            }

            return due;
        }

        public static TimeSpan GetAprox(RetentionUnit.PeriodKind period)
        {
            // Each length is the longest the kind can reach: 366 days for a leap year, 92 days for
            // a three-month block with two 31-day months, and 31 days for a month. Day and hour
            // lengths ignore daylight saving changes.
            switch (period)
            {
                case RetentionUnit.PeriodKind.LastYear:
                    return TimeSpan.FromDays(366);
                case RetentionUnit.PeriodKind.LastSemester:
                    return TimeSpan.FromDays(92);
                case RetentionUnit.PeriodKind.LastMonth:
                    return TimeSpan.FromDays(31);
                case RetentionUnit.PeriodKind.LastWeek:
                    return TimeSpan.FromDays(7);
                case RetentionUnit.PeriodKind.LastDay:
                    return TimeSpan.FromHours(24);
                case RetentionUnit.PeriodKind.LastHour:
                    return TimeSpan.FromMinutes(60);
                case RetentionUnit.PeriodKind.Last30Minutes:
                    return TimeSpan.FromMinutes(30);
                case RetentionUnit.PeriodKind.Last15Minutes:
                    return TimeSpan.FromMinutes(15);
                default:
                    throw new ArgumentException($"has {period} to be enumerated");
            }
        }

        /// <summary>
        /// Marks the time as UTC
        /// </summary>
        public static DateTime ToUtc(this DateTime that)
        {
            return DateTime.SpecifyKind(that, DateTimeKind.Utc);
        }

        /// <summary>
        /// Expresses a DateTime in the target time zone
        /// </summary>
        public static DateTime ToTimeZone(this DateTime that, string tz)
        {
            // ConvertTime reads the source Kind: Utc values convert from UTC, while Local and
            // Unspecified values convert from the machine's local zone. An unknown zone id throws
            // TimeZoneNotFoundException.
            return TimeZoneInfo.ConvertTime(that, TimeZoneInfo.FindSystemTimeZoneById(tz));
        }

        public static string FormatInTimeZone(this DateTime that, string tz, string format)
        {
            // The value is relabelled as UTC first, so its clock reading is taken as UTC whatever
            // its Kind. Invariant culture keeps the digits and separators independent of the
            // machine's locale.
            var date = ToTimeZone(that.ToUtc(), tz);
            return date.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The day difference is taken between calendar dates in tz, the zone the time is shown
        /// in, so 23:59 yesterday already counts as one day ago.
        /// </summary>
        public static string ToRelativeDescription(this DateTime that, bool showDate, string tz)
        {
            string result = null;
            DateTime today = ToTimeZone(DateTime.UtcNow, tz);
            // Both sides are midnight values in tz, so the difference is a whole number of
            // calendar days. It is positive for the past and negative for the future.
            int days = (int)((today.Date - ToTimeZone(that.ToUtc(), tz).Date).TotalDays);

            // Days more than one ahead show only a count, for example -3 gives "in 3 days".
            if (days < -1)
            {
                string prefix = "in ";
                int count = -days;
                result = prefix + (count).ToString() + " days";
            }
            else if (days == -1)
            {
                result = FormatInTimeZone(that, tz, "HH:mm") + " tomorrow";
            }
            else if (days == 0)
            {
                // The " today" suffix is added only when showDate is set; otherwise same-day times
                // show the bare clock time.
                result = FormatInTimeZone(that, tz, "HH:mm") + (showDate ? " today" : "");
            }
            else if (days == 1)
            {
                result = FormatInTimeZone(that, tz, "HH:mm") + " yesterday";
            }
            else if (days < 7)
            {
                result = (days).ToString() + " days ago";
            }
            else
            {
                // Seven or more days in the past show the full date and time in tz.
                result = FormatInTimeZone(that, tz, "yyyy-MM-dd HH:mm");
            }
            return result;
        }

        public static string FormatAtOffset(this DateTime that, int baseOffsetMin, string format)
        {
            // The DateTimeOffset constructor takes its offset from the Kind: zero for Utc, and the
            // local machine offset for Local or Unspecified.
            return DateTimeOffsetExtensions.FormatAtOffset(new DateTimeOffset(that), baseOffsetMin, format);
        }

        public static string FormatHoursAsDuration(int hours)
        {
            // Splits into whole days and remaining hours; empty parts are dropped and the
            // separating space appears only when both exist. For example, 25 gives "1 day 1 hour",
            // 48 gives "2 days", and 0 or any negative value gives an empty string.
            var days = hours / 24;
            var sd = ""; // days
            var md = hours % 24;
            var sm = ""; // hours
            if (days == 1)
            {
                sd = "1 day";
            }
            else if (days > 1)
            {
                sd = $"{days} days";
            }
            if (md == 1)
            {
                sm = "1 hour";
            }
            else if (md > 1)
            {
                sm = $"{md} hours";
            }

            return $"{sd}{(sd != "" && sm != "" ? " " : "")}{sm}";
        }
        public static string ToHoursText(this TimeSpan that)
        {
            // TotalHours is truncated toward zero, so 90 minutes gives "1 hour" and 59 minutes
            // gives an empty string.
            return DateExtensions.FormatHoursAsDuration((int)that.TotalHours);
        }
        /// <summary>
        /// year * 100 + month leaves the month in the last two digits, so keys sort in calendar
        /// order.
        /// </summary>
        public static int ToYearMonthKey(this DateTime date) => date.Year * 100 + date.Month;

        public static DateTime FromYearMonthKey(int v)
        {
            var year = v / 100;
            // Expects a key from ToYearMonthKey with a four-digit year: the month is the text
            // after the fourth character. A key with a shorter or longer year misreads the month
            // or throws.
            var month = int.Parse(v.ToString().Substring(4));
            return new DateTime(year, month, 1);
        }
    }
}
