/*
 * Formats DateTimeOffset values for display, either shifted to a fixed offset in minutes or
 * converted into a named system time zone, using the invariant culture. The relative formatters
 * count calendar days between today's local date and the value's own date, then pick a branch from
 * that count. Each branch builds its text from labels in StringResources.Labels, calling
 * FormatAtOffset or FormatInTimeZone for the time parts. ToMonthDayKey packs month and day into
 * one integer.
 */
namespace DateFormatting
{
    using System;
    using System.Globalization;

    internal static class DateTimeOffsetExtensions
    {
        public static string FormatInTimeZone(
            this DateTimeOffset source,
            string timeZoneId,
            string format)
        {
            // Invariant, as DateTimeHelpers.FormatWithZone formats.
            return source.ToTimeZone(timeZoneId).ToString(format, CultureInfo.InvariantCulture);
        }

        public static string FormatAtOffset(
            this DateTimeOffset source,
            int offsetMinutes,
            string format)
        {
            return source.WithOffsetMinutes(offsetMinutes).ToString(format, CultureInfo.InvariantCulture);
        }

        public static DateTimeOffset ToTimeZone(
            this DateTimeOffset source,
            string timeZoneId)
        {
            // ConvertTime keeps the instant and changes only the offset; an id the system does not
            // know makes FindSystemTimeZoneById throw TimeZoneNotFoundException.
            return TimeZoneInfo.ConvertTime(source, TimeZoneInfo.FindSystemTimeZoneById(timeZoneId));
        }

        public static DateTimeOffset WithOffsetMinutes(
            this DateTimeOffset source,
            int offsetMinutes)
        {
            // Minutes go into the minute slot and TimeSpan carries them into hours, so 330 gives
            // +05:30; an offset beyond fourteen hours makes ToOffset throw.
            return source.ToOffset(new TimeSpan(0, offsetMinutes, 0));
        }

        public static string FormatRelative(
            this DateTimeOffset source,
            bool appendTodaySuffix,
            int offsetMinutes)
        {
            string result = null;
            DateTimeOffset now = DateTimeOffset.Now;
            // Both Date parts are midnights read in each value's own offset, so the difference is
            // whole days: positive for past dates, negative for future ones. For example, today
            // the 10th and source the 8th gives 2.
            TimeSpan difference = now.Date - source.Date;
            int days = (int)difference.TotalDays;
            if (days < -1)
            {
                string template = StringResources.Labels.Get(-137580498 ^ -137583188);
                // Dates more than a day ahead: days of -3 becomes 3, placed between two labels.
                int daysAhead = -days;
                result = string.Concat(template, daysAhead.ToString(), StringResources.Labels.Get(unchecked(-(1020965585)) ^ -1020962653));
            }
            else if (days == -1)
            {
                result = string.Concat(FormatAtOffset(source, offsetMinutes, StringResources.Labels.Get(unchecked(-(294039247)) ^ -294042453)), StringResources.Labels.Get(-2045811356 ^ -2045808436));
            }
            else if (days == 0)
            {
                // The suffix label is added only when appendTodaySuffix is set.
                result = string.Concat(FormatAtOffset(source, offsetMinutes, StringResources.Labels.Get(unchecked(-1809519165 + -284120831) ^ -2093644962)), appendTodaySuffix ? StringResources.Labels.Get(~311574529 ^ -311580088) : "");
            }
            else if (days == 1)
            {
                result = string.Concat(FormatAtOffset(source, offsetMinutes, StringResources.Labels.Get(1009733006 ^ 1009735700)), StringResources.Labels.Get(-1713962227 ^ -1713957173));
            }
            else if (days < 7)
            {
                // Two to six days back shows only the count and a label, so 4 days gives "4"
                // followed by the label.
                result = string.Concat(days.ToString(), StringResources.Labels.Get(1959193107 ^ 1959198661));
            }
            else
            {
                // Seven or more days back gives a plain formatted date at the offset.
                result = source.FormatAtOffset(offsetMinutes, StringResources.Labels.Get(unchecked(-(436765244)) ^ -436770776));
            }

            return result;
        }

        public static string FormatRelativeInTimeZone(
            this DateTimeOffset source,
            bool appendTodaySuffix,
            string timeZoneId)
        {
            string result = null;
            DateTimeOffset now = DateTimeOffset.Now;
            TimeSpan difference = now.Date - source.Date;
            // The day count uses the source's own offset rather than timeZoneId, which affects
            // only the formatted text.
            int days = (int)difference.TotalDays;
            if (days < -1)
            {
                string template = StringResources.Labels.Get(-1834312064 ^ -1834317054);
                int daysAhead = -days;
                result = string.Concat(template, daysAhead.ToString(), StringResources.Labels.Get(-1760868187 ^ -1760862935));
            }
            else if (days == -1)
            {
                result = string.Concat(FormatInTimeZone(source, timeZoneId, StringResources.Labels.Get(8420053 ^ 1056130731 ^ 1047734756)), StringResources.Labels.Get(-1020383651 ^ -1020380171));
            }
            else if (days == 0)
            {
                result = string.Concat(FormatInTimeZone(source, timeZoneId, StringResources.Labels.Get(2021731567 ^ 2021734773)), appendTodaySuffix ? StringResources.Labels.Get(-224662689 ^ -224657687) : "");
            }
            else if (days == 1)
            {
                result = string.Concat(FormatInTimeZone(source, timeZoneId, StringResources.Labels.Get(-2121491490 ^ -2121494972)), StringResources.Labels.Get(-1524306010 ^ -1524303264));
            }
            else if (days < 7)
            {
                result = string.Concat(days.ToString(), StringResources.Labels.Get(1110798566 ^ 1110795568));
            }
            else
            {
                result = source.FormatInTimeZone(timeZoneId, StringResources.Labels.Get(unchecked(-1809519165 + -284120831) ^ -2093645016));
            }

            return result;
        }

        public static int ToMonthDayKey(this DateTimeOffset source)
        {
            // For example, 7 March gives 307 and 31 December gives 1231; the keys sort in calendar
            // order and drop the year.
            return source.Month * 100 + source.Day;
        }
    }
}
