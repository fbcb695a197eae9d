using System;
using System.IO;

namespace PathUtilities
{
    internal static partial class PathResolver
    {
        /// <summary>
        /// Looks for the file name <paramref name="path"/> in each of <paramref name="subdirectories"/>
        /// in order, then, while <paramref name="depth"/> allows, one level further down in each of them
        /// </summary>
        /// <returns>The first path found, or null when the file is in none of them</returns>
        public static string SearchDirectories(string[] subdirectories, string path, int depth)
        {
            foreach (string subdirectory in subdirectories)
            {
                string candidate = Path.Combine(subdirectory, path);
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }

            // Depth 1 means the given subdirectories only.
            if (depth > 1)
            {
                foreach (string subdirectory in subdirectories)
                {
                    string found = SearchDirectories(Directory.GetDirectories(subdirectory), path, depth - 1);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }
    }
}
