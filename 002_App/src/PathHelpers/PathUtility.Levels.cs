using System;
using System.IO;

#nullable enable

namespace PathHelpers;

internal static partial class PathUtility
{
    /// <summary>
    /// Joins the levels split from dirLevels, less the last count of them, and puts the file name
    /// after them. The split ends with an empty segment, so count 1 keeps every named level and
    /// each further count climbs one level, e.g. ".\\logs\\" with count 1 gives ".\\logs\\" + path.
    /// </summary>
    public static string ResolveLevels(string[] levels, string path, int count)
    {
        var result = "";
        for (var k = 0; k < levels.Length - count; k++)
        {
            result = result + levels[k] + Path.DirectorySeparatorChar;
        }

        return result + path;
    }
}
