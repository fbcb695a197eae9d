/*
 * Performs calendar arithmetic: it maps weekdays to numbers and parses them from text, finds the
 * next time a weekly schedule fires, cuts out the calendar period around a date, and turns dates
 * and hour counts into display text. The labels and error messages come from
 * StringResources.Labels, which the static constructor initializes before any member runs.
 * GetPeriodRange relies on StartOfWeek for weeks. FormatWithZone and ToRelativeText pass their
 * dates through ToUtc and ConvertToZone, so a date given to them is read as UTC. The class keeps
 * no state of its own.
 */
namespace App.Calendar
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using App.Timestamps;

#nullable enable

    internal static class DateTimeHelpers
    {
        /// <summary>
        /// The runtime runs this once, before the first member is used, so every Labels.Get call
        /// below finds the table initialized.
        /// </summary>
        static DateTimeHelpers()
        {
            StringResources.Labels.Initialize();
        }

        /// <summary>
        /// Sunday gives 1 and Friday gives 6; Saturday and any value outside the enum fall to the
        /// default and give 7.
        /// </summary>
        public static int ToIsoDayNumber(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return 1;
                case DayOfWeek.Monday:
                    return 2;
                case DayOfWeek.Tuesday:
                    return 3;
                case DayOfWeek.Wednesday:
                    return 4;
                case DayOfWeek.Thursday:
                    return 5;
                case DayOfWeek.Friday:
                    return 6;
                default:
                    return 7;
            }
        }

        public static DayOfWeek ParseDayOfWeek(string text)
        {
            // Only the first two characters count, compared in lower case, so any text starting
            // with the right pair matches. Null text, or text shorter than two characters, throws
            // from Substring before any comparison.
            string key = text.Substring(0, 2).ToLower();
            if (key == StringResources.Labels.Get(-1020383651 ^ -1020380611))
                return DayOfWeek.Sunday;
            if (key == StringResources.Labels.Get(unchecked(-(-1635794807)) ^ 1635789599))
                return DayOfWeek.Tuesday;
            if (key == StringResources.Labels.Get(unchecked(-(-679288221)) ^ 679283181))
                return DayOfWeek.Monday;
            if (key == StringResources.Labels.Get(8420053 ^ 1056130731 ^ 1047734278))
                return DayOfWeek.Wednesday;
            if (key == StringResources.Labels.Get(1086200911 ^ 1086195919))
                return DayOfWeek.Thursday;
            if (key == StringResources.Labels.Get(-507250273 ^ -507253481))
                return DayOfWeek.Friday;
            if (key == StringResources.Labels.Get(57471870 ^ 57468910))
                return DayOfWeek.Saturday;

            // Reached when no label matched; the message puts the original, unlowered text between
            // two labels.
            throw new Exception(string.Concat(
                StringResources.Labels.Get(unchecked(-374562277 - -866690070) ^ 492130985),
                text,
                StringResources.Labels.Get(344385580 ^ 344383520)));
        }

        /// <summary>
        /// With days null the schedule is one-shot at start. Otherwise the method walks forward one
        /// date per pass from the later of from and start, for at most eight passes. It computes a
        /// time on the first date whose weekday appears in days, and returns DateTime.MaxValue once
        /// a result would pass a set end.
        /// </summary>
        public static DateTime NextOccurrence(DateTime from, int intervalMinutes, int offsetMinutes, bool recurring, DateTime start, DateTime end, SortedList<TimeSpan, TimeSpan> times, DayOfWeek[]? days)
        {
            bool found = false;
            if (days == null)
            {
                // A one-shot start that is not strictly after from has already happened, so there
                // is nothing left to return.
                if (!(start > from))
                {
                    return DateTime.MaxValue;
                }
                return start;
            }
            if (end != DateTime.MaxValue && end < from)
            {
                return DateTime.MaxValue;
            }

            // Counting begins at midnight of whichever is later, so a schedule that has not
            // started yet is searched from its start date.
            DateTime candidate = from > start ? from.Date : start.Date;
            int attempt = 0;
            do
            {
                // After the first entry in days that matches the date is handled, the break below
                // ends this loop, so duplicate entries are never handled twice.
                foreach (DayOfWeek day in days)
                {
                    if (candidate.DayOfWeek != day)
                    {
                        continue;
                    }

                    if (!recurring)
                    {
                        // On the day of from, start's time of day counts only if still ahead.
                        candidate = candidate + start.TimeOfDay;
                        found = candidate > from;
                    }
                    else if (intervalMinutes > 0)
                    {
                        if (candidate.Date == from.Date)
                        {
                            TimeSpan timeOfDay = from.TimeOfDay;
                            // This rounds up to the next multiple of the interval that is strictly
                            // after from. With from at 10:07 (607) and an interval of 15: 622 - 7
                            // = 615, so 10:15. At exactly 10:15 (615): 630 - 0 = 630, so 10:30.
                            // The offset is added after rounding.
                            int minutes = (int)timeOfDay.TotalMinutes + intervalMinutes;
                            minutes -= minutes % intervalMinutes;
                            candidate = candidate.Date.AddMinutes(minutes + offsetMinutes);
                        }
                        else
                        {
                            // On any later date the first slot is one interval past midnight plus
                            // the offset, for example 00:15 for an interval of 15 with no offset.
                            candidate = candidate.Date.AddMinutes(intervalMinutes + offsetMinutes);
                        }
                        found = true;
                    }
                    else
                    {
                        if (candidate.Date == from.Date)
                        {
                            // On from's own date, a time slot counts only if it is strictly after
                            // from. On other dates the candidate is midnight, so a slot at exactly
                            // 00:00 is never picked.
                            candidate = from;
                        }
                        // The keys of the SortedList come in ascending order, so the first key
                        // later than the candidate is the earliest slot still ahead.
                        foreach (TimeSpan time in times.Keys)
                        {
                            if (time > candidate.TimeOfDay)
                            {
                                candidate = candidate.Date.Add(time);
                                found = true;
                                break;
                            }
                        }
                    }

                    if (end != DateTime.MaxValue && candidate > end)
                    {
                        return DateTime.MaxValue;
                    }
                    if (candidate.DayOfWeek == day && found)
                    {
                        return candidate;
                    }
                    // The computed time can spill onto another date. For example, from at 23:50
                    // with an interval of 15 gives 1440 minutes, which is next midnight. Stepping
                    // back one day lets the AddDays(1) below land on the date after the one just
                    // tried.
                    if (candidate.DayOfWeek != day)
                    {
                        candidate = candidate.Date.AddDays(-1);
                    }
                    found = false;
                    break;
                }

                // The end check uses midnight of the next date, so a date that starts after end
                // stops the search even before its weekday is checked.
                candidate = candidate.Date.AddDays(1);
                if (end != DateTime.MaxValue && candidate > end)
                {
                    return DateTime.MaxValue;
                }
                attempt++;
            } while (attempt <= 7);

            // Reached after eight dates without a match, for example when days is an empty array
            // or no time slot is ever ahead.
            throw new Exception(StringResources.Labels.Get(-411241161 << 1 ^ -822477122));
        }

        public static DateTime StartOfWeek(this DateTime date)
        {
            return StartOfWeekInCulture(date, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Walks back at most six days to the culture's first weekday and drops the time. The
        /// DateTime kind of the input is kept.
        /// </summary>
        public static DateTime StartOfWeekInCulture(this DateTime date, CultureInfo culture)
        {
            DayOfWeek firstDay = culture.DateTimeFormat.FirstDayOfWeek;
            DateTime result = date.Date;
            while (result.DayOfWeek != firstDay)
            {
                result = result.AddDays(-1);
            }
            return result;
        }

        public static DateTime StartOfMonth(this DateTime date)
        {
            // The result has Unspecified kind and a time of midnight, whatever the input's kind
            // was.
            return new DateTime(date.Year, date.Month, 1);
        }

        public static CacheTimestamps GetPeriodRange(DateTime date, PeriodKinds.PeriodKind kind, int shift = 0)
        {
            // Each period case sets Created to its first second and Expires to its last second,
            // 23:59:59 or :59 at the end of a minute, and then moves both by shift whole periods.
            CacheTimestamps range = new CacheTimestamps();
            switch (kind)
            {
                case PeriodKinds.PeriodKind.Year:
                    range.Created = new DateTime(date.Year, 1, 1, 0, 0, 0);
                    range.Expires = new DateTime(date.Year, 12, DateTime.DaysInMonth(date.Year, 12), 23, 59, 59);
                    range.Created = range.Created.AddYears(shift);
                    range.Expires = range.Expires.AddYears(shift);
                    break;
                case PeriodKinds.PeriodKind.Quarter:
                    // (Month - 1) / 3 * 3 + 1 gives the start of the quarter; for example, month 3
                    // gives 0 + 1, which is January.
                    range.Created = new DateTime(date.Year, (date.Month - 1) / 3 * 3 + 1, 1, 0, 0, 0);
                    range.Expires = new DateTime(date.Year, (date.Month - 1) / 3 * 3 + 3, DateTime.DaysInMonth(date.Year, (date.Month - 1) / 3 * 3 + 3), 23, 59, 59);
                    range.Created = range.Created.AddMonths(3 * shift);
                    // As in the month case, but over three months. For Q4 2023, shift -1: Dec 31
                    // 23:59:59 +1 day gives Jan 1 2024, -3 months gives Oct 1, -1 day gives Sep 30
                    // 23:59:59.
                    range.Expires = range.Expires.AddDays(1).AddMonths(3 * shift).AddDays(-1);
                    break;
                case PeriodKinds.PeriodKind.Month:
                    range.Created = new DateTime(date.Year, date.Month, 1, 0, 0, 0);
                    range.Expires = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month), 23, 59, 59);
                    // AddMonths clamps to the last valid day, so the end is shifted from the day
                    // after it, the 1st, and then stepped back to the true last day.
                    range.Created = range.Created.AddMonths(shift);
                    range.Expires = range.Expires.AddDays(1).AddMonths(shift).AddDays(-1);
                    break;
                case PeriodKinds.PeriodKind.Week:
                    // The week start follows CultureInfo.CurrentCulture, so the same date can give
                    // different weeks on machines with different culture settings.
                    range.Created = StartOfWeek(date);
                    range.Created = new DateTime(range.Created.Year, range.Created.Month, range.Created.Day, 0, 0, 0);
                    range.Expires = range.Created.AddDays(6);
                    range.Expires = new DateTime(range.Expires.Year, range.Expires.Month, range.Expires.Day, 23, 59, 59);
                    range.Created = range.Created.AddDays(7 * shift);
                    range.Expires = range.Expires.AddDays(7 * shift);
                    break;
                case PeriodKinds.PeriodKind.Day:
                    range.Created = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
                    range.Expires = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59);
                    range.Created = range.Created.AddDays(shift);
                    range.Expires = range.Expires.AddDays(shift);
                    break;
                case PeriodKinds.PeriodKind.Hour:
                    range.Created = new DateTime(date.Year, date.Month, date.Day, date.Hour, 0, 0);
                    range.Expires = new DateTime(date.Year, date.Month, date.Day, date.Hour, 59, 59);
                    range.Created = range.Created.AddHours(shift);
                    range.Expires = range.Expires.AddHours(shift);
                    break;
                case PeriodKinds.PeriodKind.HalfHour:
                    // Minutes 0–29 give :00 to :29:59; minutes 30–59 give :30 to :59:59.
                    range.Created = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute < 30 ? 0 : 30, 0);
                    range.Expires = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute < 30 ? 29 : 59, 59);
                    range.Created = range.Created.AddMinutes(30 * shift);
                    range.Expires = range.Expires.AddMinutes(30 * shift);
                    break;
                case PeriodKinds.PeriodKind.QuarterHour:
                    // Integer division floors to the quarter. Minute 37 gives 37 / 15 * 15 = 30,
                    // so the range is :30:00 to :44:59.
                    range.Created = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute / 15 * 15, 0);
                    range.Expires = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute / 15 * 15 + 14, 59);
                    range.Created = range.Created.AddMinutes(15 * shift);
                    range.Expires = range.Expires.AddMinutes(15 * shift);
                    break;
                default:
                    throw new ArgumentException(
                        StringResources.Labels.Get(-224662689 ^ -224657901)
                        + kind
                        + StringResources.Labels.Get(1418946232 ^ -1850309405 ^ -987373035));
            }
            return range;
        }

        /// <summary>
        /// Each value is the longest span the period can have in the Gregorian calendar: 366 days
        /// for a leap year, 92 days for July–September or October–December, and 31 days for a
        /// month.
        /// </summary>
        public static TimeSpan GetPeriodDuration(PeriodKinds.PeriodKind kind)
        {
            switch (kind)
            {
                case PeriodKinds.PeriodKind.Year:
                    return TimeSpan.FromDays(366);
                case PeriodKinds.PeriodKind.Quarter:
                    return TimeSpan.FromDays(92);
                case PeriodKinds.PeriodKind.Month:
                    return TimeSpan.FromDays(31);
                case PeriodKinds.PeriodKind.Week:
                    return TimeSpan.FromDays(7);
                case PeriodKinds.PeriodKind.Day:
                    return TimeSpan.FromHours(24);
                case PeriodKinds.PeriodKind.Hour:
                    return TimeSpan.FromMinutes(60);
                case PeriodKinds.PeriodKind.HalfHour:
                    return TimeSpan.FromMinutes(30);
                case PeriodKinds.PeriodKind.QuarterHour:
                    return TimeSpan.FromMinutes(15);
                default:
                    throw new ArgumentException(
                        StringResources.Labels.Get(2071924576 ^ 2071927340)
                        + kind
                        + StringResources.Labels.Get(unchecked(-(1020965585)) ^ -1020965535));
            }
        }

        public static DateTime ToUtc(this DateTime date)
        {
            // SpecifyKind only relabels the value; the clock reading is not converted.
            return DateTime.SpecifyKind(date, DateTimeKind.Utc);
        }

        public static string FormatWithZone(this DateTime date, string timeZoneId, string format)
        {
            // Forcing the kind to UTC means ConvertTime treats the clock reading as UTC, whatever
            // kind the caller passed.
            DateTime local = ConvertToZone(ToUtc(date), timeZoneId);
            return local.ToString(format, CultureInfo.InvariantCulture);
        }

        public static DateTime ConvertToZone(this DateTime date, string timeZoneId)
        {
            // FindSystemTimeZoneById throws if the id is not known to the system. An
            // Unspecified-kind date is read as machine-local time by ConvertTime.
            return TimeZoneInfo.ConvertTime(date, TimeZoneInfo.FindSystemTimeZoneById(timeZoneId));
        }

        public static string ToRelativeText(this DateTime date, bool markToday, string timeZoneId)
        {
            string text;
            DateTime now = DateTime.Now;
            // The day count compares calendar dates in the machine's local clock, not in
            // timeZoneId, and the times of day are ignored. A date three days ahead gives -3.
            TimeSpan difference = now.Date - date.Date;
            int days = (int)difference.TotalDays;
            if (days < -1)
            {
                string prefix = StringResources.Labels.Get(-323856769 ^ -80601554 ^ 394288595);
                // Dates more than one day ahead are shown as a count; -3 becomes 3 between the
                // prefix and suffix labels.
                int ahead = -days;
                text = string.Concat(prefix, ahead.ToString(), StringResources.Labels.Get(-411241161 << 1 ^ -822476830));
            }
            else if (days == -1)
            {
                text = string.Concat(FormatWithZone(date, timeZoneId, StringResources.Labels.Get(-1693731877 ^ -1693735359)), StringResources.Labels.Get(~1456930257 ^ -1456924794));
            }
            else if (days == 0)
            {
                // The today marker is appended only when markToday is set; otherwise the formatted
                // time stands alone.
                text = string.Concat(FormatWithZone(date, timeZoneId, StringResources.Labels.Get(unchecked(602361654 - -863731721) ^ 1466096293)), markToday ? StringResources.Labels.Get(unchecked(-(459733749)) ^ -459730755) : "");
            }
            else if (days == 1)
            {
                text = string.Concat(FormatWithZone(date, timeZoneId, StringResources.Labels.Get(1250462781 ^ 1250466215)), StringResources.Labels.Get(unchecked(1627556461 - -806484181) ^ -1860921724));
            }
            else if (days < 7)
            {
                // Only counts of 2 to 6 days in the past reach this branch; a week or older falls
                // through to the formatted date.
                text = string.Concat(days.ToString(), StringResources.Labels.Get(2035592053 << 1 ^ -223788228));
            }
            else
            {
                text = FormatWithZone(date, timeZoneId, StringResources.Labels.Get(unchecked(-(1020965585)) ^ -1020962621));
            }
            return text;
        }

        public static string FormatWithOffset(this DateTime date, int offset, string format)
        {
            // The DateTimeOffset constructor takes its offset from the DateTime kind: zero for
            // UTC, the machine's local offset for other kinds.
            return DateFormatting.DateTimeOffsetExtensions.FormatAtOffset(new DateTimeOffset(date), offset, format);
        }

        public static string FormatHours(int totalHours)
        {
            // Example: 49 splits into 2 days and 1 hour, and produces the plural day text, the
            // joining label and the single-hour label. 24 gives only the single-day label, and 0
            // or any negative count gives an empty string.
            int days = totalHours / 24;
            string dayText = "";
            int hours = totalHours % 24;
            string hourText = "";
            if (days == 1)
            {
                dayText = StringResources.Labels.Get(719012128 ^ -333431989 ^ -956601233);
            }
            else if (days > 1)
            {
                dayText = string.Concat(days.ToString(), StringResources.Labels.Get(unchecked(-1942749704 + 708108718) ^ -1234646486));
            }
            if (hours == 1)
            {
                hourText = StringResources.Labels.Get(1989728403 << 5 ^ -753204110);
            }
            else if (hours > 1)
            {
                hourText = string.Concat(hours.ToString(), StringResources.Labels.Get(-2045811356 ^ -2045807802));
            }
            // The joining label goes in only when both parts are present.
            return string.Concat(dayText, dayText != "" && hourText != "" ? StringResources.Labels.Get(528491012 ^ 528495670) : "", hourText);
        }

        public static string ToDurationText(this TimeSpan duration)
        {
            // The cast truncates toward zero, so 90 minutes counts as 1 hour and anything under an
            // hour gives an empty string.
            return FormatHours((int)duration.TotalHours);
        }

        public static int ToYearMonthKey(this DateTime date)
        {
            // For example, March 2024 gives 2024 * 100 + 3 = 202403.
            return date.Year * 100 + date.Month;
        }

        public static DateTime FromYearMonthKey(int key)
        {
            int year = key / 100;
            // The month is read from the characters after the first four, which assumes a
            // four-digit year: 202403 gives "03", so month 3.
            int month = int.Parse(key.ToString().Substring(4));
            return new DateTime(year, month, 1);
        }
    }
}
