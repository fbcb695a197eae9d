using System;
using PathHelpers;

namespace PathUtilities;

/// <summary>
/// Forwards each member to PathHelpers.PathUtility, which does the work.
/// </summary>
internal static class PathUtil
{
    public static bool ArePathsEqual(string first, string second) => PathUtility.PathEquals(first, second);

    // The base directory comes second here and first in FindInPath.
    public static string ResolvePathInBase(string fileName, string baseDir) => PathUtility.FindInPath(baseDir, fileName);

    public static string ApplyAffix(string path, string affix, bool prepend) => PathUtility.AppendSegment(path, affix, prepend);

    /// <summary>
    /// The counterpart of PathUtility.GetPeriodFilePath for RetentionUnit.PeriodKind: the start of the
    /// period holding time, written in dateFormat, goes between the file name and its extension.
    /// </summary>
    public static string AppendPeriodToFileName(DateTime time, string fileName, RetentionUnit.PeriodKind period, string dateFormat)
    {
        return PathUtility.AppendSegment(fileName, DateUtilities.DateExtensions.GetPeriodRange(time, period).Start.ToString(dateFormat), false);
    }
}
