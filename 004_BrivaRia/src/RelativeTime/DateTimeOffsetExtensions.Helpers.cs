using System;
using System.Globalization;

// The helpers DateTimeOffsetExtensions calls as X.QbnB6MLfNO(args, X.Token): each token is the
// operation that the call method applies to the arguments.
namespace RelativeTime
{
    static class zFuLsyv8n3MnJRRZrOn
    {
        public static readonly Func<DateTimeOffset, string, IFormatProvider, string> c5mvdtBKP4 = (value, format, provider) => value.ToString(format, provider);

        public static string QbnB6MLfNO(ref DateTimeOffset value, string format, IFormatProvider provider, Func<DateTimeOffset, string, IFormatProvider, string> op) => op(value, format, provider);
    }

    static class F9fMXJBesZH3mPIvAQL
    {
        // Invariant, as in the plain copy of these formatters (DateExtensions.FormatInTimeZone).
        public static readonly Func<CultureInfo> kJpvDCfMj1 = () => CultureInfo.InvariantCulture;

        public static CultureInfo QbnB6MLfNO(Func<CultureInfo> op) => op();
    }

    static class a9tGPHvwscx8S0597ao
    {
        public static readonly Func<DateTimeOffset, TimeZoneInfo, DateTimeOffset> F8Bv5Foh3c = TimeZoneInfo.ConvertTime;

        public static DateTimeOffset QbnB6MLfNO(DateTimeOffset value, TimeZoneInfo zone, Func<DateTimeOffset, TimeZoneInfo, DateTimeOffset> op) => op(value, zone);
    }

    static class fMsomRvtvKNe59QYSeZ
    {
        public static readonly Func<string, TimeZoneInfo> cpmv1DsiDO = TimeZoneInfo.FindSystemTimeZoneById;

        public static TimeZoneInfo QbnB6MLfNO(string id, Func<string, TimeZoneInfo> op) => op(id);
    }

    static class q3viNlvbTycmmx1nfCO
    {
        public static readonly Func<DateTimeOffset, TimeSpan, DateTimeOffset> dknvKQmc5X = (value, offset) => value.ToOffset(offset);

        public static DateTimeOffset QbnB6MLfNO(ref DateTimeOffset value, TimeSpan offset, Func<DateTimeOffset, TimeSpan, DateTimeOffset> op) => op(value, offset);
    }

    static class DrEm4qvX8kvvncJDBQm
    {
        public static readonly Func<DateTimeOffset> Yn1vSwXl8X = () => DateTimeOffset.Now;

        public static DateTimeOffset QbnB6MLfNO(Func<DateTimeOffset> op) => op();
    }

    static class PcyHhXv0Q0J1Bg75bbM
    {
        public static readonly Func<DateTimeOffset, DateTime> qjFvHYiQXn = value => value.Date;

        public static DateTime QbnB6MLfNO(ref DateTimeOffset value, Func<DateTimeOffset, DateTime> op) => op(value);
    }

    static class DateSubtractor
    {
        public static readonly Func<DateTime, DateTime, TimeSpan> MckvlKrRuH = (a, b) => a - b;

        public static TimeSpan QbnB6MLfNO(DateTime a, DateTime b, Func<DateTime, DateTime, TimeSpan> op) => op(a, b);
    }

    static class IntToStringHelper
    {
        public static readonly Func<int, string> ovKvTnudAU = value => value.ToString();

        public static string QbnB6MLfNO(ref int value, Func<int, string> op) => op(value);
    }

    static class AccountInfoFactory
    {
        public static readonly Func<string, string, string> delvug3oyb = string.Concat;

        public static string QbnB6MLfNO(string a, string b, Func<string, string, string> op) => op(a, b);
    }

    static class iZ1gb4vMEaNpXxHj9e6
    {
        public static readonly Func<DateTimeOffset, int> yMDv9FGHA6 = value => value.Month;
        public static readonly Func<DateTimeOffset, int> YIgveAaMVw = value => value.Day;

        public static int QbnB6MLfNO(ref DateTimeOffset value, Func<DateTimeOffset, int> op) => op(value);
    }
}

// Helper names shared with other files: each file adds its own tokens and call method.
internal static partial class TimeSpanComparer
{
    public static readonly Func<TimeSpan, double> NCHv4CyXPa = value => value.TotalDays;

    public static double QbnB6MLfNO(ref TimeSpan value, Func<TimeSpan, double> op) => op(value);
}

internal static partial class StringFormatter
{
    public static readonly Func<string, string, string, string> iltBpSXUWN = string.Concat;

    public static string QbnB6MLfNO(string a, string b, string c, Func<string, string, string, string> op) => op(a, b, c);
}
