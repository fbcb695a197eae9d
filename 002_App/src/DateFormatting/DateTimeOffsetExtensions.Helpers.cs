// The helpers DateTimeOffsetExtensions calls as X.eZGJ28MCcY(args, X.Token): each token is the
// operation that the call method applies to the arguments.
namespace DateFormatting
{
    using System;
    using System.Globalization;

    /// <summary>
    /// eZGJ28MCcY only forwards its arguments to the token, so eZGJ28MCcY(ref v, "yyyy", p,
    /// iAS55SYC3U) returns v.ToString("yyyy", p).
    /// </summary>
    internal static class DateFormatter2
    {
        public static readonly Func<DateTimeOffset, string, IFormatProvider, string> iAS55SYC3U = (value, format, provider) => value.ToString(format, provider);

        /// <summary>
        /// The ref parameter is only read: the token gets a copy, so the caller's value is never
        /// changed here.
        /// </summary>
        public static string eZGJ28MCcY(ref DateTimeOffset value, string format, IFormatProvider provider, Func<DateTimeOffset, string, IFormatProvider, string> op) => op(value, format, provider);
    }

    internal static class CultureProvider
    {
        // Invariant, as in the plain copies of these formatters (DateTimeHelpers.FormatWithZone).
        public static readonly Func<CultureInfo> on45s5qeH6 = () => CultureInfo.InvariantCulture;

        /// <summary>
        /// The token runs on every call, so with on45s5qeH6 the result is always
        /// CultureInfo.InvariantCulture, whatever the thread's culture.
        /// </summary>
        public static CultureInfo eZGJ28MCcY(Func<CultureInfo> op) => op();
    }

    internal static class TimeZoneConverter
    {
        /// <summary>
        /// The same instant in the zone's offset at that instant: 12:00 +00:00 into a zone at
        /// +02:00 gives 14:00 +02:00.
        /// </summary>
        public static readonly Func<DateTimeOffset, TimeZoneInfo, DateTimeOffset> eyE5rhZmNR = TimeZoneInfo.ConvertTime;

        public static DateTimeOffset eZGJ28MCcY(DateTimeOffset value, TimeZoneInfo zone, Func<DateTimeOffset, TimeZoneInfo, DateTimeOffset> op) => op(value, zone);
    }

    internal static class TimeZoneNameResolver
    {
        /// <summary>
        /// FindSystemTimeZoneById throws TimeZoneNotFoundException for an id the system doesn't
        /// know, and eZGJ28MCcY passes it on unchanged.
        /// </summary>
        public static readonly Func<string, TimeZoneInfo> USx5DVMdGC = TimeZoneInfo.FindSystemTimeZoneById;

        public static TimeZoneInfo eZGJ28MCcY(string id, Func<string, TimeZoneInfo> op) => op(id);
    }

    internal static class DateOffsetAdjuster
    {
        /// <summary>
        /// ToOffset changes only the shown offset, not the instant: 10:00 +01:00 with a zero offset
        /// gives 09:00 +00:00.
        /// </summary>
        public static readonly Func<DateTimeOffset, TimeSpan, DateTimeOffset> CGb5TB3PQj = (value, offset) => value.ToOffset(offset);

        public static DateTimeOffset eZGJ28MCcY(ref DateTimeOffset value, TimeSpan offset, Func<DateTimeOffset, TimeSpan, DateTimeOffset> op) => op(value, offset);
    }

    internal static class DateTimeOffsetFactory
    {
        public static readonly Func<DateTimeOffset> EOJ5bpyvVp = () => DateTimeOffset.Now;

        public static DateTimeOffset eZGJ28MCcY(Func<DateTimeOffset> op) => op();
    }

    internal static class DateComponentAccessor
    {
        /// <summary>
        /// Date drops the time of day and the offset, keeping the calendar date as seen in the
        /// value's own offset.
        /// </summary>
        public static readonly Func<DateTimeOffset, DateTime> n1f5R4MRlo = value => value.Date;

        public static DateTime eZGJ28MCcY(ref DateTimeOffset value, Func<DateTimeOffset, DateTime> op) => op(value);
    }

    internal static class NumberFormatter
    {
        public static readonly Func<int, string> G025AZC94f = value => value.ToString();

        public static string eZGJ28MCcY(ref int value, Func<int, string> op) => op(value);
    }

    internal static class DateComponentReader
    {
        /// <summary>
        /// Read in the value's own offset, not in UTC: 23:30 -02:00 on 31 January gives Day 31 and
        /// Month 1, though in UTC it is already February.
        /// </summary>
        public static readonly Func<DateTimeOffset, int> t6F58UVyFe = value => value.Month;
        public static readonly Func<DateTimeOffset, int> EPy5xjb20L = value => value.Day;

        public static int eZGJ28MCcY(ref DateTimeOffset value, Func<DateTimeOffset, int> op) => op(value);
    }
}

// Helper names shared with other files: each file adds its own tokens and call method.
internal static partial class DateDiffer
{
    /// <summary>
    /// Positive when a is later: the third of a month minus the first gives two days; the Kind of
    /// either value is not taken into account.
    /// </summary>
    public static readonly System.Func<System.DateTime, System.DateTime, System.TimeSpan> RIq5KIXCpW = (a, b) => a - b;

    public static System.TimeSpan eZGJ28MCcY(System.DateTime a, System.DateTime b, System.Func<System.DateTime, System.DateTime, System.TimeSpan> op) => op(a, b);
}

internal static partial class TimeSpanComparer
{
    /// <summary>
    /// TotalDays is fractional: 36 hours gives 1.5.
    /// </summary>
    public static readonly System.Func<System.TimeSpan, double> M9o5aDT865 = value => value.TotalDays;

    public static double eZGJ28MCcY(ref System.TimeSpan value, System.Func<System.TimeSpan, double> op) => op(value);
}

internal static partial class MessageFormatter
{
    /// <summary>
    /// string.Concat treats a null part as empty, so ("a", null, "c") gives "ac".
    /// </summary>
    public static readonly System.Func<string, string, string, string> UMMJ15LAx1 = string.Concat;

    public static string eZGJ28MCcY(string a, string b, string c, System.Func<string, string, string, string> op) => op(a, b, c);
}

internal static partial class PathCombiner
{
    /// <summary>
    /// No separator is added between the parts: ("logs", "app.txt") gives "logsapp.txt".
    /// </summary>
    public static readonly System.Func<string, string, string> oWoPWm8MuS = string.Concat;

    public static string eZGJ28MCcY(string a, string b, System.Func<string, string, string> op) => op(a, b);
}
