/*
 * Writes log lines to files. Log, LogError, LogException and Flush each build a QueuedLogEntry and
 * hand it to Enqueue. Enqueue sets up the logger on first use and pushes the entry onto a
 * concurrent queue. The queue is drained by a thread-pool loop about every 100 ms, or on the
 * calling thread when background mode is off. For each entry, ProcessQueue works out the file path
 * for that entry's time and swaps the FileLogWriter when the path changes. The writer filters by
 * level, adds a timestamp and level prefix, and flushes every line, while the loop also deletes
 * expired files about once a minute.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace FileLogging
{
    /// <summary>
    /// Holds one StreamWriter for one file path. Its settings are set once, through private
    /// setters, in the constructor.
    /// </summary>
    internal class FileLogWriter
    {
        
        /// <summary>
        /// Close sets this to null, so an instance cannot write again after it has been closed.
        /// </summary>
        private StreamWriter writer;

        
        private string filePath;

        
        private bool includeTimestamp;

        private string dateFormat;

        private bool includeLevel;

        /// <summary>
        /// Acts as an upper bound: Write keeps an entry only when its numeric level is less than or
        /// equal to this value.
        /// </summary>
        private LogLevels.LogLevel minLevel;

        
        public string GetFilePath()
        {
            return this.filePath;
        }

        private void SetFilePath(string value)
        {
            this.filePath = value;
        }

        public bool GetIncludeTimestamp()
        {
            return this.includeTimestamp;
        }

        private void SetIncludeTimestamp(bool value)
        {
            this.includeTimestamp = value;
        }

        public string GetDateFormat()
        {
            return this.dateFormat;
        }

        private void SetDateFormat(string value)
        {
            this.dateFormat = value;
        }

        public bool GetIncludeLevel()
        {
            return this.includeLevel;
        }

        private void SetIncludeLevel(bool value)
        {
            this.includeLevel = value;
        }

        public LogLevels.LogLevel GetMinLevel()
        {
            return this.minLevel;
        }

        private void SetMinLevel(LogLevels.LogLevel value)
        {
            this.minLevel = value;
        }

        

        /// <summary>
        /// Creates the file's folder if it is missing before opening the file. Logger always passes
        /// a path derived from a full path.
        /// </summary>
        public FileLogWriter(string filePath, bool includeTimestamp, string dateFormat, bool includeLevel, LogLevels.LogLevel minLevel)
        {
            this.SetFilePath(filePath);
            this.SetIncludeTimestamp(includeTimestamp);
            this.SetDateFormat(dateFormat);
            this.SetIncludeLevel(includeLevel);
            this.SetMinLevel(minLevel);
            string directoryPath = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // Append mode keeps earlier content. UTF8Encoding(false) writes no byte order mark, so
            // a reopened file gets no marker in the middle.
            this.writer = new StreamWriter(this.GetFilePath(), true, new UTF8Encoding(false));
        }

        /// <summary>
        /// Writes and flushes in one attempt. On any exception it sleeps 100 ms and tries once
        /// more, and a second failure propagates to the caller. A null line writes an empty line.
        /// </summary>
        private void WriteLine(string line)
        {
            bool retried = false;
            for (; ; )
            {
                try
                {
                    if (line == null)
                    {
                        this.writer.WriteLine();
                    }
                    else
                    {
                        this.writer.WriteLine(line);
                    }

                    // Flushing after every line puts each entry in the file at once, instead of
                    // leaving it in the writer's buffer.
                    this.writer.Flush();
                }
                catch
                {
                    if (retried)
                    {
                        // A bare throw rethrows the second failure with its original stack trace.
                        throw;
                    }

                    retried = true;
                    Thread.Sleep(100);
                    continue;
                }

                break;
            }
        }

        

        /// <summary>
        /// Drops entries whose level is above minLevel, then trims the message. It then builds an
        /// optional timestamp block and an optional level block, each with its own fixed literals
        /// around it. Level names are padded to 7 characters so messages line up; for example Error
        /// becomes "Error" plus two spaces.
        /// </summary>
        public void Write(System.DateTime time, string message, LogLevels.LogLevel level)
        {
            if (level <= this.GetMinLevel())
            {
                message = message.Trim();
                StringBuilder stringBuilder = new StringBuilder();
                if (this.GetIncludeTimestamp())
                {
                    AppendInterpolatedStringHandler handler = new AppendInterpolatedStringHandler(2, 1, stringBuilder);
                    handler.AppendLiteral(StringResources.Labels.Get(344385580 ^ 344388390));
                    handler.AppendFormatted(time.ToString(this.GetDateFormat()));
                    handler.AppendLiteral(StringResources.Labels.Get(unchecked(-(294039247)) ^ -294041055));
                    Polyfills.Polyfill.Append(stringBuilder, ref handler);
                }

                if (this.GetIncludeLevel())
                {
                    AppendInterpolatedStringHandler handler = new AppendInterpolatedStringHandler(2, 1, stringBuilder);
                    handler.AppendLiteral(StringResources.Labels.Get(1943767742 ^ 1943769524));
                    handler.AppendFormatted(level.ToString().PadRight(7));
                    handler.AppendLiteral(StringResources.Labels.Get(-16806839 ^ -16804007));
                    Polyfills.Polyfill.Append(stringBuilder, ref handler);
                }

                // A separator goes between the prefix and the message only when some prefix was
                // written. With both prefixes turned off, the trimmed message is written alone.
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(StringResources.Labels.Get(unchecked(602361654 - -863731721) ^ 1466094633));
                    stringBuilder.Append(message);
                    this.WriteLine(stringBuilder.ToString());
                    return;
                }

                this.WriteLine(message);
            }
        }

        /// <summary>
        /// Used for placeholder entries queued by Logger.Flush.
        /// </summary>
        public void WriteBlankLine()
        {
            this.WriteLine(null);
        }

        

        /// <summary>
        /// Flushes before closing so buffered text is not lost.
        /// </summary>
        public void Close()
        {
            this.writer.Flush();
            this.writer.Close();
            this.writer.Dispose();
            this.writer = null;
        }
    }
}

namespace AsyncLogging
{
    
    /// <summary>
    /// Process-wide logger. All of its state is static and shared by every thread that logs.
    /// </summary>
    internal static class Logger
    {
        
        /// <summary>
        /// Set only at the very end of a successful Initialize, so a failure partway through leaves
        /// it false.
        /// </summary>
        private static bool initialized = false;

        
        /// <summary>
        /// Set when Initialize throws. While it is true, Enqueue drops every entry without writing
        /// it.
        /// </summary>
        private static bool failed = false;

        
        /// <summary>
        /// A one-slot semaphore that lets only one thread run Initialize at a time.
        /// </summary>
        private static SemaphoreSlim initLock = new SemaphoreSlim(1, 1);

        
        /// <summary>
        /// Any thread may add entries. They are removed either by the background loop or under the
        /// lock in Enqueue.
        /// </summary>
        private static ConcurrentQueue<QueuedLogEntry> queue = new ConcurrentQueue<QueuedLogEntry>();

        
        /// <summary>
        /// Cancelled by Stop and checked by BackgroundLoop.
        /// </summary>
        private static System.Threading.CancellationTokenSource cancellation = new System.Threading.CancellationTokenSource();

        
        private static string basePath;

        private static PeriodKinds.PeriodKind periodKind;

        private static bool runInBackground = true;

        private static string periodDateFormat;

        private static bool includeTimestamp = true;

        /// <summary>
        /// Default line timestamp format, replaced by the timestampFormat argument in Initialize.
        /// </summary>
        private static string lineDateFormat = StringResources.Labels.Get(unchecked(-(-1648533638)) ^ 1648540514);

        private static bool includeLevel = true;

        private static LogLevels.LogLevel minLevel = LogLevels.LogLevel.Message;

        /// <summary>
        /// Replaced by ProcessQueue whenever an entry maps to a different file path.
        /// </summary>
        private static FileLogging.FileLogWriter writer = null;

        private static System.TimeSpan retention;

        /// <summary>
        /// MinValue makes the first pass of the loop run a cleanup straight away.
        /// </summary>
        private static System.DateTime lastCleanup = System.DateTime.MinValue;

        private static string logDirectory;

        private static string logFileName;

        private static string logExtension;

        

        /// <summary>
        /// Returns true at once if already initialized. Otherwise it stores the settings, creates
        /// the folder and opens the writer for the current time. Any exception is caught: failed is
        /// set and the method returns false instead of throwing.
        /// </summary>
        public static bool Initialize(string filePath, PeriodKinds.PeriodKind period = PeriodKinds.PeriodKind.AllRepeat, bool background = true, int retentionDays = 90, LogLevels.LogLevel level = LogLevels.LogLevel.Verbose, string periodFormat = "yyyy_MM_dd", bool withTimestamp = true, string timestampFormat = "yy-MM-dd HH:mm:ss", bool withLevel = true)
        {
            initLock.Wait();
            try
            {
                if (initialized)
                {
                    return true;
                }

                // A bare file name lies in the current folder, which then names the log folder.
                filePath = Path.GetFullPath(filePath);
                basePath = filePath;
                periodKind = period;
                runInBackground = background;
                periodDateFormat = periodFormat;
                includeTimestamp = withTimestamp;
                lineDateFormat = timestampFormat;
                includeLevel = withLevel;
                minLevel = level;
                retention = TimeSpan.FromDays(retentionDays);
                // A period longer than retention is refused. For example, with the default 90
                // days, any period whose duration exceeds 90 days throws here, and the catch turns
                // that into a false return.
                if (periodKind != PeriodKinds.PeriodKind.None && App.Calendar.DateTimeHelpers.GetPeriodDuration(period) > retention)
                {
                    throw new ArgumentException(StringResources.Labels.Get(unchecked(-(294039247)) ^ -294041043));
                }

                logDirectory = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(logDirectory))
                {
                    Directory.CreateDirectory(logDirectory);
                }

                // The name and extension are kept apart so DeleteOldFiles can build a search
                // pattern with a label between them.
                logFileName = Path.GetFileNameWithoutExtension(filePath);
                logExtension = Path.GetExtension(filePath);
                OpenWriterForDate(System.DateTime.Now);
                if (runInBackground)
                {
                    // The loop runs on a thread-pool thread until Stop is called.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(BackgroundLoop));
                }

                initialized = true;
                return true;
            }
            catch
            {
                failed = true;
                return false;
            }
            finally
            {
                initLock.Release();
            }
        }

        

        /// <summary>
        /// Places the log in the entry assembly's folder, optionally under subFolder. The default
        /// file name is the assembly name, an extra label only when period is not None, and a fixed
        /// ending. Every other argument is passed straight on to Initialize.
        /// </summary>
        public static bool InitializeFromFolder(string fileName = null, string subFolder = null, PeriodKinds.PeriodKind period = PeriodKinds.PeriodKind.AllRepeat, bool background = true, int retentionDays = 90, LogLevels.LogLevel level = LogLevels.LogLevel.Verbose, string periodFormat = "yyyy_MM_dd", bool withTimestamp = true, string timestampFormat = "yy-MM-dd HH:mm:ss", bool withLevel = true)
        {
            string assemblyPath = Assembly.GetEntryAssembly().Location;
            string folderPath = Path.GetDirectoryName(assemblyPath);
            if (!string.IsNullOrEmpty(subFolder))
            {
                folderPath = Path.Combine(folderPath, subFolder);
            }

            if (string.IsNullOrEmpty(fileName))
            {
                fileName = string.Concat(Path.GetFileNameWithoutExtension(assemblyPath), (period == PeriodKinds.PeriodKind.None) ? "" : StringResources.Labels.Get(514232062 << 1 ^ 1028458218), StringResources.Labels.Get(unchecked(-(1501921977)) ^ -1501927801));
            }

            return Initialize(Path.Combine(folderPath, fileName), period, background, retentionDays, level, periodFormat, withTimestamp, timestampFormat, withLevel);
        }

        
        /// <summary>
        /// Only signals the loop to end. It neither drains the queue nor closes the writer.
        /// </summary>
        public static void Stop()
        {
            cancellation.Cancel();
        }

        
        private static void OpenWriterForDate(System.DateTime time)
        {
            writer = new FileLogging.FileLogWriter(GetFilePathFor(time), includeTimestamp, lineDateFormat, includeLevel, minLevel);
        }

        private static void OpenWriterForPath(string path)
        {
            writer = new FileLogging.FileLogWriter(path, includeTimestamp, lineDateFormat, includeLevel, minLevel);
        }

        /// <summary>
        /// With PeriodKind.None every entry goes to basePath. Otherwise the path comes from the
        /// entry's time, the period kind and periodDateFormat.
        /// </summary>
        private static string GetFilePathFor(System.DateTime time)
        {
            if (periodKind != PeriodKinds.PeriodKind.None)
            {
                return PathHelpers.PathUtility.GetPeriodFilePath(time, basePath, periodKind, periodDateFormat);
            }

            return basePath;
        }

        /// <summary>
        /// The cutoff is retention plus ten extra days. For example, with 90 days, matching files
        /// last written more than 100 days ago are deleted. The file currently open is skipped, and
        /// failed deletions are ignored.
        /// </summary>
        private static void DeleteOldFiles()
        {
            System.DateTime cutoff = (System.DateTime.Now - retention).AddDays(-10.0);
            foreach (string item in Directory.GetFiles(logDirectory, string.Concat(logFileName, StringResources.Labels.Get(-1787364083 >> 3 ^ -223427087), logExtension)))
            {
                if (writer.GetFilePath() != item && new FileInfo(item).LastWriteTime < cutoff)
                {
                    try
                    {
                        File.Delete(item);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Empties the queue in order. A real entry may switch the file based on its own timestamp,
        /// not the current time. A placeholder keeps the current file and adds a blank line. Write
        /// failures are swallowed, so a failed entry is lost but draining continues.
        /// </summary>
        private static void ProcessQueue()
        {
            while (queue.TryDequeue(out QueuedLogEntry result))
            {
                if (!result.IsPlaceholder())
                {
                    string text = GetFilePathFor(result.DateTime);
                    // Compared as plain strings, so any change in the path text opens a new
                    // writer.
                    if (text != writer.GetFilePath())
                    {
                        writer.Close();
                        OpenWriterForPath(text);
                    }
                }

                try
                {
                    if (result.IsPlaceholder())
                    {
                        writer.WriteBlankLine();
                    }
                    else
                    {
                        writer.Write(result.DateTime, result.GetMessage(), result.GetLevel());
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Drains, runs cleanup when more than 60 seconds have passed since the last one, then
        /// sleeps 100 ms. Checking again after cleanup avoids one last sleep once Stop has been
        /// called.
        /// </summary>
        private static void BackgroundLoop(object state)
        {
            while (!cancellation.Token.IsCancellationRequested)
            {
                ProcessQueue();
                TimeSpan timeSpan = System.DateTime.Now - lastCleanup;
                if (timeSpan.TotalSeconds > 60.0)
                {
                    DeleteOldFiles();
                    lastCleanup = System.DateTime.Now;
                }

                if (cancellation.Token.IsCancellationRequested)
                {
                    break;
                }

                Thread.Sleep(100);
            }
        }

        
        /// <summary>
        /// The first entry logged before any setup triggers InitializeFromFolder with all defaults.
        /// After a failed setup, entries are discarded.
        /// </summary>
        private static void Enqueue(QueuedLogEntry entry)
        {
            if (!failed && (initialized || InitializeFromFolder()))
            {
                queue.Enqueue(entry);
                // Without a background loop, the queue is drained synchronously on the calling
                // thread, one thread at a time, as they share the writer.
                if (!runInBackground)
                {
                    lock (queue)
                    {
                        ProcessQueue();
                    }
                }
            }
        }

        
        /// <summary>
        /// The timestamp is taken when Log is called, not when the line is written, so it also
        /// decides which period file the entry lands in.
        /// </summary>
        public static void Log(string message, LogLevels.LogLevel level = LogLevels.LogLevel.Message)
        {
            Enqueue(new QueuedLogEntry(System.DateTime.Now, message, level));
        }

        
        /// <summary>
        /// Queues a default-constructed entry, which ProcessQueue writes as a blank line when
        /// IsPlaceholder reports it. It does not wait for the background loop to reach that entry.
        /// </summary>
        public static void Flush()
        {
            Enqueue(new QueuedLogEntry());
        }

        
        /// <summary>
        /// Builds one entry from the trimmed context and a label, the exception message, and one
        /// level of inner exception message. A fixed literal and the stack trace follow. Deeper
        /// inner exceptions are not included.
        /// </summary>
        public static void LogException(System.Exception exception, string context = null, LogLevels.LogLevel level = LogLevels.LogLevel.Error)
        {
            System.DateTime dateTime = System.DateTime.Now;
            DefaultInterpolatedStringHandler handler = new DefaultInterpolatedStringHandler(2, 4);
            handler.AppendFormatted(context != null ? string.Concat(context.TrimEnd(' ').Trim(), StringResources.Labels.Get(84068493 ^ 84071559)) : "");
            handler.AppendFormatted(exception.Message);
            handler.AppendFormatted(exception.InnerException != null ? string.Concat(StringResources.Labels.Get(unchecked(-1942749704 + 708108718) ^ -1234648140), exception.InnerException.Message) : "");
            handler.AppendLiteral(StringResources.Labels.Get(-2065369370 ^ -2065372428));
            handler.AppendFormatted(exception.StackTrace);
            Enqueue(new QueuedLogEntry(dateTime, handler.ToStringAndClear(), level));
        }

        
        public static void LogError(string message)
        {
            Enqueue(new QueuedLogEntry(System.DateTime.Now, message, LogLevels.LogLevel.Error));
        }
    }
}

namespace LogLevelHelpers
{
    /// <summary>
    /// Compares levels by their numeric enum values.
    /// </summary>
    internal static class LogLevelExtensions
    {
        /// <summary>
        /// Returns whichever level has the larger underlying integer.
        /// </summary>
        public static LogLevels.LogLevel Max(LogLevels.LogLevel first, LogLevels.LogLevel second)
        {
            return (LogLevels.LogLevel)Math.Max((int)first, (int)second);
        }

        /// <summary>
        /// Strict comparison, so equal levels return false.
        /// </summary>
        public static bool IsBelow(this LogLevels.LogLevel level, LogLevels.LogLevel other)
        {
            return level < other;
        }
    }
}

namespace LogModels
{
    
    /// <summary>
    /// Plain holder pairing a text with its level. The constructor does no checks.
    /// </summary>
    internal class LogMessage
    {
        
        public string Text;

        public LogLevels.LogLevel Level;

        

        public LogMessage(string text, LogLevels.LogLevel level)
        {
            this.Text = text;
            this.Level = level;
        }
    }
}
