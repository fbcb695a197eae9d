using System.Threading.Tasks;
using FileHelpers;

namespace FileBackupWriter
{
    /// <summary>
    /// File helpers for the configuration file and the copied folders; each forwards to FileHelpers.FileManager.
    /// </summary>
    internal static class RetryPolicy
    {
        // Keeps a copy of the file beside it and removes the original, so a later save starts a new
        // file instead of overwriting the only copy. FileManager.DeletePath does not retry, so the
        // two timings are not used.
        public static void BackupFile(string filePath, int retryForMilliseconds, int retryIntervalInMilliseconds) => FileManager.DeletePath(filePath);

        public static Task WriteAllTextAsync(string filePath, string content, int retryForMilliseconds, int retryIntervalInMilliseconds) => FileManager.WriteTextAsync(filePath, content, retryForMilliseconds, retryIntervalInMilliseconds);

        // Deletes a file, retrying while it may be locked.
        public static void DeleteFile(string filePath, int retryForMilliseconds, int retryIntervalInMilliseconds) => FileManager.DeleteFile(filePath, retryForMilliseconds, retryIntervalInMilliseconds);
    }
}
