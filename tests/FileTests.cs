using System.Diagnostics;
using System.IO;
using System.Linq;
using DirectorySync;
using FileHelpers;
using FolderSync;
using ServiceTasks;

namespace BackEnd.Tests;

public class FileTests
{
    static string Write(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void SecondLockTakerWaitsThenGivesUpUntilTheLockIsRemoved()
    {
        // The lock file lies beside the program, named after the file it guards.
        string name = Guid.NewGuid().ToString("N");
        Assert.True(TaskRegistrar.WaitForFileAccess(name, 0));
        var watch = Stopwatch.StartNew();
        Assert.False(TaskRegistrar.WaitForFileAccess(name, 1));
        Assert.True(watch.ElapsedMilliseconds >= 1000);
        TaskRegistrar.RemoveFileQuietly(name);
        Assert.True(TaskRegistrar.WaitForFileAccess(name, 0));
        TaskRegistrar.RemoveFileQuietly(name);
    }

    [Fact]
    public async Task FileManagerReplacesDeletesAndWritesFiles()
    {
        string root = LoggingTests.NewFolder(), dest = Path.Combine(root, "dest");
        string target = Write(Path.Combine(dest, "a.txt"), "old");
        FileManager.ReplaceFile(Write(Path.Combine(root, "in", "a.txt"), "new"), dest, true);
        Assert.Equal("new", File.ReadAllText(target));
        // The replaced file goes to a Backup folder beside the destination.
        Assert.Equal("old", File.ReadAllText(Path.Combine(root, "Backup", "a.txt")));
        // Replacing it again moves the replaced file over that backup.
        FileManager.ReplaceFile(Write(Path.Combine(root, "in", "a.txt"), "new"), dest, true);
        Assert.Equal(("new", "new"), (File.ReadAllText(target), File.ReadAllText(Path.Combine(root, "Backup", "a.txt"))));

        FileManager.DeletePath(target);
        Assert.False(File.Exists(target));
        Assert.Equal("new", File.ReadAllText(Directory.GetFiles(dest, "a_deleted_*.txt").Single()));
        FileManager.DeletePath(dest);
        Assert.False(Directory.Exists(dest));
        Assert.Single(Directory.GetDirectories(root, "dest_deleted_*"));

        string lockFile = Path.Combine(root, "x.lock");
        FileManager.CreateFileWithContent(lockFile, "1");
        Assert.Throws<IOException>(() => FileManager.CreateFileWithContent(lockFile, "2"));
        Assert.False(FileManager.IsFileLocked(lockFile));
        using (File.Open(lockFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            Assert.True(FileManager.IsFileLocked(lockFile));

        // FileBackupWriter.RetryPolicy reaches the same helpers.
        string config = Path.Combine(root, "config.json");
        await FileBackupWriter.RetryPolicy.WriteAllTextAsync(config, "{}", 1000, 50);
        FileBackupWriter.RetryPolicy.BackupFile(config, 1000, 50);
        Assert.False(File.Exists(config));
        Assert.Equal("{}", File.ReadAllText(Directory.GetFiles(root, "config_deleted_*.json").Single()));
        FileManager.WriteText(config, "{ }", 1000, 50);
        FileBackupWriter.RetryPolicy.DeleteFile(config, 1000, 50);
        Assert.False(File.Exists(config));
    }

    // Copies a tree skipping a file, mirrors it over a stale folder, compares, then prunes.
    static void CopyMirrorComparePrune(Action<string, string, List<string>> copy, Action<string, string, int> mirror, Func<string, string, bool> equal, Func<string, List<string>, bool> prune)
    {
        string root = LoggingTests.NewFolder(), source = Path.Combine(root, "source"), copied = Path.Combine(root, "copied"), mirrored = Path.Combine(root, "mirrored");
        Write(Path.Combine(source, "a.txt"), "a");
        string skipped = Write(Path.Combine(source, "skip.txt"), "s");
        Write(Path.Combine(source, "sub", "b.txt"), "b");
        copy(source, copied, new List<string> { skipped });
        Assert.True(File.Exists(Path.Combine(copied, "sub", "b.txt")));
        Assert.False(File.Exists(Path.Combine(copied, "skip.txt")));
        Assert.False(equal(source, copied));

        File.SetLastWriteTime(Write(Path.Combine(mirrored, "a.txt"), "stale"), DateTime.Now.AddDays(-1));
        Write(Path.Combine(mirrored, "extra.txt"), "x");
        Write(Path.Combine(mirrored, "gone", "c.txt"), "c");
        mirror(source, mirrored, 1000);
        Assert.Equal("a", File.ReadAllText(Path.Combine(mirrored, "a.txt")));
        Assert.False(File.Exists(Path.Combine(mirrored, "extra.txt")));
        Assert.False(Directory.Exists(Path.Combine(mirrored, "gone")));
        Assert.True(equal(source, mirrored));

        // Only the listed file is kept; the emptied subfolder goes too.
        Assert.True(prune(copied, new List<string> { Path.Combine(copied, "a.txt") }));
        Assert.Equal(new[] { Path.Combine(copied, "a.txt") }, Directory.GetFileSystemEntries(copied));
    }

    [Fact]
    public void FoldersAreCopiedMirroredComparedAndPruned()
    {
        CopyMirrorComparePrune((s, d, skip) => DirectoryMirror.CopyDirectory(s, d, skip), DirectoryMirror.SyncDirectory, DirectoryMirror.AreDirectoriesEqual, (dir, keep) => DirectoryMirror.PruneDirectory(dir, 0, keep));
        CopyMirrorComparePrune((s, d, skip) => FileSyncer.CopyDirectory(s, d, skip), FileSyncer.MirrorDirectory, FileSyncer.DirectoriesMatch, (dir, keep) => FileSyncer.PruneStaleItems(dir, 0, keep));
    }
}
