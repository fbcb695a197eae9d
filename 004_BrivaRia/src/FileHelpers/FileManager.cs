using System.Reflection;
using System.Text;
using DirectorySync;
using PathUtilities;

namespace FileHelpers;

internal static class FileManager
{
    private const string BackupFolderName = "Backup";
    private const string DeletedDirectorySuffix = "_deleted_";
    private const string DeletedFileSuffix = "_deleted_";

    // Moves a file into a directory, replacing or backing up an existing file of the same name
    public static void ReplaceFile(string sourceFilePath, string destinationDirPath, bool backupExisting)
    {
        // Nothing happens when the source already sits in the destination directory, so a file is
        // never moved onto itself and never backed up or deleted.
        if (!PathUtil.ArePathsEqual(Path.GetDirectoryName(sourceFilePath), destinationDirPath))
        {
            string destinationFilePath = Path.Combine(destinationDirPath, Path.GetFileName(sourceFilePath));
            if (File.Exists(destinationFilePath))
            {
                if (backupExisting)
                {
                    // The backup folder is a sibling of the destination directory, not a child of
                    // it. The trailing separator keeps the path marked as a directory for
                    // ResolvePathInBase.
                    string backupDirPath = Path.Combine(Path.GetDirectoryName(destinationDirPath), BackupFolderName + Path.DirectorySeparatorChar.ToString());
                    if (!Directory.Exists(backupDirPath))
                    {
                        Directory.CreateDirectory(backupDirPath);
                    }

                    string backupFilePath = PathUtil.ResolvePathInBase(Path.GetFileName(destinationFilePath), backupDirPath);
                    // The existing file must leave the destination before the move below, because
                    // File.Move without overwrite throws when the target exists; for the same
                    // reason an earlier backup of the same name makes way for this one.
                    File.Delete(backupFilePath);
                    File.Move(destinationFilePath, backupFilePath);
                }
                else
                {
                    File.Delete(destinationFilePath);
                }
            }

            File.Move(sourceFilePath, destinationFilePath);
        }
    }

    // Checks whether a file can be opened for reading
    public static bool CanOpenFile(string filePath)
    {
        try
        {
            FileStream fs = File.OpenRead(filePath);
            bool isValid = fs != null;
            fs.Close();
            return isValid;
        }
        catch (Exception)
        {
            return false;
        }
    }

    // Deletes a file or directory after keeping a copy of it
    public static void DeletePath(string pathToDelete)
    {
        if (Directory.Exists(pathToDelete))
        {
            string backupPath = pathToDelete.TrimEnd(new char[] { '/', '\\' });
            // The GUID suffix gives every deletion its own copy, so deleting the same path twice
            // keeps both copies.
            backupPath = backupPath + DeletedDirectorySuffix + Guid.NewGuid().ToString();
            // The copy is made before the recursive delete, so the data is never gone without a
            // copy beside it.
            DirectoryMirror.CopyDirectory(pathToDelete, backupPath, null);
            Directory.Delete(pathToDelete, true);
            return;
        }

        if (File.Exists(pathToDelete))
        {
            string backupPath = PathUtil.ApplyAffix(pathToDelete, DeletedFileSuffix + Guid.NewGuid().ToString(), false);
            // File.Copy without overwrite throws if the backup name exists, and in that case the
            // original is not deleted.
            File.Copy(pathToDelete, backupPath);
            File.Delete(pathToDelete);
        }
    }

    // Deletes a file, retrying while it may be locked
    public static async Task DeleteFileAsync(string strFilePath, int iRetryForMillisecs, int iRetryIntervalInMillisecs = 200)
    {
        DateTime start = DateTime.Now;

        while (true)
        {
            try
            {
                if (File.Exists(strFilePath))
                {
                    File.Delete(strFilePath);
                }
                break;
            }
            catch (IOException)
            {
                // Only IOException is retried, so a missing folder or denied access fails at once.
                // A zero or negative limit still makes one attempt and then rethrows.
                if ((DateTime.Now - start).TotalMilliseconds > iRetryForMillisecs)
                {
                    throw;
                }
                // The retry time is measured from the first attempt, so a limit of 1000 with the
                // default 200 ms interval gives about six attempts.
                await Task.Delay(iRetryIntervalInMillisecs);
            }
        }
    }

    // Deletes a file, retrying while it may be locked
    public static void DeleteFile(string strFilePath, int iRetryForMillisecs, int iRetryIntervalInMillisecs = 200)
    {
        // Wait wraps a rethrown IOException in an AggregateException, so callers of the
        // synchronous version see that type instead.
        DeleteFileAsync(strFilePath, iRetryForMillisecs, iRetryIntervalInMillisecs).Wait();
    }

    // Wait for a file be writeable as it may be locked
    public static async Task WriteBytesAsync(string strFilePath, byte[] fileContent, int iRetryForMillisecs, int retryIntervalInMillisecs = 200)
    {
        DateTime start = DateTime.Now;

        while (true)
        {
            try
            {
                File.WriteAllBytes(strFilePath, fileContent);
                break;
            }
            catch (IOException)
            {
                // The rules here match DeleteFileAsync: only IOException is retried, the time runs
                // from the first attempt, and the exception is rethrown once the limit is passed.
                if ((DateTime.Now - start).TotalMilliseconds > iRetryForMillisecs)
                {
                    throw;
                }
                await Task.Delay(retryIntervalInMillisecs);
            }
        }
    }

    // Wait for a file be writeable as it may be locked
    public static void WriteBytes(string strFilePath, byte[] fileContent, int iRetryForMillisecs, int retryIntervalInMillisecs = 200)
    {
        WriteBytesAsync(strFilePath, fileContent, iRetryForMillisecs, retryIntervalInMillisecs).Wait();
    }

    // Wait for a file be writeable as it may be locked
    public static async Task WriteTextAsync(string strFilePath, string fileContent, int iRetryForMillisecs, int retryIntervalInMillisecs = 200)
    {
        DateTime start = DateTime.Now;

        while (true)
        {
            try
            {
                File.WriteAllText(strFilePath, fileContent);
                break;
            }
            catch (IOException)
            {
                if ((DateTime.Now - start).TotalMilliseconds > iRetryForMillisecs)
                {
                    throw;
                }
                await Task.Delay(retryIntervalInMillisecs);
            }
        }
    }

    // Wait for a file be writeable as it may be locked
    public static void WriteText(string strFilePath, string fileContent, int iRetryForMillisecs, int retryIntervalInMillisecs = 200)
    {
        WriteTextAsync(strFilePath, fileContent, iRetryForMillisecs, retryIntervalInMillisecs).Wait();
    }

    // Combines a relative path with the directory of the running assembly
    public static string CombineWithBaseDirectory(string relativePath)
    {
        return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), relativePath);
    }

    // Creates a new file holding the passed text
    public static void CreateFileWithContent(string destinationPath, string content)
    {
        // CreateNew throws if the file already exists, so existing content is never overwritten.
        // The stream is opened before the try, so a failure here leaves nothing to dispose.
        FileStream destFileStream = new FileStream(destinationPath, FileMode.CreateNew);
        try
        {
            byte[] srcBytes = Encoding.UTF8.GetBytes(content);
            destFileStream.Write(srcBytes, 0, srcBytes.Length);
            destFileStream.Close();
        }
        finally
        {
            if (destFileStream != null)
            {
                destFileStream.Dispose();
            }
        }
    }

    // Checks if file is locked
    public static bool IsFileLocked(string file)
    {
        try
        {
            // A sharing violation is not the only failure caught here. A missing file, a read-only
            // file or denied access also reports the file as locked.
            FileStream stream = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        catch
        {
            return true;
        }
    }
}
