using ServiceTasks;

namespace AppDataLocator
{
    /// <summary>
    /// Where the original DLL computer keeps its data, and the named lock on its configuration
    /// file. The lock is TaskRegistrar's lock file beside the program.
    /// </summary>
    internal static class RuntimeContext
    {
        public static string MyDocuments => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        // TaskRegistrar counts the wait in seconds; callers here give milliseconds.
        public static bool TryAcquireLock(string name, int timeoutMs) => TaskRegistrar.WaitForFileAccess(name, timeoutMs / 1000);

        public static void ReleaseLock(string name) => TaskRegistrar.RemoveFileQuietly(name);
    }
}
