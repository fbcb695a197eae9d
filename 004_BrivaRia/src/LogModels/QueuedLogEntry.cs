namespace LogModels
{
    // A queued log entry with its time; without an entry it stands for an empty line
    internal struct QueuedLogEntry
    {
        /// <summary>
        /// A null entry marks an empty-line entry.
        /// </summary>
        LogModels.LogEntry entry;
        // Constructors
        public QueuedLogEntry(System.DateTime dateTime, string message, LogLevels.LogLevel level = LogLevels.LogLevel.Message)
        {
            entry = new LogModels.LogEntry(message, level);
            DateTime = dateTime;
        }
        // Constructors
        public QueuedLogEntry()
        {
            entry = null;
            // Empty lines carry default time, which FlushQueue never uses for choosing a file.
            DateTime = default;
        }
        // Functions to use the wrapper class
        public string GetMessage()
        {
            // Throws on an empty-line entry, so check IsEmptyLine first.
            return entry.Message;
        }
        public LogLevels.LogLevel GetLevel()
        {
            return entry.Level;
        }
        public bool IsEmptyLine()
        {
            // True only for empty-line entries.
            return entry == null;
        }
        // Logger Packet time stamp
        public System.DateTime DateTime { get; }
    }
}
