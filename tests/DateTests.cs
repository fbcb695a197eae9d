using System.Globalization;
using App.Calendar;
using DateUtilities;
using PeriodTypes;

namespace BackEnd.Tests;

// Calendar periods (002 DateTimeHelpers, 003 and 004 DateExtensions) and the text they format.
public class CalendarPeriodTests
{
    [Fact]
    public void DateTimeHelpersQuarterHoldsMarchAndDecember()
    {
        var first = DateTimeHelpers.GetPeriodRange(new DateTime(2024, 3, 15, 8, 0, 0), PeriodKinds.PeriodKind.Quarter);
        Assert.Equal(new DateTime(2024, 1, 1), first.Created);
        Assert.Equal(new DateTime(2024, 3, 31, 23, 59, 59), first.Expires);

        var last = DateTimeHelpers.GetPeriodRange(new DateTime(2024, 12, 31), PeriodKinds.PeriodKind.Quarter, -1);
        Assert.Equal(new DateTime(2024, 7, 1), last.Created);
        Assert.Equal(new DateTime(2024, 9, 30, 23, 59, 59), last.Modified);

        // A shifted month ends on its own last day, not on the day clamped from April's 30th.
        var march = DateTimeHelpers.GetPeriodRange(new DateTime(2024, 4, 10), PeriodKinds.PeriodKind.Month, -1);
        Assert.Equal((new DateTime(2024, 3, 1), new DateTime(2024, 3, 31, 23, 59, 59)), (march.Created, march.Expires));
    }

    [Fact]
    public void DateTimeHelpersSingleDailyRunIsNeverInThePast()
    {
        // Runs once at 09:00 on Mondays and Wednesdays; 13 May 2024 is a Monday.
        var start = new DateTime(2024, 5, 6, 9, 0, 0);
        var days = new[] { DayOfWeek.Monday, DayOfWeek.Wednesday };
        DateTime Next(DateTime from) => DateTimeHelpers.NextOccurrence(from, 0, 0, false, start, DateTime.MaxValue, new SortedList<TimeSpan, TimeSpan>(), days);
        Assert.Equal(new DateTime(2024, 5, 13, 9, 0, 0), Next(new DateTime(2024, 5, 13, 8, 0, 0)));
        Assert.Equal(new DateTime(2024, 5, 15, 9, 0, 0), Next(new DateTime(2024, 5, 13, 10, 0, 0)));
    }

    [Fact]
    public void CalendarUtilitiesWeekStartsOnTheCultureFirstDay()
    {
        var saved = CultureInfo.CurrentCulture;
        var monday = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        monday.DateTimeFormat.FirstDayOfWeek = DayOfWeek.Monday;
        try
        {
            CultureInfo.CurrentCulture = monday;
            // Sunday 19 May 2024 belongs to the week of Monday 13 May; one week back is 6..12 May.
            var range = CalendarUtilities.DateExtensions.GetPeriodRange(new DateTime(2024, 5, 19, 22, 0, 0), PeriodUnit.Week, -1);
            Assert.Equal(new DateTime(2024, 5, 6), range.Start);
            Assert.Equal(new DateTime(2024, 5, 12, 23, 59, 59), range.End);

            // A shifted quarter ends on its own last day: Jan..Mar ends on 31 March, not 30.
            var quarter = CalendarUtilities.DateExtensions.GetPeriodRange(new DateTime(2024, 5, 19), PeriodUnit.Quarter, -1);
            Assert.Equal((new DateTime(2024, 1, 1), new DateTime(2024, 3, 31, 23, 59, 59)), (quarter.Start, quarter.End));
            // So does a shifted month: April moved by one is 1..31 May, not 1..30.
            var may = CalendarUtilities.DateExtensions.GetPeriodRange(new DateTime(2024, 4, 10), PeriodUnit.Month, 1);
            Assert.Equal((new DateTime(2024, 5, 1), new DateTime(2024, 5, 31, 23, 59, 59)), (may.Start, may.End));

            // Every 15 minutes on weekdays from Wednesday 10:07, last run on Monday: the search
            // starts on the later day, Wednesday.
            var weekdays = new[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday };
            Assert.Equal(new DateTime(2024, 5, 22, 10, 15, 0), CalendarUtilities.DateExtensions.FindNextScheduledTime(
                new DateTime(2024, 5, 22, 10, 7, 0), 15, 0, true, new DateTime(2024, 5, 20, 8, 0, 0), DateTime.MaxValue, new SortedList<TimeSpan, TimeSpan>(), weekdays));
            // At the last run's time of day: 08:00 has passed on Wednesday, so Thursday's is next.
            Assert.Equal(new DateTime(2024, 5, 23, 8, 0, 0), CalendarUtilities.DateExtensions.FindNextScheduledTime(
                new DateTime(2024, 5, 22, 10, 7, 0), 0, 0, false, new DateTime(2024, 5, 20, 8, 0, 0), DateTime.MaxValue, new SortedList<TimeSpan, TimeSpan>(), weekdays));
        }
        finally
        {
            CultureInfo.CurrentCulture = saved;
        }
    }

    [Fact]
    public void DateUtilitiesLastPeriodsCoverTheirSlice()
    {
        var now = new DateTime(2024, 5, 20, 10, 42, 7);
        var quarter = DateUtilities.DateExtensions.GetPeriodRange(now, RetentionUnit.PeriodKind.LastSemester);
        Assert.Equal((new DateTime(2024, 4, 1), new DateTime(2024, 6, 30, 23, 59, 59)), (quarter.Start, quarter.End));
        var previousQuarter = DateUtilities.DateExtensions.GetPeriodRange(now, RetentionUnit.PeriodKind.LastSemester, -1);
        Assert.Equal((new DateTime(2024, 1, 1), new DateTime(2024, 3, 31, 23, 59, 59)), (previousQuarter.Start, previousQuarter.End));
        // Shifted months and quarters end on their own last day, not on one clamped from another month.
        var afterApril = DateUtilities.DateExtensions.GetPeriodRange(new DateTime(2024, 4, 10), RetentionUnit.PeriodKind.LastMonth, -1);
        var afterFebruary = DateUtilities.DateExtensions.GetPeriodRange(new DateTime(2023, 2, 10), RetentionUnit.PeriodKind.LastMonth, 1);
        var afterSummer = DateUtilities.DateExtensions.GetPeriodRange(new DateTime(2024, 8, 10), RetentionUnit.PeriodKind.LastSemester, 1);
        Assert.Equal((new DateTime(2024, 3, 31, 23, 59, 59), new DateTime(2023, 3, 31, 23, 59, 59), new DateTime(2024, 12, 31, 23, 59, 59)), (afterApril.End, afterFebruary.End, afterSummer.End));

        var quarterHour = DateUtilities.DateExtensions.GetPeriodRange(now, RetentionUnit.PeriodKind.Last15Minutes);
        Assert.Equal((new DateTime(2024, 5, 20, 10, 30, 0), new DateTime(2024, 5, 20, 10, 44, 59)), (quarterHour.Start, quarterHour.End));

        // The next half hour after 10:30-10:59:59.
        var halfHour = DateUtilities.DateExtensions.GetPeriodRange(now, RetentionUnit.PeriodKind.Last30Minutes, 1);
        Assert.Equal((new DateTime(2024, 5, 20, 11, 0, 0), new DateTime(2024, 5, 20, 11, 29, 59)), (halfHour.Start, halfHour.End));

        // Daily is the logger's name for LastDay; None is no period at all.
        var day = DateUtilities.DateExtensions.GetPeriodRange(now, RetentionUnit.PeriodKind.Daily);
        Assert.Equal((now.Date, now.Date.AddSeconds(86399)), (day.Start, day.End));
        Assert.Throws<ArgumentException>(() => DateUtilities.DateExtensions.GetPeriodRange(now, RetentionUnit.PeriodKind.None));
    }

    [Fact]
    public void RelativeDescriptionPicksTheDayBranch()
    {
        var today = DateTime.Now.Date.AddHours(9).AddMinutes(5);
        Assert.Equal("09:05 today", today.ToRelativeDescription(true, "UTC"));
        Assert.Equal("09:05 yesterday", today.AddDays(-1).ToRelativeDescription(true, "UTC"));
        Assert.Equal("09:05 tomorrow", today.AddDays(1).ToRelativeDescription(false, "UTC"));
        Assert.Equal("in 3 days", today.AddDays(3).ToRelativeDescription(true, "UTC"));
        Assert.Equal("6 days ago", today.AddDays(-6).ToRelativeDescription(true, "UTC"));
        Assert.Equal(today.AddDays(-7).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), today.AddDays(-7).ToRelativeDescription(true, "UTC"));
        // The day is the one in the zone the time is shown in, at either end of that day.
        foreach (var (zone, hours) in new[] { ("Etc/GMT-12", 12), ("Etc/GMT+11", -11) })
        {
            DateTime zoneToday = DateTime.UtcNow.AddHours(hours).Date;
            Assert.Equal("00:30 today", zoneToday.AddMinutes(30).AddHours(-hours).ToRelativeDescription(true, zone));
            Assert.Equal("23:30 today", zoneToday.AddMinutes(23 * 60 + 30).AddHours(-hours).ToRelativeDescription(true, zone));
        }
    }

    [Fact]
    public void NextScheduledTimeIsAtOrAfterNow()
    {
        var weekdays = new[] { DayOfWeek.Wednesday, DayOfWeek.Thursday };
        var wednesday = new DateTime(2024, 5, 22, 13, 0, 0);
        // At the from date's time of day: 08:00 has passed on Wednesday, so Thursday's is next.
        Assert.Equal(new DateTime(2024, 5, 23, 8, 0, 0), DateUtilities.DateExtensions.NextScheduledTime(
            wednesday, 0, 0, false, new DateTime(2024, 5, 1, 8, 0, 0), DateTime.MaxValue, new SortedList<TimeSpan, TimeSpan>(), weekdays));
        // At slots: after 12:00 on Wednesday, Thursday's first slot is midnight.
        var slots = new SortedList<TimeSpan, TimeSpan> { { TimeSpan.Zero, TimeSpan.Zero }, { TimeSpan.FromHours(12), TimeSpan.Zero } };
        Assert.Equal(new DateTime(2024, 5, 23), DateUtilities.DateExtensions.NextScheduledTime(
            wednesday, 0, 0, true, DateTime.MinValue, DateTime.MaxValue, slots, weekdays));
    }

    [Fact]
    public void FormatHoursJoinsDaysAndHoursOnlyWhenBothArePresent()
    {
        // The unit words are hidden strings ("<id>"); the numbers and the joining are computed.
        string both = DateTimeHelpers.FormatHours(50);
        Assert.Matches("^2<-?\\d+><-?\\d+>2<-?\\d+>$", both);
        Assert.Matches("^2<-?\\d+>$", DateTimeHelpers.FormatHours(48));
        Assert.Equal("", new TimeSpan(0, 59, 0).ToDurationText());
        // 004's copy writes its units as plain text: the rest of 50 hours is hours.
        Assert.Equal("2 days 2 hours", DateUtilities.DateExtensions.FormatHoursAsDuration(50));
    }
}

// Date-time offsets: the three DateTimeOffsetExtensions.
public class DateTimeOffsetTests
{
    static readonly DateTimeOffset Noon = new DateTimeOffset(2024, 3, 5, 12, 0, 0, TimeSpan.Zero);

    [Fact]
    public void DateFormattingShiftsOffsetAndZone()
    {
        Assert.Equal("2024-03-05 17:30 +05:30", DateFormatting.DateTimeOffsetExtensions.FormatAtOffset(Noon, 330, "yyyy-MM-dd HH:mm zzz"));
        Assert.Equal("17:30", DateFormatting.DateTimeOffsetExtensions.FormatInTimeZone(Noon, "Asia/Kolkata", "HH:mm"));
        Assert.Equal(305, DateFormatting.DateTimeOffsetExtensions.ToMonthDayKey(Noon));
        // DateTimeHelpers formats a DateTime through the same offset change.
        Assert.Equal("10:00", new DateTime(2024, 3, 5, 12, 0, 0, DateTimeKind.Utc).FormatWithOffset(-120, "HH:mm"));
    }

    [Fact]
    public void DateFormattingRelativeTextCountsDays()
    {
        var now = DateTimeOffset.Now;
        Assert.Matches("^3<-?\\d+>$", DateFormatting.DateTimeOffsetExtensions.FormatRelative(now.AddDays(-3), false, 0));
        Assert.Matches("^<-?\\d+>4<-?\\d+>$", DateFormatting.DateTimeOffsetExtensions.FormatRelativeInTimeZone(now.AddDays(4), false, "UTC"));
        // Today: the suffix is there only when asked for.
        string plain = DateFormatting.DateTimeOffsetExtensions.FormatRelative(now, false, 0);
        string marked = DateFormatting.DateTimeOffsetExtensions.FormatRelative(now, true, 0);
        Assert.StartsWith(plain, marked);
        Assert.NotEqual(plain, marked);
    }

    [Fact]
    public void DateTimeOffsetFormattingConvertsAndRejectsUnknownZone()
    {
        Assert.Equal("2024-03-05 07:00", DateTimeOffsetFormatting.DateTimeOffsetExtensions.FormatShiftedByMinutes(Noon, -300, "yyyy-MM-dd HH:mm"));
        Assert.Equal(TimeSpan.FromMinutes(330), DateTimeOffsetFormatting.DateTimeOffsetExtensions.ConvertToTimeZone(Noon, "Asia/Kolkata").Offset);
        Assert.Throws<TimeZoneNotFoundException>(() => DateTimeOffsetFormatting.DateTimeOffsetExtensions.ConvertToTimeZone(Noon, "No/Such_Zone"));
        Assert.Equal(202403, DateTimeOffsetFormatting.DateTimeOffsetExtensions.ToYearMonthKey(Noon));
        // The relative day count is positive in the past: one day back is yesterday, one ahead
        // tomorrow, and more than one ahead is a count of days ahead.
        var now = DateTimeOffset.Now;
        Assert.Equal("Yesterday ", DateTimeOffsetFormatting.DateTimeOffsetExtensions.ToRelativeTime(now.AddHours(-25), false, 0));
        Assert.Equal("Tomorrow ", DateTimeOffsetFormatting.DateTimeOffsetExtensions.ToRelativeTime(now.AddHours(25), false, 0));
        Assert.Equal("in 3 days", DateTimeOffsetFormatting.DateTimeOffsetExtensions.ToRelativeTime(now.AddDays(3.5), false, 0));
        Assert.Equal("Yesterday ", DateTimeOffsetFormatting.DateTimeOffsetExtensions.ToRelativeTimeWithFormat(now.AddHours(-25), false, "UTC"));
        Assert.Equal("Tomorrow ", DateTimeOffsetFormatting.DateTimeOffsetExtensions.ToRelativeTimeWithFormat(now.AddHours(25), false, "UTC"));
        Assert.Equal("in 3 days", DateTimeOffsetFormatting.DateTimeOffsetExtensions.ToRelativeTimeWithFormat(now.AddDays(3.5), false, "UTC"));
    }

    [Fact]
    public void RelativeTimeFormatsInTimeZoneAndCountsDays()
    {
        Assert.Equal("17:30", RelativeTime.DateTimeOffsetExtensions.FormatInTimeZone(Noon, "Asia/Kolkata", "HH:mm"));
        var shifted = RelativeTime.DateTimeOffsetExtensions.WithOffsetMinutes(Noon, 60);
        Assert.Equal((13, TimeSpan.FromHours(1)), (shifted.Hour, shifted.Offset));
        var now = DateTimeOffset.Now;
        Assert.Matches("^5<-?\\d+>$", RelativeTime.DateTimeOffsetExtensions.ToRelativeText(now.AddDays(-5), true, 0));
        Assert.Matches("^<-?\\d+>2<-?\\d+>$", RelativeTime.DateTimeOffsetExtensions.ToRelativeTextInTimeZone(now.AddDays(2), true, "UTC"));
    }
}
