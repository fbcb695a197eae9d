/*
 * The units a period can be measured in, from a year down to a quarter hour.
 */
namespace PeriodTypes
{
    internal enum PeriodUnit
    {
        Year,
        Quarter,
        Month,
        Week,
        Day,
        Hour,
        HalfHour,
        QuarterHour
    }
}
