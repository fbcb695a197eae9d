using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using FileHelpers;
namespace DirectorySync;

internal static class DirectoryMirror
{
    #region fields
    #endregion

    #region construct & destruct
    #endregion

    #region functions
    /// <summary>
    /// 复制文件夹。
    /// 使用方法：
    /// CopyDirectory(@"D:\TEST", @"C:\Users\Documents");
    /// CopyDirectory(@"D:\TEST", @"C:\Users\Documents", new List<string>() { @"D:\TEST\The 1st Song.txt", "D:\TEST\The 10nd Song.txt", "D:\TEST\The 13st Song.txt" });
    /// </summary>
    /// <param name="原始目录">复制源。</param>
    /// <param name="目标目录">粘贴目标。</param>
    /// <param name="跳过目录">要排除的文件路径。</param>
    public static void CopyDirectory(string 原始目录, string 目标目录, List<string> 跳过目录 = null)
    {
        CopyDirectoryTree(new(原始目录), new(目标目录), 跳过目录);
    }
    /// <summary>
    /// 复制文件夹。
    /// </summary>
    /// <param name="原始目录">复制源。</param>
    /// <param name="目标目录">粘贴目标。</param>
    /// <param name="跳过目录">要排除的文件路径。</param>
    public static void CopyDirectoryTree(DirectoryInfo 原始目录, DirectoryInfo 目标目录, List<string> 跳过目录 = null)
    {
        if (跳过目录 != null)
        {
            // Exclusions are compared lower-cased with backslashes. A path given as
            // "D:/TEST/a.txt" still matches "d:\test\a.txt". Entries must be full file paths.
            跳过目录 = 跳过目录.Select(p => p.ToLower().Replace("/", @"\")).ToList();
        }

        if (!目标目录.Exists)
        {
            目标目录.Create();
        }

        foreach (var file in 原始目录.GetFiles())
        {
            if (跳过目录 == null || !跳过目录.Contains(file.FullName.ToLower().Replace("/", @"\")))
            {
                // Without overwrite, CopyTo throws if the target file already exists. Copying into
                // a non-empty destination can stop partway.
                file.CopyTo(Path.Combine(目标目录.FullName, file.Name));
            }
        }

        foreach (var dir in 原始目录.GetDirectories())
        {
            var subDir = Path.Combine(目标目录.FullName, dir.Name);
            CopyDirectoryTree(dir, new(subDir), 跳过目录);
        }
    }
    /// <summary>
    /// 删除文件夹。如果尝试删除时文件被占用，会反复尝试。
    /// </summary>
    /// <param name="path">要删除的路径。</param>
    /// <param name="递归">是否要连内容一起删除。</param>
    /// <param name="retry">如果删除失败，重试几次。</param>
    /// <param name="waitTime">重试前等多久。（毫秒）</param>
    public static void DeleteDirectory(string path, bool 递归 = true, int retry = 3, int waitTime = 500)
    {
        var now = 0;
        var tryAgain = true;
        while (tryAgain)
        {
            tryAgain = false;
            try
            {
                // A missing folder counts as already deleted, so the loop ends without error.
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, 递归);
                }
            }
            catch (IOException)
            {
                // retry = 3 means up to four attempts and three waits of waitTime, about 1.5
                // seconds at the defaults. Only IOException is retried; other exceptions pass
                // straight out.
                if (now >= retry)
                {
                    throw;
                }
                else
                {
                    Thread.Sleep(waitTime);
                    now++;
                    tryAgain = true;
                }
            }
        }
    }
    /// <summary>
    /// 在文件夹中写入并删除一个临时文件，检查文件夹是否可用。
    /// </summary>
    /// <param name="文件夹路径">要检查的文件夹目录</param>
    /// <returns>成功返回 null，否则返回错误信息。</returns>
    public static string WriteStatusFile(string 文件夹路径)
    {
        if (!Directory.Exists(文件夹路径))
        {
            return "文件夹不存在：" + 文件夹路径;
        }
        // A GUID name keeps the test file from colliding with existing files.
        var file生成的临时文件路径 = Path.Combine(文件夹路径, Guid.NewGuid().ToString() + ".txt");
        try
        {
            using var streamWriter = new StreamWriter(file生成的临时文件路径);
            streamWriter.Write("#Proxy");
            streamWriter.Close();
            File.Delete(file生成的临时文件路径);
            return default;
        }
        catch (Exception ex)
        {
            // A test file made before the failure is removed where it can be.
            try { File.Delete(file生成的临时文件路径); } catch (Exception) { }
            return string.Concat(new[] { "文件夹哈希计算失败。\n", 文件夹路径, "\n错误信息：", ex.Message, "\n" });
        }
    }
    /// <summary>
    /// 返回文件或文件夹的名字。
    /// </summary>
    /// <param name="path">文件或文件夹路径。</param>
    /// <returns></returns>
    public static string GetFolderName(string path)
    {
        path = path.Replace("/", @"\");
        // Removes one trailing separator, so "C:\a\b\" gives "b". An empty string throws here.
        if (path[path.Length - 1] == '\\')
        {
            path = path.Substring(0, path.Length - 1);
        }
        var index = path.LastIndexOf('\\');
        // With no separator the whole input is returned as the name.
        if (index < 0)
        {
            return path;
        }
        return path.Substring(index + 1);
    }

    public static bool IsDirectoryWritable(string directoryPath)
    {
        try
        {
            // Writability is tested by creating and deleting an empty file with a random name. Any
            // failure, including a missing folder, returns false.
            var tempFile = Path.Combine(directoryPath, Guid.NewGuid().ToString() + ".txt");
            File.WriteAllText(tempFile, "");
            File.Delete(tempFile);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
    /// <summary>
    /// 获取临时文件路径。
    /// </summary>
    /// <param name="缓存名称">在临时文件夹目录中图省事那文件名代替文件路径。</param>
    /// <returns></returns>
    public static string GetAppDataPath(string 缓存名称)
    {
        // Prefers the folder holding the entry assembly and falls back under ApplicationData only
        // when that folder cannot be written.
        var file生成的临时文件路径 = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        var result = IsDirectoryWritable(file生成的临时文件路径);
        if (!result)
        {
            file生成的临时文件路径 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Assembly.GetEntryAssembly().GetName().Name + Path.DirectorySeparatorChar.ToString());
            // The program's folder under ApplicationData is made on first use, as the check below
            // writes into it.
            Directory.CreateDirectory(file生成的临时文件路径);
            result = IsDirectoryWritable(file生成的临时文件路径);
            if (!result)
            {
                throw new Exception("不支持自定义临时文件夹。影响你使用该功能的文件夹：" + file生成的临时文件路径 + "，请反馈联系开发者。");
            }
        }
        // The cache folder is a subfolder of the chosen folder, however its path ends.
        var 缓存路径 = Path.Combine(file生成的临时文件路径, 缓存名称);
        if (!Directory.Exists(缓存路径))
        {
            Directory.CreateDirectory(缓存路径);
        }
        return 缓存路径;
    }

    /// <summary>
    /// Empties diR but keeps the files listed in 白名单文件夹 and the folders listed in 黑名单文件夹. Returns
    /// true when anything is left in diR. diR itself is never deleted here.
    /// </summary>
    public static bool PruneDirectory(string diR, int retry, List<string> 白名单文件夹 = null, List<string> 黑名单文件夹 = null)
    {
        var startTime = DateTime.Now;
        bool has白名单;
        while (true)
        {
            try
            {
                var has白名单变量 = false;

                foreach (var path in Directory.GetFiles(diR))
                {
                    var isWhite = false;
                    if (白名单文件夹 != null)
                    {
                        foreach (var whiteDir in 白名单文件夹)
                        {
                            // Both sides are lower-cased, use forward slashes and lose trailing
                            // slashes before comparing. "C:\A\x.txt" and "c:/a/x.txt/" therefore
                            // match. Only files are checked against 白名单文件夹.
                            if (path.ToLower().Replace(@"\", "/").TrimEnd('/') == whiteDir.ToLower().Replace(@"\", "/").TrimEnd('/'))
                            {
                                isWhite = true;
                                break;
                            }
                        }
                    }

                    if (isWhite)
                    {
                        has白名单变量 = true;
                        continue;
                    }
                    File.Delete(path);
                }
                foreach (var path in Directory.GetDirectories(diR))
                {
                    bool has黑名单文件夹 = false;
                    if (黑名单文件夹 != null)
                    {
                        foreach (var blackDir in 黑名单文件夹)
                        {
                            if (path.ToLower().Replace(@"\", "/").TrimEnd('/') == blackDir.ToLower().Replace(@"\", "/").TrimEnd('/'))
                            {
                                has黑名单文件夹 = true;
                                break;
                            }
                        }
                    }
                    // Each subfolder is pruned first and reports whether anything survived inside
                    // it. Nested calls always retry for up to 300 seconds, whatever retry the
                    // caller passed.
                    var hasChild = PruneDirectory(path, 300, 白名单文件夹, 黑名单文件夹);
                    // A subfolder is removed only when it is not listed in 黑名单文件夹 and nothing
                    // inside it was kept. Otherwise this folder also counts as keeping something,
                    // so its parent leaves it in place.
                    if (!has黑名单文件夹 && !hasChild)
                    {
                        Directory.Delete(path);
                        continue;
                    }
                    has白名单变量 = true;
                }
                has白名单 = has白名单变量;
            }
            catch
            {
                // retry is a number of seconds measured from the first attempt, not a count of
                // attempts. A negative value rethrows the first failure. On each retry the whole
                // folder is scanned again from the start.
                if (retry >= 0)
                {
                    var nowTimeSpan = DateTime.Now - startTime;
                    if (nowTimeSpan.TotalSeconds < retry)
                    {
                        // Waits five seconds between attempts, so retry = 12 allows about three
                        // attempts before the error is rethrown.
                        Thread.Sleep(5000);
                        continue;
                    }
                }
                throw;
            }
            break;
        }
        return has白名单;
    }
    /// <summary>
    /// 复制文件夹，可以忽略已经存在的文件，可以自定义最大重复次数。
    /// </summary>
    /// <param name="sourceFolder">无末尾斜杠。</param>
    /// <param name="destFolder">无末尾斜杠。</param>
    /// <param name="retry"></param>
    public static void SyncDirectory(string sourceFolder, string destFolder, int retry)
    {
        var sourceFolder目录 = new DirectoryInfo(sourceFolder);
        var destFolder目录 = new DirectoryInfo(destFolder);

        if (!sourceFolder目录.Exists)
        {
            throw new DirectoryNotFoundException("Source folder not found: " + sourceFolder);
        }

        if (!destFolder目录.Exists)
        {
            Directory.CreateDirectory(destFolder);
            // Re-created so the later GetFiles and GetDirectories calls see the new folder.
            destFolder目录 = new(destFolder);
        }

        foreach (var file in sourceFolder目录.GetFiles())
        {
            var targetFile = Path.Combine(destFolder目录.FullName, file.Name);

            // Existing target files are replaced only when their last write time differs from the
            // source. Equal times count as up to date, whatever the content.
            if (!(new FileInfo(targetFile)).Exists)
            {
                file.CopyTo(targetFile);
            }
            else if (!file.LastWriteTime.Equals(File.GetLastWriteTime(targetFile)))
            {
                // Deletes the target first through the retrying helper, so a briefly locked file
                // does not stop the copy.
                FileManager.DeleteFile(targetFile, retry, 200);
                file.CopyTo(targetFile, true);
            }
        }

        // Files in the destination with no same-named file in the source are removed, making the
        // destination a mirror.
        foreach (var file in destFolder目录.GetFiles())
        {
            if ((new FileInfo(Path.Combine(sourceFolder目录.FullName, file.Name))).Exists == false)
            {
                FileManager.DeleteFile(file.FullName, retry, 200);
            }
        }

        // Subfolders are synced before stale destination folders are deleted.
        // destFolder目录.GetDirectories then also sees folders this step just created, and those are
        // kept because they exist in the source.
        foreach (var direct in sourceFolder目录.GetDirectories())
        {
            var targetFile = Path.Combine(destFolder目录.FullName, direct.Name);
            SyncDirectory(direct.FullName, targetFile, retry);
        }

        foreach (var direct in destFolder目录.GetDirectories())
        {
            if (!(new DirectoryInfo(Path.Combine(sourceFolder目录.FullName, direct.Name))).Exists)
            {
                direct.Delete(true);
            }
        }
    }
    /// <summary>
    /// 判断两个文件夹内的内容是否完全相同（包括最后修改时间）。
    /// </summary>
    /// <param name="sourceFolder">无末尾斜杠。</param>
    /// <param name="destFolder">无末尾斜杠。</param>
    public static bool AreDirectoriesEqual(string sourceFolder, string destFolder)
    {
        var sourceFolder目录 = new DirectoryInfo(sourceFolder);
        var destFolder目录 = new DirectoryInfo(destFolder);

        if (!sourceFolder目录.Exists)
        {
            throw new DirectoryNotFoundException("Source folder not found: " + sourceFolder);
        }
        if (!destFolder目录.Exists)
        {
            throw new DirectoryNotFoundException("Dest folder not found: " + destFolder);
        }

        foreach (var sourceFile in sourceFolder目录.GetFiles())
        {
            var destFile = Path.Combine(destFolder目录.FullName, sourceFile.Name);

            // A file counts as different when it is missing from the destination or its last write
            // time is not exactly equal. Sizes and contents are not compared.
            if (!(new FileInfo(destFile)).Exists || !sourceFile.LastWriteTime.Equals(File.GetLastWriteTime(destFile)))
            {
                return false;
            }
        }

        // Catches extra files that exist only in the destination.
        foreach (var destFile in destFolder目录.GetFiles())
        {
            if ((new FileInfo(Path.Combine(sourceFolder目录.FullName, destFile.Name))).Exists == false)
            {
                return false;
            }
        }

        foreach (var sourceDirect in sourceFolder目录.GetDirectories())
        {
            var targetFile = Path.Combine(destFolder目录.FullName, sourceDirect.Name);
            if (!AreDirectoriesEqual(sourceDirect.FullName, targetFile))
            {
                return false;
            }
        }

        foreach (var destDirect in destFolder目录.GetDirectories())
        {
            if ((new DirectoryInfo(Path.Combine(sourceFolder目录.FullName, destDirect.Name))).Exists == false)
            {
                return false;
            }
        }
        return true;
    }
    #endregion
}
