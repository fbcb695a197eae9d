using ProxyDllComputer.ConfigurationsManager.ExtensionsSupply.StringFile;
using System.IO;
using System.Text;

namespace LogFiles
{
    // Writes log lines to a single file
    internal class FileLogWriter
    {
        // The file streamer
        private System.IO.StreamWriter streamWriter;
        // The file name of the file being written
        public string FilePath
        {
            get
            {
                return filePath;
            }
            private set
            {
                filePath = value;
            }
        }
        private string filePath;
        // Whether the timestamp is visible
        public bool IncludeTimestamp
        {
            get
            {
                return includeTimestamp;
            }
            private set
            {
                includeTimestamp = value;
            }
        }
        private bool includeTimestamp;
        // The timestamp format
        public string DateFormat
        {
            get
            {
                return dateFormat;
            }
            private set
            {
                dateFormat = value;
            }
        }
        private string dateFormat;
        // Whether the level is visible
        public bool IncludeLevel
        {
            get
            {
                return includeLevel;
            }
            private set
            {
                includeLevel = value;
            }
        }
        private bool includeLevel;

        // The minimum logging level
        public LogLevels.LogLevel MinimumLevel
        {
            get
            {
                return minimumLevel;
            }
            private set
            {
                minimumLevel = value;
            }
        }
        private LogLevels.LogLevel minimumLevel;
        // Opens the file for appending, creating its directory if needed
        public FileLogWriter(string fileName, bool showTimestamp, string timestampFormat, bool showLevel, LogLevels.LogLevel minLogLevel)
        {
            FilePath = fileName;
            IncludeTimestamp = showTimestamp;
            DateFormat = timestampFormat;
            IncludeLevel = showLevel;
            MinimumLevel = minLogLevel;
            var directoryPath = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
            // Opened with append set to true, so a restart or a return to an earlier period's file
            // adds to it instead of truncating it.
            streamWriter = new System.IO.StreamWriter(FilePath, true);
        }
        // Writes a line and flushes, retrying once on failure
        private void WriteLine(string message)
        {
            // A failed write or flush gets exactly one retry after a 100 ms pause; a second
            // failure is rethrown to the caller.
            var isCatch = false;
            while (true)
            {
                try
                {
                    if (message == null)
                    {
                        streamWriter.WriteLine();
                    }
                    else
                    {
                        streamWriter.WriteLine(message);
                    }
                    streamWriter.Flush();
                }
                catch
                {
                    if (isCatch) throw;
                    isCatch = true;
                    System.Threading.Thread.Sleep(100);
                    continue;
                }
                // Reached only after a write and flush that both succeeded.
                break;
            }
        }
        // Logs the current time followed by the message
        public void Write(System.DateTime timestamp, string message, LogLevels.LogLevel messageLevel)
        {
            // Returning if the message level is above the minimum log level
            if (messageLevel > MinimumLevel) return;
            // Determining how the text would come out to be
            message = message.ConvertToOneLine();
            StringBuilder outputFileText = new StringBuilder();
            // With the default format "yy-MM-dd HH:mm:ss" this gives a prefix like "[24-03-05
            // 14:07:09]".
            if (IncludeTimestamp) outputFileText.Append($"[{timestamp.ToString(DateFormat)}]");
            // Level names are right-aligned to 7 characters so the message text starts in the same
            // column, e.g. "[  Error]".
            if (IncludeLevel) outputFileText.Append($"[{messageLevel.ToString().PadLeft(7)}]");
            // A separator space is added only when there is a prefix, so plain lines never start
            // with a space.
            if (outputFileText.Length > 0)
            {
                // Adding a seperator between the annotation and the text
                outputFileText.Append(" ");
                // Adding text
                outputFileText.Append(message);
                // Writing text into file
                WriteLine(outputFileText.ToString());
                return;
            }
            // Reached only when both timestamp and level are hidden.
            WriteLine(message);
        }
        // Writes an empty line
        public void WriteEmptyLine()
        {
            WriteLine(null);
        }
        // Flushes and closes the file, and releases all resources
        public void Close()
        {
            streamWriter.Flush();
            streamWriter.Close();
            streamWriter.Dispose();
            // Set to null after disposal, so any later write on this instance throws instead of
            // writing to a closed stream.
            streamWriter = null;
        }
    }
}
