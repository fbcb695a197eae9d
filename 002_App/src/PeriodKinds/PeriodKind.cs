namespace PeriodKinds
{
    /// <summary>The period that one log file covers; None keeps a single file.</summary>
    internal enum PeriodKind
    {
        None,
        Year,
        Quarter,
        Month,
        Week,
        Day,
        Hour,
        HalfHour,
        QuarterHour,
        // The logger's default period, the same as Day.
        AllRepeat = Day
    }
}
