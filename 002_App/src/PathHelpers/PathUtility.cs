/*
 * Static helpers that reshape file-system path strings: they resolve a file name against relative
 * directory levels, compare and normalize paths, build relative or combined paths, and check
 * names, extensions and wildcard patterns. ResolveAncestor, ResolveParent and ResolveFrom all
 * funnel into ResolvePath, which keeps only the file name and hands the split directory levels to
 * ResolveLevels. ChangeExtension depends on ValidateFileName, and PathEquals depends on
 * NormalizePath. Most methods signal bad input by throwing a plain Exception, not by returning a
 * flag.
 */
using System;
using System.IO;
using System.Linq;

#nullable enable

namespace PathHelpers;

internal static partial class PathUtility
{
    public static string ResolveAncestor(string path, int levels)
    {
        // Path.Combine with "." gives the directory a leading dot, so ResolvePath's check accepts
        // it; "a\\b\\c.txt" gives ".\\a\\b". A bare file name has an empty directory and gives
        // just ".".
        return ResolvePath(path, Path.Combine(".", Path.GetDirectoryName(path)), levels);
    }

    public static string ResolveParent(string path)
    {
        return ResolvePath(path, Path.Combine(".", Path.GetDirectoryName(path)), 1);
    }

    public static string ResolveFrom(string path, string dirLevels)
    {
        return ResolvePath(path, dirLevels, 1);
    }

    public static string ResolvePath(string path, string dirLevels, int count)
    {
        // Only the file name survives; any directory in the input is dropped, and the location
        // comes from dirLevels alone.
        path = Path.GetFileName(path);
        // A relative level string such as "." or "..\\", or a rooted folder, is required; anything
        // else is rejected before splitting.
        if (!dirLevels.StartsWith('.') && !Path.IsPathRooted(dirLevels))
            throw new Exception($"Dir levels { dirLevels } must start with '.', such as '.' or '.\\'!");
        // Forcing a trailing separator means the split always ends with an empty element: "..\\"
        // splits into "..", "".
        if (!dirLevels.EndsWith('\\') && !dirLevels.EndsWith('/'))
            dirLevels = dirLevels + Path.DirectorySeparatorChar;
        var levels = dirLevels.Split(new char[] { '/', '\\' });
        return levels.Length == 0 ? (dirLevels + path) : ResolveLevels(levels, path, count);
    }

    public static void ValidateFileName(string extension)
    {
        // The extension must start with a dot and contain no other dot: ".txt" passes, while
        // ".tar.gz" and "" throw.
        if (!extension.StartsWith("."))
            throw new Exception("Absolute path must be of the form C:\\.");
        if (extension.IndexOf('.', 1) >= 0)
            throw new Exception("Absolute path must not contain a dot in its name.");
    }

    public static bool IsValidName(this string name, int maxLength = 256)
    {
        // Extension method; rejects any platform-invalid file-name character or a length above
        // maxLength, which defaults to 256.
        return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name.Length <= maxLength;
    }

    public static string NormalizePath(string path)
    {
        try
        {
            // GetFullPath resolves relative input against the current directory; trailing
            // separators are then trimmed, so "C:\\dir\\" and "C:\\dir" normalize alike.
            return Path.GetFullPath(path).TrimEnd('/', '\\');
        }
        catch
        {
            // Any failure from GetFullPath is rethrown as ArgumentException and the original
            // exception is dropped.
            throw new ArgumentException($"Path { path } is not a valid path pattern!");
        }
    }

    /// <summary>
    /// A null or empty path on exactly one side makes the paths unequal; on both sides they count
    /// as equal without further comparison.
    /// </summary>
    public static bool PathEquals(string first, string second)
    {
        if (string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(second) || !string.IsNullOrEmpty(first) && string.IsNullOrEmpty(second))
            return false;
        if (string.IsNullOrEmpty(first) && string.IsNullOrEmpty(second))
            return true;
        // The comparison is ordinal, so paths that differ only in letter case are unequal.
        return NormalizePath(first).Equals(NormalizePath(second), StringComparison.Ordinal);
    }

    public static string AppendSegment(string path, string segment, bool prepend)
    {
        // With prepend the segment goes before the name, otherwise between name and extension:
        // "dir\\file.txt" plus "_x" gives "dir\\file_x.txt".
        return Path.Combine(Path.GetDirectoryName(path), (prepend ? segment : "") + Path.GetFileNameWithoutExtension(path) + (prepend ? "" : segment) + Path.GetExtension(path));
    }

    public static string GetRelativePath(string from, string to)
    {
        var fromParts = from.Trim(new char[] { '/', '\\' }).Split(new char[] { '/', '\\' });
        var toParts = to.Trim(new char[] { '/', '\\' }).Split(new char[] { '/', '\\' });
        var common = 0;
        // Counts leading segments that match exactly, with case mattering; the loop index stays at
        // the first mismatch.
        for (common = 0; common < Math.Min(fromParts.Length, toParts.Length); common++)
        {
            if (toParts[common] != fromParts[common])
                break;
        }

        var result = "";
        for (var i = common; i < fromParts.Length; i++)
        {
            // Every unmatched segment of from costs one "..", so from is treated as a directory.
            result = result + ".." + '\\';
        }

        for (var i = common; i < toParts.Length; i++)
        {
            result = result + toParts[i] + '\\';
        }

        // Example: from "a\\b\\c" to "a\\d" gives "..\\..\\d\\". Identical paths give "", and any
        // other result ends with a backslash.
        return result;
    }

    public static string FindInPath(string basePath, string path)
    {
        if (path.EndsWith('\\') || path.EndsWith('/'))
            throw new Exception($"Can't get relative path for a not existed folder folder {path}!");
        basePath = Path.GetFullPath(basePath);
        if (!basePath.EndsWith('\\') && !basePath.EndsWith('/'))
            basePath = basePath + Path.DirectorySeparatorChar;
        if (!path.StartsWith(".."))
        {
            // Without a leading "..", path is simply appended under the base directory.
            return basePath + path.TrimStart(new char[] { '/', '\\' });
        }
        var baseParts = basePath.Trim(new char[] { '/', '\\' }).Split(new char[] { '/', '\\' });
        // Only the directory part is split; the file name is added back at the end.
        var parts = Path.GetDirectoryName(path).Trim(new char[] { '/', '\\' }).Split(new char[] { '/', '\\' });
        var upCount = 0;
        foreach (var part in parts)
        {
            if (part == "..")
            {
                upCount++;
            }
            else
            {
                break;
            }
        }

        // At least one base segment (such as the drive) must remain after climbing.
        if (upCount >= baseParts.Length)
        {
            throw new Exception($"Can't get relative path for a not existed folder folder {path}!");
        }

        var relativePath = "";
        for (var k = 0; k < baseParts.Length - upCount; k++)
        {
            relativePath = relativePath + baseParts[k] + Path.DirectorySeparatorChar;
        }

        for (var k = upCount; k < parts.Length; k++)
        {
            relativePath = relativePath + parts[k] + Path.DirectorySeparatorChar;
        }

        // Example: base "C:\\a\\b" and "..\\c\\f.txt" give "C:\\a\\c\\f.txt".
        return relativePath + Path.GetFileName(path);
    }

    public static bool ContainsInvalidFileNameChars(string value)
    {
        foreach (var invalidChar in Path.GetInvalidFileNameChars())
        {
            if (value.Contains(invalidChar.ToString()))
                return true;
        }

        return false;
    }

    public static string NormalizePattern(string pattern)
    {
        if (pattern == null || pattern == string.Empty)
            throw new Exception("Path to convert can't be empty!");
        // '*' is swapped for a space first so that the single wildcard is not itself rejected as
        // an invalid character.
        if (ContainsInvalidFileNameChars(pattern.Replace('*', ' ')))
            throw new Exception($"Path {pattern } must not contain any invalid file name chars!");
        var starIndex = pattern.IndexOf('*');
        var result = '\\' + pattern;
        if (starIndex >= 0)
        {
            if (pattern.IndexOf('*', starIndex + 1) >= 0)
                throw new Exception($"Path {pattern } should contain only one place of *!");
            if (!pattern.EndsWith(".."))
            {
                // Unless the pattern ends with "..", the star must sit directly before the last
                // dot, as in "flag*.png".
                if (starIndex + 1 != pattern.LastIndexOf('.') || pattern.EndsWith("..\\"))
                    throw new Exception($"Path {pattern} does not start with . and the place of * is not of the form .*");
            }

            // "flag*.png" becomes "\\flag\\.png", then gets a trailing backslash.
            result = result.Replace(".\\", "Resources\\Flags\\").Replace("*", "\\");
            if (!result.EndsWith('\\'))
                result = result + '\\';
        }
        else
        {
            // Without a star, the pattern is only wrapped in backslashes: "abc" gives "\\abc\\".
            result = result + '\\';
        }

        return result;
    }

    public static string ChangeExtension(string path, string extension)
    {
        // The extension is checked before anything is built, so ".md" turns "dir\\a.txt" into
        // "dir\\a.md".
        ValidateFileName(extension);
        return Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + extension);
    }
}
