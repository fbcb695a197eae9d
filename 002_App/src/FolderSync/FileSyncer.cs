using System;
using System.IO;
using System.Threading;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace FolderSync
{
    internal static class FileSyncer
    {
        /// <summary>
        /// Copies files and folders from one location to another.
        /// 
        /// When <paramref name="excludedPaths"/> are
        /// given, files with those full paths are not copied.
        /// </summary>
        public static void CopyDirectory(string instancesSharedBasePath, string instancesPrivateBasePath,
            List<string> excludedPaths = null)
        {
            // Forwarding to the main, public method by translating "strings"
            // into "DirectoryInfo" objects.
            var origin = new DirectoryInfo(instancesSharedBasePath);
            var dest = new DirectoryInfo(instancesPrivateBasePath);
            CopyDirectoryTree(origin, dest, excludedPaths);
        }

        /// <summary>
        /// Copies files and folders from one location to another.
        ///
        /// When <paramref name="excludedPaths"/> are
        /// given, files with those full paths are not copied.
        /// </summary>
        public static void CopyDirectoryTree(DirectoryInfo origin, DirectoryInfo dest, List<string> excludedPaths = null)
        {
            if (excludedPaths != null)
            {
                // Paths are lowercased and use backslashes so that the comparison below ignores
                // case and separator style. Recursive calls repeat this on an already normalized
                // list, which leaves it unchanged.
                excludedPaths = excludedPaths.Select(fn => fn.ToLowerInvariant().Replace('/', '\\')).ToList();
            }
            // The first step is to copy all the files.
            // Then proceed to copy the subdirectories via
            // a recursive call.
            // The origin directory must exist.
            if (!dest.Exists)
            {
                Directory.CreateDirectory(dest.ToString());
            }

            foreach (FileInfo fi in origin.GetFiles())
            {
                bool fileExcluded = excludedPaths != null
                    && excludedPaths.Contains(fi.FullName.ToLowerInvariant().Replace('/', '\\'));
                if (!fileExcluded)
                {
                    // This call has no overwrite flag, so it throws if the destination already
                    // holds a file of that name.
                    fi.CopyTo(System.IO.Path.Combine(dest.FullName, fi.Name));
                }
            }

            foreach (DirectoryInfo directory in origin.GetDirectories())
            {
                string destDirPath = System.IO.Path.Combine(dest.FullName, directory.Name);
                // The same exclusion list is passed down, so one list covers files at any depth.
                CopyDirectoryTree(directory, new DirectoryInfo(destDirPath), excludedPaths);
            }
        }

        /// <summary>
        /// Performs a hard directory deletion at the given path.
        /// 
        /// The optional parameter <b>2</b> specifies how many times should it retry
        /// on an IOException.
        /// 
        /// The optional parameter <b>3</b> specifies how many milliseconds to leave
        /// between each iteration.
        /// </summary>
        public static void DeleteWithRetries(string path, bool recursive = true, int exceptionRetries = 3, int millisecondsBetweenExceptionRetriesCount = 500)
        {
            // The count includes only failed attempts. With the defaults, 3 and 500, there are at
            // most 4 delete attempts and about 1.5 s of sleeping before the last IOException is
            // rethrown.
            int failedAttempts = 0;
            bool again;
            do
            {
                again = false;
                try
                {
                    // A missing folder is not an error; the method then returns without doing
                    // anything. Only IOException is retried, and other exceptions, such as access
                    // denied, escape at once.
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, recursive);
                    }
                }
                catch (IOException)
                {
                    if (failedAttempts >= exceptionRetries)
                    {
                        throw;
                    }
                    Thread.Sleep(millisecondsBetweenExceptionRetriesCount);
                    failedAttempts++;
                    again = true;
                }
            } while (again);
        }

        /// <summary>
        /// Checks whether a file can be written into the given directory.
        /// Returns an error message, or null on success.
        /// </summary>
        public static string ProbeWriteAccess(string path)
        {
            if (!Directory.Exists(path))
            {
                return "The directory " + path + " does not exist.";
            }
            // A random GUID name keeps the probe file from colliding with existing files or
            // with concurrent probes.
            string fileName = System.IO.Path.Combine(path, Guid.NewGuid().ToString() + ".txt");
            try
            {
                using (StreamWriter sw = new StreamWriter(fileName))
                {
                    sw.Write("Write access test.");
                    sw.Close();
                }
                File.Delete(fileName);
                return null;
            }
            catch (Exception ex)
            {
                // A probe file made before the failure is removed where it can be.
                try { File.Delete(fileName); } catch (Exception) { }
                // Any failure, not only access errors, is reported as a message instead of thrown.
                return string.Concat(new string[] { "Could not write into the directory ", path, ": ", ex.Message, "." });
            }
        }

        /// <summary>
        /// Gets the name of the last folder in the given path.
        /// </summary>
        public static string GetFolderName(string value)
        {
            value = value.Replace('/', '\\');
            // A single trailing separator is dropped, so "C:\a\b\" yields "b". An empty string
            // throws here, because there is no last character.
            if (value[value.Length - 1] == '\\')
            {
                value = value.Substring(0, value.Length - 1);
            }
            int x = value.LastIndexOf('\\');
            if (x < 0)
            {
                // A value with no separator is returned whole, for example "b" yields "b".
                return value;
            }
            return value.Substring(x + 1);
        }

        /// <summary>
        /// Tells if a given directory exists and can be accessed
        /// properly (e.g., it can be read and written).
        /// </summary>
        public static bool CanWriteTo(string path)
        {
            string fileName = null;
            try
            {
                fileName = System.IO.Path.Combine(path, Guid.NewGuid().ToString() + ".txt");
                // This returns false for a missing folder as well, since the write throws. The
                // probe file is created and removed, so the folder is left unchanged.
                File.WriteAllText(fileName, "Write access test.");
                File.Delete(fileName);
                return true;
            }
            catch (Exception)
            {
                // A probe file made before the failure is removed where it can be.
                try { File.Delete(fileName); } catch (Exception) { }
                return false;
            }
        }

        /// <summary>
        /// Gets the data folder for the given id, creating it if needed.
        /// </summary>
        public static string GetDataFolder(string id)
        {
            // The folder holding the entry executable is preferred. The per-user application data
            // folder is used only when the executable's folder cannot be written.
            string baseTemporaryDownloadFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            if (!CanWriteTo(baseTemporaryDownloadFolder))
            {
                baseTemporaryDownloadFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyProductAttribute>().Product + Path.DirectorySeparatorChar.ToString());
                // The product's folder under the application data folder is made on first use, as
                // the check below writes into it.
                Directory.CreateDirectory(baseTemporaryDownloadFolder);
                if (!CanWriteTo(baseTemporaryDownloadFolder))
                {
                    throw new Exception("Could not write into the data folder " + baseTemporaryDownloadFolder + ".");
                }
            }
            string downloadFolderForId = Path.Combine(baseTemporaryDownloadFolder, id);
            // This creates the id's folder on first use. Later calls return the same path without
            // touching the disk beyond the existence check.
            if (!Directory.Exists(downloadFolderForId))
            {
                Directory.CreateDirectory(downloadFolderForId);
            }
            return downloadFolderForId;
        }

        /// <summary>
        /// Deletes the files and directories in the given path that match none of the
        /// includes (directories are kept when they still hold something). Returns
        /// whether anything was kept. On failure, it retries while the given time has
        /// not elapsed.
        /// </summary>
        public static bool PruneStaleItems(string folderPath, int awaitMilliseconds, List<string> fileIncludes = null, List<string> dirIncludes = null)
        {
            DateTime started = DateTime.Now;
            while (true)
            {
                try
                {
                    bool hasNewFile = false;
                    foreach (string fileName in Directory.GetFiles(folderPath))
                    {
                        bool match = false;
                        // A file is kept only when its name matches one of the file includes.
                        if (fileIncludes != null)
                        {
                            foreach (string includedFileName in fileIncludes)
                            {
                                // This is a suffix match on the lowercased path. For example, the
                                // include "b.txt" also keeps "C:\x\ab.txt", and a null or empty
                                // include list deletes every file.
                                if (fileName.ToLower().Replace("/", "\\").TrimEnd('/').EndsWith(includedFileName.ToLower().Replace("/", "\\").TrimEnd('/')))
                                {
                                    match = true;
                                    break;
                                }
                            }
                        }
                        if (match)
                        {
                            hasNewFile = true;
                        }
                        else
                        {
                            // Delete unnecessary files
                            File.Delete(fileName);
                        }
                    }
                    foreach (string dirName in Directory.GetDirectories(folderPath))
                    {
                        bool match = false;
                        if (dirIncludes != null)
                        {
                            foreach (string includedDirName in dirIncludes)
                            {
                                if (dirName.ToLower().Replace("/", "\\").TrimEnd('/').EndsWith(includedDirName.ToLower().Replace("/", "\\").TrimEnd('/')))
                                {
                                    match = true;
                                    break;
                                }
                            }
                        }
                        // Subfolders get a fixed 300 ms window. Each retry sleeps 5000 ms, so a
                        // failing subfolder is retried at most once before the exception
                        // propagates.
                        bool hasNewFilesInsideTheDirectory = PruneStaleItems(dirName, 300, fileIncludes, dirIncludes);
                        // A folder is kept if it matches an include or still holds a kept item.
                        // Otherwise its contents were already pruned, so the non-recursive delete
                        // sees an empty folder.
                        if (!match && !hasNewFilesInsideTheDirectory)
                        {
                            Directory.Delete(dirName);
                        }
                        else
                        {
                            hasNewFile = true;
                        }
                    }
                    // This is true when anything at this level or below was kept. A caller uses it
                    // to decide whether this folder may be deleted.
                    return hasNewFile;
                }
                catch
                {
                    // With a negative wait, or once the window has passed, the first failure is
                    // rethrown. A retry restarts the whole pass, re-listing files already handled.
                    if (awaitMilliseconds >= 0 && (DateTime.Now - started).TotalMilliseconds < awaitMilliseconds)
                    {
                        Thread.Sleep(5000);
                        continue;
                    }
                    throw;
                }
            };
        }

        /// <summary>
        /// Mirrors the instance shared data into the instance private dir.
        /// 
        /// The instance shared data must exist.
        /// 
        /// Any files in the instance shared data not in the instance private data
        /// are copied over. Files existing in the two directories are replaced
        /// when their last write times differ.
        ///
        /// Directories and files existing in the instance private dir that do no exist
        /// in the instance shared data are deleted.
        /// </summary>
        public static void MirrorDirectory(string instancesSharedBasePath, string instancesPrivateBasePath, int exceptionRetries)
        {
            DirectoryInfo orig = new DirectoryInfo(instancesSharedBasePath);
            DirectoryInfo dest = new DirectoryInfo(instancesPrivateBasePath);
            if (!orig.Exists)
            {
                throw new DirectoryNotFoundException("The origin directory " + instancesSharedBasePath + " does not exist.");
            }
            if (!dest.Exists)
            {
                Directory.CreateDirectory(instancesPrivateBasePath);
                // The earlier DirectoryInfo still reports the state it saw before the folder was
                // created, so a fresh one is taken before enumerating.
                dest = new DirectoryInfo(instancesPrivateBasePath);
            }
            // First, copy any files in the orig that do not exist in the dest, and replace the changed ones.
            foreach (FileInfo fo in orig.GetFiles())
            {
                string fileDest = System.IO.Path.Combine(dest.FullName, fo.Name);
                if (!File.Exists(fileDest))
                {
                    fo.CopyTo(fileDest);
                }
                else if (fo.LastWriteTime != File.GetLastWriteTime(fileDest))
                {
                    // The copy keeps the source's last write time, so a mirrored file compares
                    // equal here on the next run. A differing time in either direction, newer or
                    // older, triggers the replacement.
                    FileBackupWriter.RetryPolicy.DeleteFile(fileDest, exceptionRetries, 200);
                    // Overwrite is required because the destination path may still hold a file at
                    // this point.
                    fo.CopyTo(fileDest, true);
                }
            }
            // Then, make sure no extra files in the destination exist that are not in the original.
            foreach (FileInfo fi in dest.GetFiles())
            {
                if (!File.Exists(System.IO.Path.Combine(orig.FullName, fi.Name)))
                {
                    // Extra files are only matched by name at this level. Subfolders are handled
                    // by the recursion below.
                    FileBackupWriter.RetryPolicy.DeleteFile(fi.FullName, exceptionRetries, 200);
                }
            }

            // Do the same recursively, for each directory, in case they exist, and delete subdirectories in the destination
            // in case they are not also subdirectories in the origin.
            foreach (DirectoryInfo directory in orig.GetDirectories())
            {
                string destDirPath = System.IO.Path.Combine(dest.FullName, directory.Name);
                // Files are synced before recursing, so each level's files are in place even if a
                // deeper level throws.
                MirrorDirectory(directory.FullName, destDirPath, exceptionRetries);
            }
            // Extra folders are removed only after the recursion, so folders that exist in both
            // trees are never deleted here. A recursive delete removes everything inside, with no
            // retry.
            foreach (DirectoryInfo directory in dest.GetDirectories())
            {
                if (!Directory.Exists(System.IO.Path.Combine(orig.FullName, directory.Name)))
                {
                    directory.Delete(true);
                }
            }
        }

        /// <summary>
        /// Tells whether the instance private dir matches the instance shared data.
        /// 
        /// Both directories must exist.
        /// 
        /// They match when the same files (with the same last write times) and the
        /// same subdirectories exist in both, recursively.
        /// </summary>
        public static bool DirectoriesMatch(string instancesSharedBasePath, string instancesPrivateBasePath)
        {
            DirectoryInfo orig = new DirectoryInfo(instancesSharedBasePath);
            DirectoryInfo dest = new DirectoryInfo(instancesPrivateBasePath);
            if (!orig.Exists)
            {
                throw new DirectoryNotFoundException("The origin directory " + instancesSharedBasePath + " does not exist.");
            }
            if (!dest.Exists)
            {
                throw new DirectoryNotFoundException("The destination directory " + instancesPrivateBasePath + " does not exist.");
            }
            // First, check that every file in the orig exists unchanged in the dest.
            foreach (FileInfo fo in orig.GetFiles())
            {
                string fileDest = System.IO.Path.Combine(dest.FullName, fo.Name);
                // Last write times are compared exactly, so any difference, even a small one,
                // reports a mismatch.
                if (!File.Exists(fileDest) || fo.LastWriteTime != File.GetLastWriteTime(fileDest))
                {
                    return false;
                }
            }

            // Then, make sure no extra files in the destination exist that are not in the original.
            foreach (FileInfo fi in dest.GetFiles())
            {
                if (!File.Exists(System.IO.Path.Combine(orig.FullName, fi.Name)))
                {
                    return false;
                }
            }

            // Do the same recursively, for each directory, and make sure no extra subdirectories
            // exist in the destination.
            foreach (DirectoryInfo directory in orig.GetDirectories())
            {
                string destDirPath = System.IO.Path.Combine(dest.FullName, directory.Name);
                // This returns at the first difference found, so the remaining subfolders are not
                // visited.
                if (!DirectoriesMatch(directory.FullName, destDirPath))
                {
                    return false;
                }
            }
            foreach (DirectoryInfo directory in dest.GetDirectories())
            {
                // Extra folders are checked only by name. Their contents do not matter once the
                // name is missing from the origin.
                if (!Directory.Exists(System.IO.Path.Combine(orig.FullName, directory.Name)))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
