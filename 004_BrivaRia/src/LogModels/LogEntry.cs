namespace LogModels
{
    // Holds the text and level of a log entry
    internal class LogEntry
    {
        /// <summary>
        /// Public fields that QueuedLogEntry reads directly.
        /// </summary>
        public string Message;
        public LogLevels.LogLevel Level;
        // Constructor
        public LogEntry(string text, LogLevels.LogLevel level)
        {
            this.Message = text;
            this.Level = level;
        }
    }
}
