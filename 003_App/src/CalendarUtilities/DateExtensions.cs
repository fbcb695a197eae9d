/*
 * Collects calendar helpers: weekday numbering and parsing, the next run time of a weekly
 * schedule, the bounds and longest length of a calendar period, UTC and time-zone formatting,
 * relative day text, hour-count text and yyyyMM integer keys. All fixed text comes from
 * Strings.LiteralLookup, which the static constructor initializes before any member runs. Most
 * methods stand alone. The chained ones are GetPeriodRange's Week case on
 * StartOfWeekCurrentCulture, FormatInTimeZone on AsUtc and ConvertToTimeZone,
 * ToRelativeDescription on FormatInTimeZone, and FormatDuration on FormatHours.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CalendarUtilities
{
    internal static class DateExtensions
    {
        /// <summary>
        /// Runs once, before the first member of the class is used, so every LiteralLookup.Get call
        /// below finds the lookup ready.
        /// </summary>
        static DateExtensions()
        {
            Strings.LiteralLookup.Initialize();
        }

        /// <summary>
        /// Sunday maps to 1 and so on through Friday to 6; Saturday and any value outside the named
        /// days fall to the discard arm and give 7.
        /// </summary>
        public static int ToIsoDayNumber(System.DayOfWeek dayOfWeek) => dayOfWeek switch
        {
            System.DayOfWeek.Sunday => 1,
            System.DayOfWeek.Monday => 2,
            System.DayOfWeek.Tuesday => 3,
            System.DayOfWeek.Wednesday => 4,
            System.DayOfWeek.Thursday => 5,
            System.DayOfWeek.Friday => 6,
            _ => 7,
        };

        public static System.DayOfWeek ParseDayOfWeek(string text)
        {
            // Only the first two characters decide, lowercased with the current culture, so any
            // text with a matching prefix is accepted; null text throws NullReferenceException and
            // text shorter than two characters makes Substring throw ArgumentOutOfRangeException.
            var prefix = text.Substring(0, 2).ToLower();
            if (prefix == Strings.LiteralLookup.Get(~-1707277612 ^ 1707277611))
                return System.DayOfWeek.Sunday;
            if (prefix == Strings.LiteralLookup.Get(-993157317 ^ -993157333))
                return System.DayOfWeek.Monday;
            if (prefix == Strings.LiteralLookup.Get(2037971900 ^ 2037971892))
                return System.DayOfWeek.Tuesday;
            if (prefix == Strings.LiteralLookup.Get(1092455399 ^ 1092455423))
                return System.DayOfWeek.Wednesday;
            if (prefix == Strings.LiteralLookup.Get(1477216416 ^ 1477216384))
                return System.DayOfWeek.Thursday;
            if (prefix == Strings.LiteralLookup.Get(2037971900 ^ 2037971860))
                return System.DayOfWeek.Friday;
            if (prefix == Strings.LiteralLookup.Get(-2110820415 << 6 ^ -1948520336))
                return System.DayOfWeek.Saturday;
            // No prefix matched: the thrown message wraps the original text between two looked-up
            // pieces.
            throw new System.Exception(string.Concat(Strings.LiteralLookup.Get(-598628768 ^ -598628776), text, Strings.LiteralLookup.Get(-2110820415 << 6 ^ -1948520400)));
        }

        /// <summary>
        /// 計算下一個運行時間
        /// </summary>
        /// <param name="baseTime">基準時間</param>
        /// <param name="num">數量</param>
        /// <param name="basePlusOffset">基準加偏移量(分鐘)</param>
        /// <param name="atLeastNTimes">是否依間隔或時段規則計算 (否則使用上次運行時間的時刻)</param>
        /// <param name="exclusiveUntil">排除結束時間</param>
        /// <param name="lastCron">上次運行時間(用於時間日規則)</param>
        /// <param name="freqRuleTimeDict">時間頻率規則組合</param>
        /// <param name="DayOfWeeks">週間循環規則 (0-6)</param>
        public static System.DateTime FindNextScheduledTime(
            System.DateTime baseTime,
            int num,
            int basePlusOffset,
            bool atLeastNTimes,
            System.DateTime lastCron,
            System.DateTime exclusiveUntil,
            System.Collections.Generic.SortedList<System.TimeSpan, System.TimeSpan> freqRuleTimeDict,
            System.DayOfWeek[] DayOfWeeks)
        {
            // Set only once a usable candidate time for the matched weekday is found, and reset
            // after each matched day so one day's result cannot carry into the next.
            bool atLeastNTimesFlag = false;//至少N天 標記
            // Without weekdays the schedule is one-off: lastCron itself is the run and counts only
            // if strictly after baseTime, and MaxValue means it never happens.
            if (DayOfWeeks == null)
            {
                //非週期規則 上次運行時間需晚於基準時間 否則不會發生
                if (!(lastCron > baseTime)) return System.DateTime.MaxValue;
                return lastCron;
            }
            else//週期循環 
            {
                //排除結束時間不為最大值  & 小於 基準時間 則不會發生
                if (exclusiveUntil != System.DateTime.MaxValue && exclusiveUntil <= baseTime) return System.DateTime.MaxValue;
                // Starts from the later calendar date of baseTime and lastCron, at midnight, so a
                // slot later on that day is still found.
                System.DateTime DateMoveNSomeTime = (baseTime > lastCron ? baseTime.Date : lastCron.Date);
                int n = 0;
                // n runs from 0 to 7, so at most eight consecutive days are tried; if none yields
                // a time, and exclusiveUntil did not end the scan first, control reaches the throw
                // at the end, which is also what an empty DayOfWeeks array leads to.
                while (n <= 7)
                {
                    //傳入天數
                    foreach (var DayOfWeek in DayOfWeeks)
                    {
                        //屬於哪一天
                        if (DateMoveNSomeTime.Date.DayOfWeek == DayOfWeek)
                        {
                            // When the interval/slot rules are off, the candidate reuses
                            // lastCron's time of day on the matching weekday, on baseTime's own
                            // day only while that time is still ahead.
                            if (!atLeastNTimes)
                            {
                                // Example: lastCron at 08:30, baseTime Tuesday 09:00, weekdays
                                // Tuesday and Thursday: Tuesday 08:30 is not after baseTime, so
                                // the flag stays false and the scan goes on to return Thursday
                                // 08:30.
                                DateMoveNSomeTime = DateMoveNSomeTime.Add(lastCron.TimeOfDay);
                                atLeastNTimesFlag = DateMoveNSomeTime > baseTime;
                            }
                            else if (num > 0)
                            {
                                //同一天 需大於基準時間
                                if (DateMoveNSomeTime.Date <= baseTime.Date)
                                {
                                    // Rounds to the next multiple of num minutes after baseTime's
                                    // time of day: 10:07 is 607 minutes, with num 15 that gives
                                    // 622, minus 622 % 15 = 7 leaves 615, so 10:15 before
                                    // basePlusOffset is added; a baseTime of exactly 10:15 gives
                                    // 10:30, and seconds are dropped by the int cast.
                                    var minutes = (int)baseTime.TimeOfDay.TotalMinutes + num;
                                    minutes -= minutes % num;

                                    DateMoveNSomeTime = DateMoveNSomeTime.Date.AddMinutes(minutes + basePlusOffset);
                                }
                                else
                                {
                                    // On a day after baseTime's date the first slot is num minutes
                                    // past midnight plus the offset, for example 00:15 for num 15
                                    // and offset 0.
                                    DateMoveNSomeTime = DateMoveNSomeTime.Date.AddMinutes(num + basePlusOffset);
                                }
                                atLeastNTimesFlag = true;
                            }
                            else
                            {
                                // On baseTime's own day the search starts from baseTime so only
                                // slots after it qualify; on later days it stays at midnight.
                                if (DateMoveNSomeTime.Date <= baseTime.Date)
                                {
                                    DateMoveNSomeTime = baseTime;
                                }
                                //依據頻率規則區塊 取得第一個大於起始時間的時段
                                // On a later day a slot at midnight itself counts too.
                                foreach (var key in freqRuleTimeDict.Keys)
                                {
                                    // freqRuleTimeDict is a SortedList, so keys come in ascending
                                    // order and the first hit is the earliest qualifying slot; if
                                    // no key qualifies the flag stays false and the day is
                                    // skipped.
                                    if (key > DateMoveNSomeTime.TimeOfDay || DateMoveNSomeTime.Date > baseTime.Date)
                                    {
                                        DateMoveNSomeTime = DateMoveNSomeTime.Date.Add(key);
                                        atLeastNTimesFlag = true;
                                        break;
                                    }
                                }
                            }
                            //超過結束時間 則不會發生
                            if (!(exclusiveUntil != System.DateTime.MaxValue && DateMoveNSomeTime > exclusiveUntil))
                            {
                                // A candidate is returned only if it is still on the matched
                                // weekday, meaning the minutes plus offset did not carry it past
                                // midnight, and the flag shows a real slot was found.
                                if (DateMoveNSomeTime.Date.DayOfWeek == DayOfWeek && atLeastNTimesFlag)
                                    return DateMoveNSomeTime;

                                //如果更新的日期已跨到其他天 則退回一天
                                if (DateMoveNSomeTime.Date.DayOfWeek != DayOfWeek)
                                {
                                    // Example: baseTime 23:50 with num 15 gives 1440 minutes,
                                    // which is the next midnight; stepping back one day puts the
                                    // date on the matched day, so the AddDays(1) below resumes the
                                    // scan from the following day.
                                    DateMoveNSomeTime = DateMoveNSomeTime.Date.AddDays(-1);
                                }
                                atLeastNTimesFlag = false;
                                // Leaves the inner loop so later entries in DayOfWeeks are not
                                // compared against the same day; duplicate weekdays therefore
                                // change nothing.
                                break;
                            }
                            else return System.DateTime.MaxValue;
                        }
                    }
                    // Moves to the next midnight; once that is past a bounded exclusiveUntil, no
                    // later day can qualify.
                    DateMoveNSomeTime = DateMoveNSomeTime.Date.AddDays(1);
                    //變換天數
                    if (exclusiveUntil != System.DateTime.MaxValue && DateMoveNSomeTime > exclusiveUntil)
                    {
                        return System.DateTime.MaxValue;
                    }
                    n++;
                }
            }
            // Reached only when eight days passed without a returned time.
            throw new System.Exception(Strings.LiteralLookup.Get(1397888835 ^ 1397888821));
        }

        public static System.DateTime StartOfWeekCurrentCulture(this System.DateTime date) => date.StartOfWeek(System.Globalization.CultureInfo.CurrentCulture);

        public static System.DateTime StartOfWeek(this System.DateTime date, System.Globalization.CultureInfo culture)
        {
            // Walks back one day at a time from the date part until it reaches the culture's first
            // weekday, at most six steps; the time of day is dropped, and the date itself is
            // returned when it already is that weekday.
            var firstDay = culture.DateTimeFormat.FirstDayOfWeek;
            var val = date.Date;
            while (val.DayOfWeek != firstDay)
            {
                val = val.AddDays(-1);
            }

            return val;
        }

        /// <summary>
        /// The new DateTime has Kind Unspecified and no time of day, whatever dt carried.
        /// </summary>
        public static System.DateTime StartOfMonth(this System.DateTime date) => new System.DateTime(date.Year, date.Month, 1);

        /// <summary>
        /// 依年、季、月、週、日、時、分、秒取得年季月週的開始與結束日期
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="interval"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static Timing.TimeRange GetPeriodRange(System.DateTime dt, PeriodTypes.PeriodUnit interval, int offset = 0)
        {
            // Start is the first instant of the period and End its last whole second, hh:59:59
            // with no fraction; offset then shifts both by whole periods, and negative values move
            // back.
            var p = new Timing.TimeRange();
            switch (interval)
            {
                case PeriodTypes.PeriodUnit.Year:
                    p.Start = new System.DateTime(dt.Year, 1, 1);
                    p.End = new System.DateTime(
                        dt.Year,
                        12,
                        System.DateTime.DaysInMonth(dt.Year, 12),
                        23,
                        59,
                        59);
                    p.Start = p.Start.AddYears(offset);
                    p.End = p.End.AddYears(offset);
                    break;

                case PeriodTypes.PeriodUnit.Quarter:

                    // Months are grouped in threes: month 5 gives (4 / 3) * 3 + 1 = 4 as the start
                    // month and 6 as the end month.
                    p.Start = new System.DateTime(dt.Year, (dt.Month - 1) / 3 * 3 + 1, 1);
                    p.End = new System.DateTime(
                        dt.Year,
                        (dt.Month - 1) / 3 * 3 + 3,
                        System.DateTime.DaysInMonth(dt.Year, (dt.Month - 1) / 3 * 3 + 3),
                        23,
                        59,
                        59);
                    p.Start = p.Start.AddMonths(3 * offset);
                    // AddMonths clamps the day, so End is moved from the day after it, the 1st, and
                    // stepped back: Mar 31 moved by one quarter gives Jun 30, Jun 30 gives Sep 30.
                    p.End = p.End.AddDays(1).AddMonths(3 * offset).AddDays(-1);
                    break;

                case PeriodTypes.PeriodUnit.Month:

                    p.Start = new System.DateTime(dt.Year, dt.Month, 1);
                    p.End = new System.DateTime(
                        dt.Year,
                        dt.Month,
                        System.DateTime.DaysInMonth(dt.Year, dt.Month),
                        23,
                        59,
                        59);
                    p.Start = p.Start.AddMonths(offset);
                    // Same day-after step as Quarter: an End of Jan 31 23:59:59 with offset 1 goes
                    // to Feb 1, then Mar 1, then back to the last day of February, keeping
                    // 23:59:59.
                    p.End = p.End.AddDays(1).AddMonths(offset).AddDays(-1);
                    break;

                case PeriodTypes.PeriodUnit.Day:

                    p.Start = new System.DateTime(dt.Year, dt.Month, dt.Day);
                    p.End = new System.DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59);
                    p.Start = p.Start.AddDays(offset);
                    p.End = p.End.AddDays(offset);
                    break;

                case PeriodTypes.PeriodUnit.Week:

                    // The week's first day follows CultureInfo.CurrentCulture, so the same dt can
                    // yield different weeks under different cultures.
                    p.Start = StartOfWeekCurrentCulture(dt);
                    p.Start = new System.DateTime(p.Start.Year, p.Start.Month, p.Start.Day, 0, 0, 0);
                    p.End = p.Start.AddDays(6d);
                    p.End = new System.DateTime(
                        p.End.Year,
                        p.End.Month,
                        p.End.Day,
                        23,
                        59,
                        59);
                    p.Start = p.Start.AddDays(7 * offset);
                    p.End = p.End.AddDays(7 * offset);
                    break;

                case PeriodTypes.PeriodUnit.Hour:

                    p.Start = new System.DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0);
                    p.End = new System.DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 59, 59);
                    p.Start = p.Start.AddHours(offset);
                    p.End = p.End.AddHours(offset);
                    break;

                case PeriodTypes.PeriodUnit.HalfHour:

                    // Minutes 0 to 29 fall in the :00 half and 30 to 59 in the :30 half, ending at
                    // :29:59 or :59:59.
                    p.Start = new System.DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute < 30 ? 0 : 30, 0);
                    p.End = new System.DateTime(
                        dt.Year,
                        dt.Month,
                        dt.Day,
                        dt.Hour,
                        dt.Minute < 30 ? 29 : 59,
                        59);
                    p.Start = p.Start.AddMinutes(30 * offset);
                    p.End = p.End.AddMinutes(30 * offset);
                    break;

                case PeriodTypes.PeriodUnit.QuarterHour:

                    // Integer division floors to the quarter hour: minute 37 gives 30, so the
                    // range runs from :30:00 to :44:59.
                    p.Start = new System.DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute / 15 * 15, 0);
                    p.End = new System.DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute / 15 * 15 + 14, 59);
                    p.Start = p.Start.AddMinutes(15 * offset);
                    p.End = p.End.AddMinutes(15 * offset);
                    break;

                default:

                    // Any other unit throws, with the unit placed between two looked-up pieces of
                    // text.
                    throw new System.ArgumentException($"{Strings.LiteralLookup.Get(1909443696 ^ 1909443714)}{interval}{Strings.LiteralLookup.Get(1808042404 ^ 1808042124)}");
            }
            return p;
        }

        /// <summary>
        /// 取得各週期單位的最長時間長度
        /// </summary>
        /// <param name="interval"></param>
        /// <returns></returns>
        public static System.TimeSpan GetPeriodLength(PeriodTypes.PeriodUnit interval) => interval switch
        {
            PeriodTypes.PeriodUnit.Year => System.TimeSpan.FromDays(366d),
            PeriodTypes.PeriodUnit.Quarter => System.TimeSpan.FromDays(92d),
            PeriodTypes.PeriodUnit.Month => System.TimeSpan.FromDays(31d),
            PeriodTypes.PeriodUnit.Week => System.TimeSpan.FromDays(7d),
            PeriodTypes.PeriodUnit.Day => System.TimeSpan.FromHours(24d),
            PeriodTypes.PeriodUnit.Hour => System.TimeSpan.FromMinutes(60d),
            PeriodTypes.PeriodUnit.HalfHour => System.TimeSpan.FromMinutes(30d),
            PeriodTypes.PeriodUnit.QuarterHour => System.TimeSpan.FromMinutes(15d),
            _ => throw new System.ArgumentException($"{Strings.LiteralLookup.Get(~-1242642729 ^ 1242642906)}{interval}{Strings.LiteralLookup.Get(-1808329886 ^ -1808330166)}"),
        };

        /// <summary>
        /// Only relabels Kind as Utc; the clock value is not shifted, so a local time passed in is
        /// afterwards read as if it were UTC.
        /// </summary>
        public static System.DateTime AsUtc(this System.DateTime dt) => System.DateTime.SpecifyKind(dt, System.DateTimeKind.Utc);

        public static string FormatInTimeZone(this System.DateTime dt, string timeZoneId, string format)
        {
            // dt is treated as UTC whatever its Kind, converted into the zone, and formatted with
            // the invariant culture so names and separators do not follow the machine's culture.
            var converted = dt.AsUtc().ConvertToTimeZone(timeZoneId);
            return converted.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// FindSystemTimeZoneById throws for an unknown id; ConvertTime reads a Local or
        /// Unspecified dt as local time and a Utc dt as UTC.
        /// </summary>
        public static System.DateTime ConvertToTimeZone(this System.DateTime dt, string timeZoneId) => System.TimeZoneInfo.ConvertTime(dt, System.TimeZoneInfo.FindSystemTimeZoneById(timeZoneId));

        public static string ToRelativeDescription(this System.DateTime dt, bool appendTodaySuffix, string timeZoneId)
        {
            string returnVal = null;
            System.DateTime now = System.DateTime.UtcNow;
            int temp;
            // Day buckets compare the UTC calendar date with dt's own date part, not dates in
            // timeZoneId, which only shapes the formatted text; temp is positive for past dates
            // and negative for future ones.
            var diff = now.Date - dt.Date;
            temp = (int)diff.TotalDays;
            // More than a day ahead: dt three days after today's UTC date gives temp -3, and the
            // text carries 3 between a looked-up prefix and suffix.
            if (temp < -1)
            {
                var dayInfo = Strings.LiteralLookup.Get(108756579 >> 1 ^ 54378015);
                var days = -temp;
                returnVal = string.Concat(
                    dayInfo,
                    days.ToString(),
                    Strings.LiteralLookup.Get(1982966505 ^ -330829861 ^ -1703525366));
            }
            else if (temp == -1)
            {
                // One day ahead, the same day and one day back each format dt in the zone and
                // append fixed text; for the same day that text is optional through
                // appendTodaySuffix.
                returnVal = string.Concat(
                    dt.FormatInTimeZone(timeZoneId, Strings.LiteralLookup.Get(~-1528226531 ^ 1528226724)),
                    Strings.LiteralLookup.Get(-2012726731 ^ -2012726431));
            }
            else if (temp == 0)
            {
                returnVal = string.Concat(
                    dt.FormatInTimeZone(timeZoneId, Strings.LiteralLookup.Get(unchecked(-1524044314 + -514688483) ^ -2038732475)),
                    appendTodaySuffix ? Strings.LiteralLookup.Get(unchecked(-(1540651151)) ^ -1540651501) : "");
            }
            else if (temp == 1)
            {
                returnVal = string.Concat(
                    dt.FormatInTimeZone(timeZoneId, Strings.LiteralLookup.Get(331980581 << 6 ^ -228079610)),
                    Strings.LiteralLookup.Get(-559166671 ^ -559166909));
            }
            else if (temp < 7)
            {
                // Two to six days back give only the count with a suffix; seven or more fall to a
                // value formatted in the zone with its own pattern.
                returnVal = string.Concat(
                    temp.ToString(),
                    Strings.LiteralLookup.Get(1980162515 << 2 ^ -669284658));
            }
            else
            {
                returnVal = dt.FormatInTimeZone(timeZoneId, Strings.LiteralLookup.Get(unchecked(-(577424364)) ^ -577423988));
            }
            return returnVal;
        }

        /// <summary>
        /// new DateTimeOffset(dt) takes its offset from dt's Kind, zero for Utc and the local
        /// offset otherwise, before FormatShiftedByMinutes receives it with minutes and format.
        /// </summary>
        public static string FormatWithOffset(this System.DateTime dt, int minutes, string format) => DateTimeOffsetFormatting.DateTimeOffsetExtensions.FormatShiftedByMinutes(new System.DateTimeOffset(dt), minutes, format);

        public static string FormatHours(int hours)
        {
            // Splits the count into whole days and leftover hours: 50 hours gives day 2 and hh 2;
            // a value of 1 in either part uses its own looked-up text without the number.
            int day = hours / 24;
            string dayInfo = "";
            int hh = hours % 24;
            string hr = "";
            if (day == 1)
            {
                dayInfo = Strings.LiteralLookup.Get(~-446886908 ^ 446886475);
            }
            else if (day > 1)
            {
                dayInfo = string.Concat(day.ToString(), Strings.LiteralLookup.Get(460855717 ^ 460855453));
            }
            if (hh == 1)
            {
                hr = Strings.LiteralLookup.Get(1477216416 ^ 1477216542);
            }
            else if (hh > 1)
            {
                hr = string.Concat(hh.ToString(), Strings.LiteralLookup.Get(1144417351 ^ 1144417673));
            }
            // The separator is added only when both parts are non-empty, so 24 yields just the day
            // part and 0 yields an empty string; negative counts leave both parts empty as well.
            return string.Concat(dayInfo, dayInfo != "" && hr != "" ? Strings.LiteralLookup.Get(-1863255713 << 3 ^ -2021143770) : "", hr);
        }

        /// <summary>
        /// The int cast truncates toward zero, so 1 hour 59 minutes is formatted as 1 hour.
        /// </summary>
        public static string FormatDuration(this System.TimeSpan duration) => FormatHours((int)duration.TotalHours);

        /// <summary>
        /// 轉成以int表示的yyyyMM
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static int ToYearMonthKey(this System.DateTime date) => date.Year * 100 + date.Month;

        /// <summary>
        /// 轉成DateTime
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static System.DateTime FromYearMonthKey(int num)
        {
            // Key 202403: division gives year 2024 and the digits after the first four give "03",
            // so month 3; reading the month by position needs a four-digit year, and a month
            // outside 1 to 12 makes the DateTime constructor throw.
            var year = num / 100;
            var month = int.Parse(num.ToString().Substring(4));
            return new DateTime(year, month, 1);
        }
    }
}
