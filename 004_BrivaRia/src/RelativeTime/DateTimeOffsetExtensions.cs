using System;

#pragma warning disable
namespace RelativeTime
{
    static class DateTimeOffsetExtensions
    {
        /// <summary>
        /// Shifts first and then formats, so the format sees the shifted value and not the
        /// original.
        /// </summary>
        public static string FormatInTimeZone(this System.DateTimeOffset value,string timeZoneId,string format)
        {
            // Formats with the invariant culture, as DateExtensions.FormatInTimeZone does.
            return ToTimeZone(value,timeZoneId).ToString(format,System.Globalization.CultureInfo.InvariantCulture);
        }
        public static string FormatAtOffset(this System.DateTimeOffset value,int minutes,string format)
        {
            return WithOffsetMinutes(value,minutes).ToString(format,System.Globalization.CultureInfo.InvariantCulture);
        }
        public static System.DateTimeOffset ToTimeZone(this System.DateTimeOffset value,string timeZoneId)
        {
            return System.TimeZoneInfo.ConvertTime(value,System.TimeZoneInfo.FindSystemTimeZoneById(timeZoneId));
        }
        public static System.DateTimeOffset WithOffsetMinutes(this System.DateTimeOffset value,int minutes)
        {
            // Builds the shift as hours = 0, minutes, seconds = 0. A negative minute count moves
            // the value earlier.
            return value.ToOffset(new System.TimeSpan(0,minutes,0));
        }
        /// <summary>
        /// Picks a phrase by the day offset. Below -1 the value is two or more days ahead, -1, 0
        /// and 1 are the near days, 2 to 6 give a counted phrase, and 7 or more fall back to a
        /// formatted date. The minute shift applies only to the branches that format the date
        /// itself.
        /// </summary>
        public static string ToRelativeText(this System.DateTimeOffset value,bool includeToday,int minutes)
        {
            string text = null;
            int days;
            System.DateTimeOffset now = System.DateTimeOffset.Now;
            System.TimeSpan difference = now.Date - value.Date;
            // Whole days come from the difference as a truncated count, so only full elapsed days
            // change the branch.
            days = (int)difference.TotalDays;
            // The difference is "now" minus the given value, so a negative day count means the
            // value lies in the future and a positive one means it lies in the past.
            if(days < -1)
            {
                string format = StringTable.ConstantsReader.GetString(-2097865687^-2097865357);
                // The count is negated so the text shows a positive number. For example, days = -3
                // gives daysAhead = 3.
                int daysAhead = -days;
                text = format + daysAhead.ToString() + StringTable.ConstantsReader.GetString(-40850988^-40851280);
            }
            else if(days == -1)
            {
                text = FormatAtOffset(value,minutes,StringTable.ConstantsReader.GetString(1240175966<<1^-1814615090)) + StringTable.ConstantsReader.GetString(unchecked(-1258396554+-27888531)^-1286284957);
            }
            else if(days == 0)
            {
                // When includeToday is false an empty string is passed instead of a label, so
                // same-day values show only the formatted part.
                text = FormatAtOffset(value,minutes,StringTable.ConstantsReader.GetString(unchecked(-385279359+383199829)^-2079324)) + (includeToday ? StringTable.ConstantsReader.GetString(482739750^482740136) : "");
            }
            else if(days == 1)
            {
                text = FormatAtOffset(value,minutes,StringTable.ConstantsReader.GetString(unchecked(-(1726288271))^-1726288125)) + StringTable.ConstantsReader.GetString(482739750^482740152);
            }
            else if(days < 7)
            {
                // Only 2 to 6 reach this branch, because the earlier branches take every value up
                // to 1. The day count itself is written into the text.
                text = days.ToString() + StringTable.ConstantsReader.GetString(unchecked(-385279359+383199829)^-2079368);
            }
            else
            {
                // Seven or more days back is also where any remaining case ends up, so a future
                // offset can never reach here.
                text = FormatAtOffset(value,minutes,StringTable.ConstantsReader.GetString(-1202417279^-1202417595));
            }
            return text;
        }
        /// <summary>
        /// This mirrors ToRelativeText branch for branch, but it shifts the formatted value by a
        /// time zone instead of a minute count.
        /// </summary>
        public static string ToRelativeTextInTimeZone(this System.DateTimeOffset value,bool includeToday,string timeZoneId)
        {
            string text = null;
            int days;
            System.DateTimeOffset now = System.DateTimeOffset.Now;
            System.TimeSpan difference = now.Date - value.Date;
            days = (int)difference.TotalDays;
            if(days < -1)
            {
                string format = StringTable.ConstantsReader.GetString(unchecked(-(1397221041))^-1397221355);
                int daysAhead = -days;
                text = format + daysAhead.ToString() + StringTable.ConstantsReader.GetString(-33385974^-33385618);
            }
            else if(days == -1)
            {
                text = unchecked(FormatInTimeZone(value,timeZoneId,StringTable.ConstantsReader.GetString(-1955485860+1609595118^-345890504)) + StringTable.ConstantsReader.GetString(1664689115-54301809^1610387178));
            }
            else if(days == 0)
            {
                text = FormatInTimeZone(value,timeZoneId,StringTable.ConstantsReader.GetString(-33385974^-33385608)) + (includeToday ? StringTable.ConstantsReader.GetString(~-47445621^47446010) : "");
            }
            else if(days == 1)
            {
                text = FormatInTimeZone(value,timeZoneId,StringTable.ConstantsReader.GetString(-625437049^-625436683)) + StringTable.ConstantsReader.GetString(unchecked(-1320149386- -2117562845)^797413837);
            }
            else if(days < 7)
            {
                text = days.ToString() + StringTable.ConstantsReader.GetString(-447231288^-447231130);
            }
            else
            {
                text = FormatInTimeZone(value,timeZoneId,StringTable.ConstantsReader.GetString(930082160^930081972));
            }
            return text;
        }
        public static int ToMonthDayKey(this System.DateTimeOffset value)
        {
            // Packs month and day into one number as month * 100 + day. For example, March 7 gives
            // 307, so keys sort in calendar order within a year.
            return value.Month * 100 + value.Day;
        }
        static DateTimeOffsetExtensions()
        {
            StringTable.ConstantsReader.Initialize();
        }
    }
}
