namespace Sessions
{
    // A queued log entry with its time; without an entry it stands for an empty line
    internal struct SessionToken
    {
        /// <summary>
        /// A null entry marks an empty-line entry.
        /// </summary>
        LogModels.LogEntry entry;
        // Constructors
        public SessionToken(System.DateTime dateTime, string message, LogLevels.LogLevel level = LogLevels.LogLevel.Message)
        {
            entry = new LogModels.LogEntry(message, level);
            DateTime = dateTime;
        }
        // Constructors
        public SessionToken()
        {
            entry = null;
            // Empty lines carry default time, which FlushQueue never uses for choosing a file.
            DateTime = default;
        }
        // Functions to use the wrapper class
        public string GetToken()
        {
            // Throws on an empty-line token, so check GetIsActive first.
            return entry.Message;
        }
        public LogLevels.LogLevel GetScope()
        {
            return entry.Level;
        }
        public bool GetIsActive()
        {
            // True only for empty-line tokens, despite the name.
            return entry == null;
        }
        // Logger Packet time stamp
        public System.DateTime DateTime { get; }
    }
}
