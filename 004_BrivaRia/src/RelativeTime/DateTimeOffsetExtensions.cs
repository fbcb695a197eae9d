/*
 * Turns a DateTimeOffset into short text relative to the current time, or into a numeric key. Both
 * relative-text methods count days between now and the value and pick a branch on that count.
 * Times shown in the text are first shifted by minutes or by a unit through the Format and Add
 * helpers. The shift changes only the displayed text, never the day count. So a shift across
 * midnight can pair a time from another day with the label picked for the unshifted value.
 */
using System;

#pragma warning disable
namespace RelativeTime
{
    static class DateTimeOffsetExtensions
    {
        /// <summary>
        /// Shifts through AddUnit and formats the shifted local copy, so the caller's value stays
        /// as it was.
        /// </summary>
        public static string FormatAddingUnit(this System.DateTimeOffset value,string unit,string format)
        {
            System.DateTimeOffset shifted = AddUnit(value,unit);
            return zFuLsyv8n3MnJRRZrOn.QbnB6MLfNO(ref shifted,format,F9fMXJBesZH3mPIvAQL.QbnB6MLfNO(F9fMXJBesZH3mPIvAQL.kJpvDCfMj1),zFuLsyv8n3MnJRRZrOn.c5mvdtBKP4);
        }
        public static string FormatAddingMinutes(this System.DateTimeOffset value,int minutes,string format)
        {
            System.DateTimeOffset shifted = AddMinutes(value,minutes);
            return zFuLsyv8n3MnJRRZrOn.QbnB6MLfNO(ref shifted,format,F9fMXJBesZH3mPIvAQL.QbnB6MLfNO(F9fMXJBesZH3mPIvAQL.kJpvDCfMj1),zFuLsyv8n3MnJRRZrOn.c5mvdtBKP4);
        }
        /// <summary>
        /// unit first goes through a conversion call whose result the outer call combines with
        /// value; which strings are accepted is decided there.
        /// </summary>
        public static System.DateTimeOffset AddUnit(this System.DateTimeOffset value,string unit)
        {
            return a9tGPHvwscx8S0597ao.QbnB6MLfNO(value,fMsomRvtvKNe59QYSeZ.QbnB6MLfNO(unit,fMsomRvtvKNe59QYSeZ.cpmv1DsiDO),a9tGPHvwscx8S0597ao.F8Bv5Foh3c);
        }
        public static System.DateTimeOffset AddMinutes(this System.DateTimeOffset value,int minutes)
        {
            // TimeSpan(0, minutes, 0) normalizes, so 90 gives one hour thirty and a negative count
            // moves back in time; ref reaches only this method's own copy of value.
            return q3viNlvbTycmmx1nfCO.QbnB6MLfNO(ref value,new System.TimeSpan(0,minutes,0),q3viNlvbTycmmx1nfCO.dknvKQmc5X);
        }
        public static string ToRelativeText(this System.DateTimeOffset value,bool includeToday,int minutes)
        {
            string text = null;
            int days;
            System.DateTimeOffset now = DrEm4qvX8kvvncJDBQm.QbnB6MLfNO(DrEm4qvX8kvvncJDBQm.Yn1vSwXl8X);
            // The day count comes from value as passed, before any minute shift, and drives every
            // branch below.
            System.TimeSpan difference = DateSubtractor.QbnB6MLfNO(PcyHhXv0Q0J1Bg75bbM.QbnB6MLfNO(ref now,PcyHhXv0Q0J1Bg75bbM.qjFvHYiQXn),PcyHhXv0Q0J1Bg75bbM.QbnB6MLfNO(ref value,PcyHhXv0Q0J1Bg75bbM.qjFvHYiQXn),DateSubtractor.MckvlKrRuH);
            days = (int)TimeSpanComparer.QbnB6MLfNO(ref difference,TimeSpanComparer.NCHv4CyXPa);
            // Branches are below -1, exactly -1, 0, 1, then 2 to 6, and 7 or more in the final
            // else; a count of -3 is negated to 3 and written into the format.
            if(days < -1)
            {
                string format = StringTable.ConstantsReader.dDVs8AaecH(-2097865687^-2097865357);
                int daysAhead = -days;
                text = StringFormatter.QbnB6MLfNO(format,IntToStringHelper.QbnB6MLfNO(ref daysAhead,IntToStringHelper.ovKvTnudAU),StringTable.ConstantsReader.dDVs8AaecH(-40850988^-40851280),StringFormatter.iltBpSXUWN);
            }
            else if(days == -1)
            {
                text = AccountInfoFactory.QbnB6MLfNO(FormatAddingMinutes(value,minutes,StringTable.ConstantsReader.dDVs8AaecH(1240175966<<1^-1814615090)),StringTable.ConstantsReader.dDVs8AaecH(unchecked(-1258396554+-27888531)^-1286284957),AccountInfoFactory.delvug3oyb);
            }
            else if(days == 0)
            {
                // When includeToday is false, an empty string is passed in place of the label.
                text = AccountInfoFactory.QbnB6MLfNO(FormatAddingMinutes(value,minutes,StringTable.ConstantsReader.dDVs8AaecH(unchecked(-385279359+383199829)^-2079324)),includeToday ? StringTable.ConstantsReader.dDVs8AaecH(482739750^482740136) : "",AccountInfoFactory.delvug3oyb);
            }
            else if(days == 1)
            {
                text = AccountInfoFactory.QbnB6MLfNO(FormatAddingMinutes(value,minutes,StringTable.ConstantsReader.dDVs8AaecH(unchecked(-(1726288271))^-1726288125)),StringTable.ConstantsReader.dDVs8AaecH(482739750^482740152),AccountInfoFactory.delvug3oyb);
            }
            else if(days < 7)
            {
                // For 2 to 6 the count is shown with fixed text and no time, so minutes plays no
                // part here.
                text = AccountInfoFactory.QbnB6MLfNO(IntToStringHelper.QbnB6MLfNO(ref days,IntToStringHelper.ovKvTnudAU),StringTable.ConstantsReader.dDVs8AaecH(unchecked(-385279359+383199829)^-2079368),AccountInfoFactory.delvug3oyb);
            }
            else
            {
                text = FormatAddingMinutes(value,minutes,StringTable.ConstantsReader.dDVs8AaecH(-1202417279^-1202417595));
            }
            return text;
        }
        /// <summary>
        /// Uses the same day count and branches as ToRelativeText, but shifts the shown time with
        /// FormatAddingUnit and unit instead of minutes, and each branch reads its own strings from
        /// the table.
        /// </summary>
        public static string ToRelativeTextWithUnit(this System.DateTimeOffset value,bool includeToday,string unit)
        {
            string text = null;
            int days;
            System.DateTimeOffset now = DrEm4qvX8kvvncJDBQm.QbnB6MLfNO(DrEm4qvX8kvvncJDBQm.Yn1vSwXl8X);
            System.TimeSpan difference = DateSubtractor.QbnB6MLfNO(PcyHhXv0Q0J1Bg75bbM.QbnB6MLfNO(ref now,PcyHhXv0Q0J1Bg75bbM.qjFvHYiQXn),PcyHhXv0Q0J1Bg75bbM.QbnB6MLfNO(ref value,PcyHhXv0Q0J1Bg75bbM.qjFvHYiQXn),DateSubtractor.MckvlKrRuH);
            days = (int)TimeSpanComparer.QbnB6MLfNO(ref difference,TimeSpanComparer.NCHv4CyXPa);
            if(days < -1)
            {
                string format = StringTable.ConstantsReader.dDVs8AaecH(unchecked(-(1397221041))^-1397221355);
                int daysAhead = -days;
                text = StringFormatter.QbnB6MLfNO(format,IntToStringHelper.QbnB6MLfNO(ref daysAhead,IntToStringHelper.ovKvTnudAU),StringTable.ConstantsReader.dDVs8AaecH(-33385974^-33385618),StringFormatter.iltBpSXUWN);
            }
            else if(days == -1)
            {
                text = unchecked(AccountInfoFactory.QbnB6MLfNO(FormatAddingUnit(value,unit,StringTable.ConstantsReader.dDVs8AaecH(-1955485860+1609595118^-345890504)),StringTable.ConstantsReader.dDVs8AaecH(1664689115-54301809^1610387178),AccountInfoFactory.delvug3oyb));
            }
            else if(days == 0)
            {
                text = AccountInfoFactory.QbnB6MLfNO(FormatAddingUnit(value,unit,StringTable.ConstantsReader.dDVs8AaecH(-33385974^-33385608)),includeToday ? StringTable.ConstantsReader.dDVs8AaecH(~-47445621^47446010) : "",AccountInfoFactory.delvug3oyb);
            }
            else if(days == 1)
            {
                text = AccountInfoFactory.QbnB6MLfNO(FormatAddingUnit(value,unit,StringTable.ConstantsReader.dDVs8AaecH(-625437049^-625436683)),StringTable.ConstantsReader.dDVs8AaecH(unchecked(-1320149386- -2117562845)^797413837),AccountInfoFactory.delvug3oyb);
            }
            else if(days < 7)
            {
                // As above, unit is not used in the 2 to 6 branch.
                text = AccountInfoFactory.QbnB6MLfNO(IntToStringHelper.QbnB6MLfNO(ref days,IntToStringHelper.ovKvTnudAU),StringTable.ConstantsReader.dDVs8AaecH(-447231288^-447231130),AccountInfoFactory.delvug3oyb);
            }
            else
            {
                text = FormatAddingUnit(value,unit,StringTable.ConstantsReader.dDVs8AaecH(930082160^930081972));
            }
            return text;
        }
        public static int ToMonthDayKey(this System.DateTimeOffset value)
        {
            // The first part times 100 plus the second. Parts 12 and 5 give 1205, so keys order by
            // the first part, then the second, as long as the second stays below 100.
            return iZ1gb4vMEaNpXxHj9e6.QbnB6MLfNO(ref value,iZ1gb4vMEaNpXxHj9e6.yMDv9FGHA6) * 100 + iZ1gb4vMEaNpXxHj9e6.QbnB6MLfNO(ref value,iZ1gb4vMEaNpXxHj9e6.YIgveAaMVw);
        }
        /// <summary>
        /// Runs once before the class is first used, so the string table is set up before any
        /// method reads from it.
        /// </summary>
        static DateTimeOffsetExtensions()
        {
            StringTable.ConstantsReader.meDsnR4cCQ();
        }
    }
}
