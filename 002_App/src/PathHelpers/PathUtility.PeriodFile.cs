using System;

#nullable enable

namespace PathHelpers;

internal static partial class PathUtility
{
    /// <summary>
    /// Puts the start of the period holding time, written in dateFormat, after the file name and
    /// before the extension, so every period gets its own file: "app_.log" with Day and
    /// "yyyy_MM_dd" gives "app_2024_03_05.log".
    /// </summary>
    public static string GetPeriodFilePath(DateTime time, string basePath, PeriodKinds.PeriodKind kind, string dateFormat)
    {
        return AppendSegment(basePath, App.Calendar.DateTimeHelpers.GetPeriodRange(time, kind).Created.ToString(dateFormat), false);
    }
}
