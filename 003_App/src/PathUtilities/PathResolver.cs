using System;
using System.IO;

namespace PathUtilities
{
    /// <summary>
    /// File system path utilities
    /// </summary>
    internal static partial class PathResolver
    {
        public static string ResolveWithDepth(string path, int depth)
        {
            return ResolveFrom(path, Path.GetDirectoryName(path), depth);
        }

        public static string ResolveParent(string path)
        {
            return ResolveFrom(path, Path.GetDirectoryName(path), 1);
        }

        public static string ResolveAgainst(string path, string directory)
        {
            return ResolveFrom(path, directory, 1);
        }

        /// <summary>
        /// Looks for the file name of <paramref name="path"/> below <paramref name="directory"/>
        /// </summary>
        public static string ResolveFrom(string path, string directory, int depth)
        {
            // Only the file name part of path is used, so any folders it names are ignored.
            path = Path.GetFileName(path);
            if (!Directory.Exists(directory))
            {
                throw new Exception($"'{directory}' is not a valid path");
            }

            // The separator is added so that the plain concatenation at the end gives a
            // well-formed path.
            if (!directory.EndsWith($"{Path.DirectorySeparatorChar}") && !directory.EndsWith($"{Path.AltDirectorySeparatorChar}"))
            {
                directory = directory + Path.DirectorySeparatorChar;
            }

            string[] subdirectories = Directory.GetDirectories(directory);
            // With no subdirectories the result is directory plus file name, whether or not that
            // file exists.
            if (subdirectories.Length != 0)
            {
                return SearchDirectories(subdirectories, path, depth);
            }

            return directory + path;
        }

        public static void ValidateName(string name)
        {
            // The name must start with '*', and no dot may follow it, so "*_old" passes and
            // "*.bak" fails.
            if (!name.StartsWith('*' + ""))
            {
                throw new Exception("Wildcard is invalid");
            }

            if (name.IndexOf('.', 1) >= 0)
            {
                throw new Exception("Wildcard can't contains dot");
            }
        }

        /// <summary>
        /// Checks that a name holds no invalid path characters and is not too long
        /// </summary>
        public static bool IsValidName(this string name, int maxLength = 256)
        {
            // A name exactly maxLength long still counts as valid.
            return name.IndexOfAny(Path.GetInvalidPathChars()) < 0 && !(name.Length > maxLength);
        }

        /// <summary>
        /// Returns the full path without trailing separators
        /// </summary>
        public static string SplitPath(string path)
        {
            try
            {
                // Trailing separators are trimmed so that "C:\data\" and "C:\data" give the same
                // string.
                return Path.GetFullPath(path).TrimEnd(new char[] { '/', '\\' });
            }
            catch
            {
                // Any failure of GetFullPath comes out as ArgumentException, and the original
                // exception is not kept.
                throw new ArgumentException($"'{path}' is not a valid path");
            }
        }

        /// <summary>
        /// Determines if two paths are the same.
        /// </summary>
        public static bool HasSameRoot(string first, string second)
        {
            // Null and empty are treated alike: one empty side gives false and two empty sides
            // give true.
            if (String.IsNullOrEmpty(first) && !String.IsNullOrEmpty(second) || !String.IsNullOrEmpty(first) && String.IsNullOrEmpty(second))
            {
                return false;
            }

            if (String.IsNullOrEmpty(first) && String.IsNullOrEmpty(second))
            {
                return true;
            }
            else
            {
                // The comparison is ordinal and case-sensitive.
                return SplitPath(first) == SplitPath(second);
            }
        }

        /// <summary>
        /// Puts <paramref name="text"/> before or after the file name of <paramref name="path"/>
        /// </summary>
        public static string DecoratePath(string path, string text, bool asPrefix)
        {
            // For example, "dir/report.txt" with "_v2" as a suffix gives "dir/report_v2.txt".
            return Path.Combine(Path.GetDirectoryName(path), string.Concat(asPrefix ? text : "", Path.GetFileNameWithoutExtension(path), asPrefix ? "" : text, Path.GetExtension(path)));
        }

        /// <summary>
        /// Builds the relative path that leads from one path to another
        /// </summary>
        /// <param name="from">Base Path</param>
        /// <param name="to">File's path</param>
        public static string GetRelativePath(string from, string to)
        {
            // Either separator style is accepted, and outer separators are dropped before
            // splitting.
            string[] fromSegments = from.Trim(new char[] { '/', '\\' }).Split(new char[] { '/', '\\' });
            string[] toSegments = to.Trim(new char[] { '/', '\\' }).Split(new char[] { '/', '\\' });
            int index = 0;
            // Segments match case-sensitively, and the loop stops at the first difference.
            for (index = 0; index < Math.Min(fromSegments.Length, toSegments.Length); index++)
            {
                if (fromSegments[index] != toSegments[index])
                    break;
            }
            string result = "";
            for (int i = index; i < fromSegments.Length; i++)
            {
                // For example, from "a/b/c" to "a/d" gives "../../d/". The result always ends with
                // a separator, and equal paths give "".
                result += ".." + Path.DirectorySeparatorChar;
            }
            for (int i = index; i < toSegments.Length; i++)
            {
                result += $"{toSegments[i]}{Path.DirectorySeparatorChar}";
            }

            return result;
        }

        /// <summary>
        /// Resolves a relative path against a base path
        /// </summary>
        /// <param name="basePath">Path of the base directory</param>
        /// <param name="relativePath">Relative path to resolve</param>
        /// <exception cref="Exception"></exception>
        public static string ResolveInSearchPath(string basePath, string relativePath)
        {
            // Rooted paths are refused because they cannot be placed under basePath.
            if (Path.IsPathRooted(relativePath))
            {
                throw new Exception($"'{relativePath}' is not a valid path");
            }

            basePath = Path.GetFullPath(basePath);
            if (!basePath.EndsWith($"{Path.DirectorySeparatorChar}") && !basePath.EndsWith($"{Path.AltDirectorySeparatorChar}"))
            {
                basePath = basePath + Path.DirectorySeparatorChar;
            }

            // Without a leading "..", the path is simply appended below basePath.
            if (!relativePath.StartsWith(".."))
            {
                return basePath + relativePath.TrimStart(new char[] { '/', '\\' });
            }

            // Only the end is trimmed, so a leading root separator stays as an empty first segment
            // and the result is as absolute as basePath.
            string[] baseSegments = basePath.TrimEnd(new char[] { '/', '\\' }).Split(new char[] { '/', '\\' });
            // Only the directory part is split here, and the file name is added back at the end.
            string[] relativeSegments = Path.GetDirectoryName(relativePath).Trim(new char[] { '/', '\\' }).Split(new char[] { '/', '\\' });

            int parentCount = 0;

            foreach (string segment in relativeSegments)
            {
                if (segment != "..")
                    break;
                parentCount++;
            }

            // At least one base segment must remain (on Unix the root's empty one). For example,
            // "C:\app\data" with "..\logs\x.txt" has a parent count of 1, which gives
            // "C:\app\logs\x.txt".
            if (parentCount >= baseSegments.Length)
            {
                throw new Exception($"'{relativePath}' is not a parent directory");
            }

            string result = "";
            for (int i = 0; i < baseSegments.Length - parentCount; i++)
            {
                result += $"{baseSegments[i]}{Path.DirectorySeparatorChar}";
            }

            for (int i = parentCount; i < relativeSegments.Length; i++)
            {
                result += $"{relativeSegments[i]}{Path.DirectorySeparatorChar}";
            }

            return result + Path.GetFileName(relativePath);
        }

        public static bool HasWildcard(string path)
        {
            // This returns true when any invalid path character is present.
            foreach (char c in Path.GetInvalidPathChars())
            {
                if (path.Contains(c.ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns a wildcard pattern into a regular expression
        /// </summary>
        public static string NormalizeWildcard(string pattern)
        {
            if (pattern is null)
            {
                throw new Exception("path cannot be null");
            }

            // '*' is swapped for a space first so that the star itself does not count as invalid.
            if (HasWildcard(pattern.Replace('*', ' ')))
            {
                throw new Exception($"'{pattern}' is not a valid path");
            }

            int index = pattern.IndexOf('*');
            string result = "^" + pattern;

            if (index >= 0)
            {
                // Only one '*' is allowed.
                if (pattern.IndexOf('*', index + 1) >= 0)
                {
                    throw new Exception($"'{pattern}' is not a valid path");
                }

                if (!pattern.EndsWith("*"))
                {
                    // A '*' that is not last must be followed directly by the final '.', and the
                    // pattern must not end with '.'. For example, "log*.txt" becomes
                    // "^log.*\.txt$".
                    if ((index + 1) != pattern.LastIndexOf('.') || pattern.EndsWith("."))
                    {
                        throw new Exception($"'{pattern}' is not a valid path");
                    }
                }

                result = result.Replace(".", "\\.").Replace("*", ".*");
                // A trailing star is left open, so "data*" becomes "^data.*".
                if (!result.EndsWith("*"))
                {
                    result = result + "$";
                }
            }
            else
            {
                // A name without a star matches itself only: its dots are literal too.
                result = result.Replace(".", "\\.") + "$";
            }
            return result;
        }

        public static string BuildNamedPath(string path, string suffix)
        {
            // The suffix must start with '*', and it replaces the original extension.
            ValidateName(suffix);
            return Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + suffix);
        }
    }
}
