namespace RetentionUnit
{
    /// <summary>
    /// The period that one log file covers, counted back from now. Daily and Day are the logger's
    /// names for LastDay.
    /// </summary>
    internal enum PeriodKind
    {
        None,
        LastYear,
        LastSemester,
        LastMonth,
        LastWeek,
        LastDay,
        LastHour,
        Last30Minutes,
        Last15Minutes,
        Daily = LastDay,
        Day = LastDay
    }
}
