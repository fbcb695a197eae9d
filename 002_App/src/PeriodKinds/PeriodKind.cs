namespace PeriodKinds
{
    /// <summary>The period that one log file covers; None keeps a single file.</summary>
    internal enum PeriodKind
    {
        None,
        AllRepeat,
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
