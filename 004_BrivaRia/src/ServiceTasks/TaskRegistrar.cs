namespace ServiceTasks
{
    static class TaskRegistrar
    {
        private static string mDataStoreFolder;

        internal static string GetTaskName()
        {
            return mDataStoreFolder;
        }

        internal static void SetTaskName(string value)
        {
            mDataStoreFolder = value;
        }

        internal static string GetBasePath()
        {
            return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }

        internal static string GetLogPath()
        {
            return System.IO.Path.Combine(GetBasePath(), StringTable.ConstantsReader.GetString(7372));
        }

        internal static void RegisterTask()
        {
            // Logs go to a folder named by the task name under the log path, so SetTaskName should
            // come before this call. A null task name makes Path.Combine throw.
            EventLogWriter.RollingLogger.Initialize(System.IO.Path.Combine(GetLogPath(), GetTaskName()), RetentionUnit.PeriodKind.Day, true, 60, LogLevels.LogLevel.Verbose, StringTable.ConstantsReader.GetString(1984), true, StringTable.ConstantsReader.GetString(2008), true);
        }

        private static string AccountConfigurationLockFileLocation(string fileName)
        {
            // The lock name keeps only the file name part of the given path. Two settings files
            // with the same name in different folders therefore share one lock beside the program.
            var lockFileName = string.Concat(StringTable.ConstantsReader.GetString(7384), System.IO.Path.GetFileName(fileName), StringTable.ConstantsReader.GetString(7390));
            return System.IO.Path.Combine(GetBasePath(), lockFileName);
        }

        /// <summary>
        /// Retries to create the lock file until it succeeds or the specified time period has passed.
        /// </summary>
        /// <param name="lockFile"></param>
        /// <param name="secondsTimeoutLimit">For how long to retry to access the file</param>
        /// <returns>True if the file handle was acquired succefully otherwise false</returns>
        internal static bool WaitForFileAccess(string lockFile, int secondsTimeoutLimit)
        {
            // The lock is held for as long as the lock file exists. Callers pair this with
            // RemoveFileQuietly on the same name to release it.
            var accountConfigurationLockFileLocation = AccountConfigurationLockFileLocation(lockFile);
            var startTime = System.DateTime.Now;
            while (true)
            {
                try
                {
                    FileHelpers.FileManager.CreateFileWithContent(accountConfigurationLockFileLocation, StringTable.ConstantsReader.GetString(7404));
                    return true;
                }
                catch
                {
                    // A timeout of zero or less means a single try with no retry.
                    if (secondsTimeoutLimit > 0)
                        {
                        var timeSpend = System.DateTime.Now - startTime;
                        if(timeSpend.TotalSeconds > secondsTimeoutLimit)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // With a 5 second limit, this wait allows about 50 further tries before giving
                    // up.
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Errors are swallowed, so a lock file that cannot be deleted is left behind and later
        /// waits on it time out.
        /// </summary>
        internal static void RemoveFileQuietly(string lockFile)
        {
            try
            {
                var accountConfigurationLockFileLocation = AccountConfigurationLockFileLocation(lockFile);
                System.IO.File.Delete(accountConfigurationLockFileLocation);
            }
            catch
            {
            }
        }
    }
}
