using ProxyDllComputer.ConfigurationsManager.ExtensionsSupply.StringFile;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using LogFiles;

namespace EventLogWriter
{
    // Contains methods and functions for simplifying the writing of text to log files. 
    internal static class RollingLogger
    {
        // Is the logger initialized once by this class?
        private static bool isInitialized = false;
        // Is there a bad exception while initializing the logger?
        private static bool hasFailed = false;
        // Prevents simultaneous initialization
        private static readonly SemaphoreSlim initLock = new SemaphoreSlim(1, 1);
        // Lets one caller's thread at a time write the queue when buffering is off
        private static readonly object flushLock = new object();
        // Store logs to be printed later
        private static readonly ConcurrentQueue<LogModels.QueuedLogEntry> pendingEntries = new();
        // Used to stop the background writer thread
        private static CancellationTokenSource stopTokenSource = new();

        // Whether buffering mode is enabled
        private static bool isBufferedMode = true;
        // The full path of the log file as given
        private static string logFileName;
        // The periodicity of log files
        private static RetentionUnit.PeriodKind filePeriod;
        // The directory where the log file lies
        private static string logDirectory;
        // The age after which logs are deleted
        private static System.TimeSpan retentionPeriod;
        // The date format of the logfile split by date time
        private static string fileDateFormat;
        // The log file name without directory and extension
        private static string logFileBaseName;
        // The file extension
        private static string logFileExtension;
        // Whether the timestamp is visible
        private static bool isTimestampShown = true;
        // The timestamp format
        private static string entryTimestampFormat = "yy-MM-dd HH:mm:ss";
        // Whether the level is visible
        private static bool isLevelShown = true;
        // The level parameter value above which no log is written
        private static LogLevels.LogLevel minimumLogLevel = LogLevels.LogLevel.Message;
        // The logger writing logic
        private static FileLogWriter writer = null;
        // The last time the program checked for old file deletion
        private static System.DateTime lastHousekeeping = System.DateTime.MinValue;


        // A function to select the options for the current text logger
        public static bool Initialize(string fileName, RetentionUnit.PeriodKind logFileSplit = RetentionUnit.PeriodKind.Daily, bool enableBufferedMode = true, int housekeepingInterval = 90, LogLevels.LogLevel minLogLevel = LogLevels.LogLevel.Verbose, string dateFormat = "yyyy_MM_dd", bool showTimestamp = true, string timestampFormat = "yy-MM-dd HH:mm:ss", bool showLevel = true)
        {
            // We don't want to execute this function more than once.
            initLock.Wait();
            // The lock is released in finally, so a failed attempt never blocks later callers.
            try
            {
                // If it has been executed before, we don't want to execute it again.
                if (isInitialized) return true;
                // Member Initialization; a name without a folder lies in the working folder
                logFileName = Path.GetFullPath(fileName);
                // Settings are stored before validation, so a rejected call still leaves them
                // changed while isInitialized stays false.
                filePeriod = logFileSplit;
                isBufferedMode = enableBufferedMode;
                fileDateFormat = dateFormat;
                isTimestampShown = showTimestamp;
                entryTimestampFormat = timestampFormat;
                isLevelShown = showLevel;
                minimumLogLevel = minLogLevel;
                // With the default of 90 this keeps 90 days of files.
                retentionPeriod = TimeSpan.FromDays(housekeepingInterval);
                // Is the split period longer than the retention period?
                if (filePeriod != RetentionUnit.PeriodKind.None && DateUtilities.DateExtensions.GetAprox(logFileSplit) > retentionPeriod)
                {
                    // Raise an exception stating the same.
                    throw new ArgumentException("Logger Split Name must be at the end of file name.");
                }
                // Initializing file and directory names
                logDirectory = Path.GetDirectoryName(logFileName);
                // Creating the directory if it doesn't exist
                if (!string.IsNullOrEmpty(logDirectory) && !Directory.Exists(logDirectory))
                {
                    // Creating the directory here also covers DeleteOldLogs, which lists this
                    // directory.
                    Directory.CreateDirectory(logDirectory);
                }
                //Namings
                logFileBaseName = Path.GetFileNameWithoutExtension(fileName);
                logFileExtension = Path.GetExtension(fileName);
                // Opening the writer for the current date
                OpenWriterForDate(DateTime.Now);
                if (isBufferedMode)
                {
                    /* Creating a single thread for background writing */
                    ThreadPool.QueueUserWorkItem(new WaitCallback(BackgroundWriterLoop));
                }
                // This session is logging
                isInitialized = true;
                // Set only after every step has succeeded; any exception lands in the catch, which
                // sets hasFailed and makes Enqueue drop all later messages.
                return true;
            }
            catch // If the files are not created successfully. 
            {
                hasFailed = true;
                return false;
            }
            finally // Releasing the lock
            {
                initLock.Release();
            }
        }
        // Initializes the logger with a file beside the executable
        public static bool InitializeWithName(string fileName = null, string directoryName = null, RetentionUnit.PeriodKind logFileSplit = RetentionUnit.PeriodKind.Daily, bool enableBufferedMode = true, int housekeepingInterval = 90, LogLevels.LogLevel minLogLevel = LogLevels.LogLevel.Verbose, string dateFormat = "yyyy_MM_dd", bool showTimestamp = true, string timestampFormat = "yy-MM-dd HH:mm:ss", bool showLevel = true)
        {
            // Only the directory and base name of the entry assembly's location are used.
            var executableRunningPath = System.Reflection.Assembly.GetEntryAssembly().Location;
            var directoryPath = Path.GetDirectoryName(executableRunningPath);
            if (string.IsNullOrWhiteSpace(directoryName) == false)
            {
                directoryPath = Path.Combine(directoryPath, directoryName);
            }
            if (string.IsNullOrWhiteSpace(fileName))
            {
                // With a split period this ends the name in "_" before ".log", so the appended
                // period sits after the underscore.
                fileName = Path.GetFileNameWithoutExtension(executableRunningPath) + (logFileSplit == RetentionUnit.PeriodKind.None ? "" : "_") + ".log";
            }
            return Initialize(Path.Combine(directoryPath, fileName), logFileSplit, enableBufferedMode, housekeepingInterval, minLogLevel, dateFormat, showTimestamp, timestampFormat, showLevel);
        }
        // Stops the background writer thread
        public static void Shutdown()
        {
            // Only the background loop checks this token; entries still queued when it stops are
            // not written.
            stopTokenSource.Cancel();
        }
        // Updates the writer logic to the file of the given date
        private static void OpenWriterForDate(System.DateTime newFileDate)
        {
            writer = new FileLogWriter(GetFilePathForDate(newFileDate), isTimestampShown, entryTimestampFormat, isLevelShown, minimumLogLevel);
        }
        // Updates to a custom file path
        private static void OpenWriter(string filePath)
        {
            writer = new FileLogWriter(filePath, isTimestampShown, entryTimestampFormat, isLevelShown, minimumLogLevel);
        }
        // Given the date time construct the path and file name with proper split
        private static string GetFilePathForDate(System.DateTime currentTime)
        {
            if (filePeriod != RetentionUnit.PeriodKind.None)
            {
                return PathUtilities.PathUtil.AppendPeriodToFileName(currentTime, logFileName, filePeriod, fileDateFormat);
            }
            return logFileName;
        }
        // Periodic call to delete the logs older than the retention period
        private static void DeleteOldLogs()
        {
            // The threshold date to clear all older logs
            var thresholdDate = DateTime.Now - retentionPeriod;
            // Adding a margin before deleting
            var previousDay = thresholdDate.AddHours(-10);
            // Scanning for all files containing the criteria
            foreach (
                string file in Directory.GetFiles(logDirectory, logFileBaseName + "*" + logFileExtension))
            {
                // Skipping the file that is being written
                if (file == writer.FilePath) continue;
                // Check date time and delete if it is old
                if (new System.IO.FileInfo(file).LastWriteTime < previousDay)
                {
                    // Delete failures are ignored so one locked file does not stop the scan.
                    try { File.Delete(file); }
                    catch { }
                }
            }
        }
        // Writes all queued entries
        private static void FlushQueue()
        {
            while (true)
            {
                /* Go on printing till the queue is empty */
                if (!pendingEntries.TryDequeue(out var nextMessage)) break;
                // Switching to a new file when the period changed
                if (!nextMessage.IsEmptyLine())
                {
                    var filePath = GetFilePathForDate(nextMessage.DateTime);
                    // The file switches only when the path for the entry's time differs, so
                    // entries from the same period keep the same stream.
                    if (filePath != writer.FilePath)
                    {
                        writer.Close();
                        OpenWriter(filePath);
                    }
                }
                try
                {
                    /* Print the next log message */
                    if (nextMessage.IsEmptyLine())
                    {
                        writer.WriteEmptyLine();
                    }
                    else
                    {
                        writer.Write(nextMessage.DateTime, nextMessage.GetMessage(), nextMessage.GetLevel());
                    }
                }
                catch { }
            }
        }
        // Thread to print and delete logs
        private static void BackgroundWriterLoop(object state)
        {
            // Runs on a thread-pool thread; with buffering, FlushQueue runs only here.
            while (!stopTokenSource.Token.IsCancellationRequested)
            {
                // dispatching all messages if ready
                FlushQueue();
                // Executing logic to delete old logs after 60 seconds
                if ((DateTime.Now - lastHousekeeping).TotalSeconds > 60)
                {
                    DeleteOldLogs();
                    lastHousekeeping = DateTime.Now;
                }
                if (stopTokenSource.Token.IsCancellationRequested) break;
                Thread.Sleep(100);
            }

        }
        // This function adds log to the queue
        private static void Enqueue(LogModels.QueuedLogEntry message)
        {
            if (hasFailed) return;
            // The first Log call before any Initialize sets up the default file next to the
            // executable.
            if (!isInitialized && !InitializeWithName()) return;
            pendingEntries.Enqueue(message);
            //print synchronously
            if (!isBufferedMode)
            {
                // Without buffering, the caller's thread writes the queue straight away, one
                // caller at a time, and deletes old logs as the background loop would.
                lock (flushLock)
                {
                    FlushQueue();
                    if ((DateTime.Now - lastHousekeeping).TotalSeconds > 60)
                    {
                        DeleteOldLogs();
                        lastHousekeeping = DateTime.Now;
                    }
                }
            }
        }
        // Pushing the log to the printing queue
        public static void Log(string message, LogLevels.LogLevel messageType = LogLevels.LogLevel.Message)
        {
            Enqueue(new LogModels.QueuedLogEntry(DateTime.Now, message, messageType));
        }
        // Make the system print a new line
        public static void LogEmptyLine()
        {
            Enqueue(new LogModels.QueuedLogEntry());
        }
        // Pushing the exception to the printing queue
        public static void LogException(System.Exception e, string message = null, LogLevels.LogLevel messageType = LogLevels.LogLevel.Error)
        {
            var time = DateTime.Now;
            // Produces "context:message:inner message stacktrace"; the context part and its colon
            // are left out when message is null.
            var exceptionMessage = $"{(message != null ? message.Trim(' ').ConvertToOneLine() + ":" : "")}{e.Message}{(e.InnerException != null ? ":" + e.InnerException.Message : "")} {e.StackTrace}";
            Enqueue(new LogModels.QueuedLogEntry(time, exceptionMessage, messageType));
        }
        // Logging a failure to the file
        public static void LogError(string message)
        {
            Enqueue(new LogModels.QueuedLogEntry(DateTime.Now, message, LogLevels.LogLevel.Error));
        }
    }
}
