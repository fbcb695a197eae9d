/*
 * Extension methods that turn a DateTimeOffset into text, either after moving it to a named time
 * zone or to a fixed minute offset. FormatInTimeZone and FormatAtOffset first shift the value
 * through ToTimeZone or WithOffsetMinutes, then pass it to DateFormatter2 with a value from
 * CultureProvider. FormatRelative and FormatRelativeInTimeZone compare source with the current
 * time to get a whole day count and pick a label for it, reusing the two format methods for the
 * date text. ToMonthDayKey packs two components read from the value into one integer.
 */
namespace DateFormatting
{
    using System;

    internal static class DateTimeOffsetExtensions
    {
        public static string FormatInTimeZone(
            this DateTimeOffset source,
            string timeZoneId,
            string format)
        {
            // The value is shifted before formatting, so the formatter only ever sees the result
            // of ToTimeZone, never the original offset of source.
            DateTimeOffset dateTimeOffset = source.ToTimeZone(timeZoneId);
            return DateFormatter2.eZGJ28MCcY(ref dateTimeOffset, format, CultureProvider.eZGJ28MCcY(CultureProvider.on45s5qeH6), DateFormatter2.iAS55SYC3U);
        }

        public static string FormatAtOffset(
            this DateTimeOffset source,
            int offsetMinutes,
            string format)
        {
            DateTimeOffset dateTimeOffset = source.WithOffsetMinutes(offsetMinutes);
            return DateFormatter2.eZGJ28MCcY(ref dateTimeOffset, format, CultureProvider.eZGJ28MCcY(CultureProvider.on45s5qeH6), DateFormatter2.iAS55SYC3U);
        }

        public static DateTimeOffset ToTimeZone(
            this DateTimeOffset source,
            string timeZoneId)
        {
            // The id goes through TimeZoneNameResolver first, and its result, not the raw string,
            // is what TimeZoneConverter receives.
            return TimeZoneConverter.eZGJ28MCcY(source, TimeZoneNameResolver.eZGJ28MCcY(timeZoneId, TimeZoneNameResolver.USx5DVMdGC), TimeZoneConverter.eyE5rhZmNR);
        }

        public static DateTimeOffset WithOffsetMinutes(
            this DateTimeOffset source,
            int offsetMinutes)
        {
            // Only the minutes slot of the TimeSpan is set, and the constructor carries any
            // overflow into hours. For example, 90 becomes 1:30, and -300 becomes -5:00.
            return DateOffsetAdjuster.eZGJ28MCcY(ref source, new TimeSpan(0, offsetMinutes, 0), DateOffsetAdjuster.CGb5TB3PQj);
        }

        public static string FormatRelative(
            this DateTimeOffset source,
            bool appendTodaySuffix,
            int offsetMinutes)
        {
            string result = null;
            DateTimeOffset now = DateTimeOffsetFactory.eZGJ28MCcY(DateTimeOffsetFactory.EOJ5bpyvVp);
            // The same DateComponentAccessor member is read from both now and source before
            // DateDiffer subtracts them, so both sides are reduced in the same way.
            TimeSpan difference = DateDiffer.eZGJ28MCcY(DateComponentAccessor.eZGJ28MCcY(ref now, DateComponentAccessor.n1f5R4MRlo), DateComponentAccessor.eZGJ28MCcY(ref source, DateComponentAccessor.n1f5R4MRlo), DateDiffer.RIq5KIXCpW);
            // The day count comes from source as passed in. offsetMinutes is applied only when the
            // text is built in the branches below.
            int days = (int)TimeSpanComparer.eZGJ28MCcY(ref difference, TimeSpanComparer.M9o5aDT865);
            // The branches are exclusive and checked in order: below -1, exactly -1, 0, 1, then 2
            // to 6. Everything from 7 up falls to the last branch.
            if (days < -1)
            {
                string template = StringResources.Labels.twkUVxjSKn(-137580498 ^ -137583188);
                // The template gets a positive count. For example, days of -3 gives daysAhead of
                // 3.
                int daysAhead = -days;
                result = MessageFormatter.eZGJ28MCcY(template, NumberFormatter.eZGJ28MCcY(ref daysAhead, NumberFormatter.G025AZC94f), StringResources.Labels.twkUVxjSKn(unchecked(-(1020965585)) ^ -1020962653), MessageFormatter.UMMJ15LAx1);
            }
            else if (days == -1)
            {
                result = PathCombiner.eZGJ28MCcY(FormatAtOffset(source, offsetMinutes, StringResources.Labels.twkUVxjSKn(unchecked(-(294039247)) ^ -294042453)), StringResources.Labels.twkUVxjSKn(-2045811356 ^ -2045808436), PathCombiner.oWoPWm8MuS);
            }
            else if (days == 0)
            {
                // appendTodaySuffix matters only in this branch. When it is false, an empty string
                // is combined instead of the label.
                result = PathCombiner.eZGJ28MCcY(FormatAtOffset(source, offsetMinutes, StringResources.Labels.twkUVxjSKn(unchecked(-1809519165 + -284120831) ^ -2093644962)), appendTodaySuffix ? StringResources.Labels.twkUVxjSKn(~311574529 ^ -311580088) : "", PathCombiner.oWoPWm8MuS);
            }
            else if (days == 1)
            {
                result = PathCombiner.eZGJ28MCcY(FormatAtOffset(source, offsetMinutes, StringResources.Labels.twkUVxjSKn(1009733006 ^ 1009735700)), StringResources.Labels.twkUVxjSKn(-1713962227 ^ -1713957173), PathCombiner.oWoPWm8MuS);
            }
            else if (days < 7)
            {
                // For days 2 to 6, the number itself is formatted and joined with a label, so no
                // date text is produced. For example, 4 yields the formatted 4 plus that label.
                result = PathCombiner.eZGJ28MCcY(NumberFormatter.eZGJ28MCcY(ref days, NumberFormatter.G025AZC94f), StringResources.Labels.twkUVxjSKn(1959193107 ^ 1959198661), PathCombiner.oWoPWm8MuS);
            }
            else
            {
                // From 7 days on, only the date formatted at the offset is returned, with no label
                // added.
                result = source.FormatAtOffset(offsetMinutes, StringResources.Labels.twkUVxjSKn(unchecked(-(436765244)) ^ -436770776));
            }

            return result;
        }

        public static string FormatRelativeInTimeZone(
            this DateTimeOffset source,
            bool appendTodaySuffix,
            string timeZoneId)
        {
            string result = null;
            DateTimeOffset now = DateTimeOffsetFactory.eZGJ28MCcY(DateTimeOffsetFactory.EOJ5bpyvVp);
            TimeSpan difference = DateDiffer.eZGJ28MCcY(DateComponentAccessor.eZGJ28MCcY(ref now, DateComponentAccessor.n1f5R4MRlo), DateComponentAccessor.eZGJ28MCcY(ref source, DateComponentAccessor.n1f5R4MRlo), DateDiffer.RIq5KIXCpW);
            // This mirrors FormatRelative branch for branch, but the text comes from
            // FormatInTimeZone with timeZoneId instead of an offset. As there, the day count is
            // taken from source before any zone conversion.
            int days = (int)TimeSpanComparer.eZGJ28MCcY(ref difference, TimeSpanComparer.M9o5aDT865);
            if (days < -1)
            {
                string template = StringResources.Labels.twkUVxjSKn(-1834312064 ^ -1834317054);
                int daysAhead = -days;
                result = MessageFormatter.eZGJ28MCcY(template, NumberFormatter.eZGJ28MCcY(ref daysAhead, NumberFormatter.G025AZC94f), StringResources.Labels.twkUVxjSKn(-1760868187 ^ -1760862935), MessageFormatter.UMMJ15LAx1);
            }
            else if (days == -1)
            {
                result = PathCombiner.eZGJ28MCcY(FormatInTimeZone(source, timeZoneId, StringResources.Labels.twkUVxjSKn(8420053 ^ 1056130731 ^ 1047734756)), StringResources.Labels.twkUVxjSKn(-1020383651 ^ -1020380171), PathCombiner.oWoPWm8MuS);
            }
            else if (days == 0)
            {
                result = PathCombiner.eZGJ28MCcY(FormatInTimeZone(source, timeZoneId, StringResources.Labels.twkUVxjSKn(2021731567 ^ 2021734773)), appendTodaySuffix ? StringResources.Labels.twkUVxjSKn(-224662689 ^ -224657687) : "", PathCombiner.oWoPWm8MuS);
            }
            else if (days == 1)
            {
                result = PathCombiner.eZGJ28MCcY(FormatInTimeZone(source, timeZoneId, StringResources.Labels.twkUVxjSKn(-2121491490 ^ -2121494972)), StringResources.Labels.twkUVxjSKn(-1524306010 ^ -1524303264), PathCombiner.oWoPWm8MuS);
            }
            else if (days < 7)
            {
                result = PathCombiner.eZGJ28MCcY(NumberFormatter.eZGJ28MCcY(ref days, NumberFormatter.G025AZC94f), StringResources.Labels.twkUVxjSKn(1110798566 ^ 1110795568), PathCombiner.oWoPWm8MuS);
            }
            else
            {
                result = source.FormatInTimeZone(timeZoneId, StringResources.Labels.twkUVxjSKn(unchecked(-1809519165 + -284120831) ^ -2093645016));
            }

            return result;
        }

        public static int ToMonthDayKey(this DateTimeOffset source)
        {
            // The first reader value is multiplied by 100 and the second is added. For example, 12
            // and 25 give 1225. Keys sort by the first value and then the second, as long as the
            // second stays below 100.
            return DateComponentReader.eZGJ28MCcY(ref source, DateComponentReader.t6F58UVyFe) * 100 + DateComponentReader.eZGJ28MCcY(ref source, DateComponentReader.EPy5xjb20L);
        }
    }
}
