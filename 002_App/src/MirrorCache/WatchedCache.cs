using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using FolderSync;

namespace MirrorCache;

/// <summary>
/// A copy of an original bin folder that the hosts of the assemblies loaded from it run against.
/// A watcher on the original folder records when it last changed, so the copy can be refreshed.
/// </summary>
internal class WatchedCache
{
    private readonly string origBinFolder;
    private readonly string copiedFolder;
    private readonly Dictionary<Guid, ProxyDllLauncher.ProxyDllHost> entries = new();
    private readonly FileSystemWatcher watcher;
    private DateTime? changeTime;

    public WatchedCache(string origBinFolder, string copiedFolder)
    {
        this.origBinFolder = origBinFolder;
        this.copiedFolder = copiedFolder;
        // Without a copied folder there is nothing to keep in step.
        if (copiedFolder is null)
        {
            return;
        }

        watcher = new FileSystemWatcher(origBinFolder) { IncludeSubdirectories = true };
        watcher.Changed += RecordChange;
        watcher.Created += RecordChange;
        watcher.Deleted += RecordChange;
        watcher.Renamed += RecordChange;
        watcher.EnableRaisingEvents = true;
    }

    private void RecordChange(object sender, FileSystemEventArgs e)
    {
        changeTime = DateTime.Now;
    }

    /// <summary>
    /// Makes the copied folder match the original bin folder.
    /// </summary>
    public Task FlushAsync()
    {
        return Task.Run(() => FileSyncer.MirrorDirectory(origBinFolder, copiedFolder, 3));
    }

    /// <summary>
    /// Tells whether the original bin folder changed since the change time was last reset.
    /// </summary>
    public bool HasChanged()
    {
        return changeTime is not null;
    }

    public void ResetChangeTime()
    {
        changeTime = null;
    }

    public void AddEntry(Guid assemblyGuid, ProxyDllLauncher.ProxyDllHost host)
    {
        entries[assemblyGuid] = host;
    }

    /// <summary>
    /// The copied folder is removed only once no assembly runs from it.
    /// </summary>
    public void RemoveEntry(Guid assemblyGuid, bool removeCopiedFolder)
    {
        entries.Remove(assemblyGuid);
        if (removeCopiedFolder && entries.Count == 0 && copiedFolder is not null)
        {
            watcher.Dispose();
            FileSyncer.DeleteWithRetries(copiedFolder);
        }
    }
}
