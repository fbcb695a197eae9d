using System.IO;
using System.Linq;
using System.Threading;
using EventLogWriter;
using LogLevels;
using ServiceTasks;

namespace BackEnd.Tests;

[Collection("AsyncLogger")]
public class LoggingTests
{
    // AsyncLogging.Logger is set up once per process, here; other tests that reach it (the remote
    // calls log) take it first and share the "AsyncLogger" collection, so none writes alongside.
    internal static readonly Lazy<string> AsyncLogFolder = new(() =>
    {
        string folder = NewFolder();
        AsyncLogging.Logger.Initialize(Path.Combine(folder, "app_.log"), PeriodKinds.PeriodKind.Day, false, 90, LogLevel.Warning);
        return folder;
    });

    internal static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    // The loggers keep their file open for writing, so reading must share it.
    static string[] ReadLines(string path)
    {
        using var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        var lines = new List<string>();
        for (string line; (line = reader.ReadLine()) != null;) lines.Add(line);
        return lines.ToArray();
    }

    [Fact]
    public void RegisteredTaskLogsIntoItsFolderAndRemovesOldFiles()
    {
        // RollingLogger is set up once per process; this is the only test that starts it in the
        // tests' own domain.
        string folder = NewFolder(), old = Path.Combine(folder, "old.log"), recent = Path.Combine(folder, "recent.log");
        File.WriteAllText(old, "");
        File.SetLastWriteTime(old, DateTime.Now.AddDays(-61));
        File.WriteAllText(recent, "");
        File.SetLastWriteTime(recent, DateTime.Now.AddDays(-59));
        TaskRegistrar.SetTaskName(folder + Path.DirectorySeparatorChar);
        TaskRegistrar.RegisterTask();
        RollingLogger.Log("first\nline");
        RollingLogger.LogError("failed");
        RollingLogger.LogException(new InvalidOperationException("boom", new Exception("inner")), " context ");
        RollingLogger.LogEmptyLine();
        // The task keeps 60 days (plus a 10 hour margin); the background writer cleans up on its first pass.
        string log = null;
        for (int i = 0; i < 50 && (File.Exists(old) || log == null || ReadLines(log).Length < 4); i++)
        {
            Thread.Sleep(100);
            log = Directory.GetFiles(folder).SingleOrDefault(f => f != recent && f != old);
        }
        RollingLogger.Shutdown();

        Assert.False(File.Exists(old));
        Assert.True(File.Exists(recent));
        string[] lines = ReadLines(log);
        Assert.Equal(4, lines.Length);
        Assert.EndsWith("[Message] first line", lines[0]);
        Assert.EndsWith("[  Error] failed", lines[1]);
        Assert.Contains("[  Error] context:boom:inner ", lines[2]);
        Assert.Equal("", lines[3]);
    }

    // RollingLogger and the async logger keep their settings for the process; these cases each
    // start one afresh in an application domain of their own, with the folder given as "folder".
    static void InOwnDomain(string folder, CrossAppDomainDelegate job)
    {
        var domain = AppDomain.CreateDomain("logger", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.SetData("folder", folder);
            domain.DoCallBack(job);
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    [Fact]
    public void RollingLoggerWithoutBufferingWritesEveryEntryFromManyThreads()
    {
        string folder = NewFolder();
        InOwnDomain(folder, () =>
        {
            RollingLogger.Initialize(Path.Combine((string)AppDomain.CurrentDomain.GetData("folder"), "app.log"), RetentionUnit.PeriodKind.None, false);
            var threads = Enumerable.Range(0, 8).Select(t => new Thread(() => { for (int i = 0; i < 500; i++) RollingLogger.Log("entry " + t); })).ToList();
            threads.ForEach(thread => thread.Start());
            threads.ForEach(thread => thread.Join());
        });
        string[] lines = ReadLines(Path.Combine(folder, "app.log"));
        Assert.Equal(4000, lines.Length);
        Assert.All(lines, line => Assert.Matches("\\[Message\\] entry \\d$", line));
    }

    [Fact]
    public void RollingLoggerNamedWithoutFolderKeepsItsFilesInTheWorkingFolder()
    {
        string folder = NewFolder(), old = Path.Combine(folder, "app_old.log");
        File.WriteAllText(old, "");
        File.SetLastWriteTime(old, DateTime.Now.AddDays(-100));
        string saved = Directory.GetCurrentDirectory();
        try
        {
            InOwnDomain(folder, () =>
            {
                Directory.SetCurrentDirectory((string)AppDomain.CurrentDomain.GetData("folder"));
                RollingLogger.Initialize("app.log", RetentionUnit.PeriodKind.None);
                RollingLogger.Log("first");
                // The background writer removes old files on its first pass.
                for (int i = 0; i < 50 && File.Exists("app_old.log"); i++) Thread.Sleep(100);
                RollingLogger.Shutdown();
            });
        }
        finally
        {
            Directory.SetCurrentDirectory(saved);
        }
        Assert.False(File.Exists(old));
        Assert.EndsWith("[Message] first", ReadLines(Path.Combine(folder, "app.log")).Single());
    }

    [Fact]
    public void AsyncLoggerWritesTheDaysFileAndDropsEntriesAboveItsLevel()
    {
        string folder = AsyncLogFolder.Value;
        Assert.True(AsyncLogging.Logger.Initialize(Path.Combine(folder, "app_.log"), PeriodKinds.PeriodKind.Day, false, 90, LogLevel.Warning));
        AsyncLogging.Logger.Log(" kept ", LogLevel.Warning);
        AsyncLogging.Logger.Log("dropped");
        AsyncLogging.Logger.LogError("failed");
        AsyncLogging.Logger.LogException(new Exception("boom"), "context");
        AsyncLogging.Logger.Flush();
        AsyncLogging.Logger.Stop();

        string[] lines = ReadLines(Path.Combine(folder, $"app_{DateTime.Now:yyyy_MM_dd}.log"));
        Assert.Equal(4, lines.Length);
        Assert.Contains("Warning", lines[0]);
        Assert.EndsWith("kept", lines[0]);
        Assert.Contains("Error  ", lines[1]);
        Assert.EndsWith("failed", lines[1]);
        Assert.Matches("context.*boom", lines[2]);
        Assert.Equal("", lines[3]);
    }

    [Fact]
    public void AsyncLoggerTakesABareFileNameAndLinesFromThreadsAtOnce()
    {
        // The logger is set up once per domain, so this one gets a domain of its own, whose
        // current folder is a new one.
        string folder = NewFolder(), current = Environment.CurrentDirectory;
        try
        {
            Environment.CurrentDirectory = folder;
            InOwnDomain(folder, LogFromFourThreads);
        }
        finally
        {
            Environment.CurrentDirectory = current;
        }
        string[] lines = ReadLines(Path.Combine(folder, "bare.log"));
        Assert.Equal(4 * 5000, lines.Length);
        Assert.All(lines, line => Assert.Matches(@"^line \d+$", line));
    }

    // Without the background writer, each thread writes what it logs itself.
    static void LogFromFourThreads()
    {
        if (!AsyncLogging.Logger.Initialize("bare.log", PeriodKinds.PeriodKind.None, false, 90, LogLevel.Verbose, withTimestamp: false, withLevel: false))
            throw new InvalidOperationException("The logger did not start.");
        var threads = Enumerable.Range(0, 4).Select(_ => new Thread(() => { for (int i = 0; i < 5000; i++) AsyncLogging.Logger.Log("line " + i); })).ToList();
        threads.ForEach(thread => thread.Start());
        threads.ForEach(thread => thread.Join());
    }

    [Fact]
    public void FileLogWriterDropsEntriesAboveItsMinimumLevel()
    {
        string path = Path.Combine(NewFolder(), "missing", "a.log");
        var writer = new LogFiles.FileLogWriter(path, false, null, false, LogLevel.Warning);
        writer.Write(DateTime.Now, "error", LogLevel.Error);
        writer.Write(DateTime.Now, "verbose", LogLevel.Verbose);
        writer.Write(DateTime.Now, "message", LogLevel.Message);
        writer.Write(DateTime.Now, "warning", LogLevel.Warning);
        writer.Close();
        Assert.Equal(new[] { "error", "warning" }, File.ReadAllLines(path));
    }
}
