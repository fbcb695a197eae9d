/*
 * Keeps original DLLs running in proxy hosts and tracks each one by assembly GUID in a proxy
 * registry and in a watched copy of its bin folder, keyed by the normalized load folder.
 * ActivateAssembliesAsync brings the running proxies into line with a configuration list in three
 * passes. The first drops stopped listeners, the second reloads or removes proxies whose
 * configured file changed or is no longer active, and the third loads configured assemblies that
 * are not yet registered. LoadAssemblyAsync and RemoveLoadedAssembly update both static
 * collections together, ResetCache empties both, and CleanupAssembliesAsync re-flushes copied
 * folders that have changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AsyncLogging;
using BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;
using LogLevels;
using PathHelpers;

namespace AssemblyLoading;

internal static class OrigDllLoader
{
    /// <summary>
    /// Holds the running proxy hosts by assembly GUID and answers registration and known-type-name
    /// checks for the loading code.
    /// </summary>
    private static ProxyDllCache.ProxyDllRegistry proxyDllRegistry = new();
    /// <summary>
    /// One cache can hold several assemblies' hosts, added by GUID through AddEntry, when they
    /// share a normalized load folder.
    /// </summary>
    private static Dictionary<string, MirrorCache.WatchedCache> assemblyFolderToLoadToCopiedBinFolder = new();

    /// <summary>
    /// Normalizes the path with NormalizePath, the same form used as the key when adding, so
    /// callers may pass a raw path.
    /// </summary>
    private static MirrorCache.WatchedCache? GetCopiedFolder(string folderToLoadAssemblyFrom)
    {
        assemblyFolderToLoadToCopiedBinFolder.TryGetValue(PathUtility.NormalizePath(folderToLoadAssemblyFrom), out MirrorCache.WatchedCache? copiedFolder);
        return copiedFolder;
    }

    /// <summary>
    /// Runs all three checks before any folder or proxy state changes, so a rejected call leaves
    /// both collections untouched. The checks throw ArgumentException for a file outside the bin
    /// folder or an already registered GUID, and Exception for type names.
    /// </summary>
    private static async Task LoadAssemblyAsync(OrigDllAssemblyInfo assemblyInfo)
    {
        if (!assemblyInfo.OrigDllExistsInOrigBinFolder())
        {
            throw new ArgumentException($"{nameof(assemblyInfo.FileLocation)} {assemblyInfo.FileLocation} cannot be considered to reference a file located in {nameof(assemblyInfo.GetOrigBinFolderPath)}.");
        }
        if (proxyDllRegistry.IsAssemblyRegistered(assemblyInfo.AssemblyGuid))
        {
            throw new ArgumentException($"{nameof(assemblyInfo.AssemblyGuid)} of value {assemblyInfo.AssemblyGuid} is already being loaded.");
        }
        // Any names returned are listed in the thrown message; a null result counts the same as an
        // empty one.
        IEnumerable<string>? typeNamesNotFound = proxyDllRegistry.FilterKnownTypeNames(assemblyInfo.TypeNames);
        if (typeNamesNotFound is not null && typeNamesNotFound.Any())
        {
            throw new Exception($"{nameof(typeNamesNotFound)} were: {string.Join(", ", typeNamesNotFound)}");
        }

        string origBinFolder = assemblyInfo.GetOrigBinFolderPath();
        string folderToLoadAssemblyFrom = PathUtility.NormalizePath(assemblyInfo.GetFolderToLoadAssemblyFrom());
        // Assemblies sharing a load folder reuse one WatchedCache. A new cache is flushed straight
        // away, but an existing one only when HasChanged reports true, so a second assembly does
        // not recopy the folder.
        MirrorCache.WatchedCache? copiedFolderCreatedInBinSubfolder = GetCopiedFolder(folderToLoadAssemblyFrom);
        if (copiedFolderCreatedInBinSubfolder is null)
        {
            copiedFolderCreatedInBinSubfolder = new MirrorCache.WatchedCache(origBinFolder, assemblyInfo.CopiedFolderOfOrigDllBinFolder);
            assemblyFolderToLoadToCopiedBinFolder.Add(folderToLoadAssemblyFrom, copiedFolderCreatedInBinSubfolder);
            // With no copied folder configured, the cache is still created and stored under the
            // load folder but is not flushed.
            if (assemblyInfo.CopiedFolderOfOrigDllBinFolder is not null)
            {
                await copiedFolderCreatedInBinSubfolder.FlushAsync();
            }
        }
        else
        {
            if (assemblyInfo.CopiedFolderOfOrigDllBinFolder is not null)
            {
                if (copiedFolderCreatedInBinSubfolder.HasChanged())
                {
                    await copiedFolderCreatedInBinSubfolder.FlushAsync();
                }
            }
        }
        // The proxy starts only after the folder step, and its host is stored under the GUID so
        // that RemoveEntry can later find it.
        ProxyDllLauncher.ProxyDllHost proxyDllHost = await proxyDllRegistry.StartProxyAsync(assemblyInfo);
        copiedFolderCreatedInBinSubfolder.AddEntry(assemblyInfo.AssemblyGuid, proxyDllHost);
    }

    /// <summary>
    /// Does nothing, including no registry change, when no cache exists for the load folder.
    /// Otherwise it unregisters the assembly, removes its entry, and drops the folder's whole
    /// mapping from the dictionary.
    /// </summary>
    private static void RemoveLoadedAssembly(OrigDllAssemblyInfo assemblyInfo, bool removeCopiedFolder)
    {
        string folderToLoadAssemblyFrom = PathUtility.NormalizePath(assemblyInfo.GetFolderToLoadAssemblyFrom());
        MirrorCache.WatchedCache? copiedFolder = GetCopiedFolder(folderToLoadAssemblyFrom);
        if (copiedFolder == null)
        {
            return;
        }

        proxyDllRegistry.UnregisterAssembly(assemblyInfo);
        copiedFolder.RemoveEntry(assemblyInfo.AssemblyGuid, removeCopiedFolder);
        assemblyFolderToLoadToCopiedBinFolder.Remove(folderToLoadAssemblyFrom);
    }

    internal static async Task ActivateAssembliesAsync(List<OrigDllAssemblyInfo> activeAssemblyInfosInConfig)
    {
        // First pass: every stopped listener loses its mappings and folder entry, but its copied
        // folder is kept (false) so the later passes can reuse it. The ! assumes a loaded assembly
        // always has a folder cache.
        try
        {
            proxyDllRegistry.AssemblyProxies.ForEach((assemblyGuid, listener) =>
            {
                if (listener.IsStopped())
                {
                    OrigDllAssemblyInfo assemblyInfo = listener.AssemblyInfo();
                    proxyDllRegistry.RemoveAssemblyMappings(assemblyInfo);

                    MirrorCache.WatchedCache copiedFolderCreatedInBinSubfolder = GetCopiedFolder(assemblyInfo.GetFolderToLoadAssemblyFrom())!;
                    copiedFolderCreatedInBinSubfolder.RemoveEntry(assemblyGuid, false);
                }
            });

            // Matches each registered proxy to the active config entry with the same GUID.
            // Example: GUID A runs from path X. If config has A active at X, nothing happens; if
            // at Y, A is removed and reloaded from Y; if A is inactive or absent, it is removed
            // and the message is logged. Each proxy's exceptions are logged so the others still
            // run.
            await proxyDllRegistry.AssemblyProxies.ForEachAsync(async (assemblyGuid, listener) =>
            {
                try
                {
                    OrigDllAssemblyInfo assemblyInfo = listener.AssemblyInfo();
                    OrigDllAssemblyInfo? activeAssemblyInfoOfSameGuid = activeAssemblyInfosInConfig.Where(_assemblyInfo => _assemblyInfo.Active && _assemblyInfo.AssemblyGuid.Equals(assemblyGuid)).FirstOrDefault();
                    if (activeAssemblyInfoOfSameGuid is null)
                    {
                        string removedAssemblyPath = assemblyInfo.GetOrigDllFilePathToLoad();
                        RemoveLoadedAssembly(assemblyInfo, true);
                        Logger.Log(string.Concat("Shared assembly can't be stopped: ", removedAssemblyPath, ". This functionality is not implemented."), LogLevel.Message);
                        return;
                    }

                    string originalAssemblyToLoad = assemblyInfo.GetOrigDllFilePathToLoad();
                    string activeAssemblyToLoad = activeAssemblyInfoOfSameGuid.GetOrigDllFilePathToLoad();
                    // PathEquals rather than string equality, so differently written paths to the
                    // same file do not trigger a reload.
                    if (PathUtility.PathEquals(originalAssemblyToLoad, activeAssemblyToLoad))
                    {
                        return;
                    }

                    // The flag passed to RemoveEntry is true only when the new config entry has no
                    // copied folder, so a folder that is still configured is kept for the reload
                    // below.
                    RemoveLoadedAssembly(assemblyInfo, activeAssemblyInfoOfSameGuid.CopiedFolderOfOrigDllBinFolder is null);

                    await LoadAssemblyAsync(activeAssemblyInfoOfSameGuid);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, null, LogLevel.Error);
                }
            });

            // Assemblies already registered, including those reloaded in the second pass, and
            // files missing from the bin folder are skipped. This avoids the ArgumentExceptions
            // LoadAssemblyAsync would otherwise throw; the Active flag is not checked here.
            foreach (OrigDllAssemblyInfo assemblyInfo in activeAssemblyInfosInConfig)
            {
                if (proxyDllRegistry.IsAssemblyRegistered(assemblyInfo.AssemblyGuid) || !assemblyInfo.OrigDllExistsInOrigBinFolder())
                {
                    continue;
                }

                try
                {
                    await LoadAssemblyAsync(assemblyInfo);
                    Logger.Log($"The assembly {assemblyInfo.FileLocation} was loaded from the copied folder {assemblyInfo.CopiedFolderOfOrigDllBinFolder}.", LogLevel.Message);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, null, LogLevel.Error);
                }
            }
        }
        catch (Exception ex)
        {
            // Catches failures outside the per-item handlers, such as those from the first pass,
            // which end the whole activation and are logged once.
            Logger.LogException(ex, null, LogLevel.Error);
        }
    }

    /// <summary>
    /// Only entries with a copied folder and an existing cache are considered, and only those whose
    /// cache reports a change are flushed. A failure is logged for its entry and the loop moves on.
    /// </summary>
    internal static async Task CleanupAssembliesAsync(List<OrigDllAssemblyInfo> assemblyInfosInConfig)
    {
        foreach (OrigDllAssemblyInfo assemblyInfo in assemblyInfosInConfig)
        {
            try
            {
                if (assemblyInfo.CopiedFolderOfOrigDllBinFolder is not null)
                {
                    // GetCopiedFolder normalizes this raw path itself, so it matches the key used
                    // when the cache was added.
                    MirrorCache.WatchedCache? copiedFolderCreatedInBinSubfolder = GetCopiedFolder(assemblyInfo.GetFolderToLoadAssemblyFrom());
                    if (copiedFolderCreatedInBinSubfolder is not null)
                    {
                        if (copiedFolderCreatedInBinSubfolder.HasChanged())
                        {
                            // The change time is reset before the flush starts, so the next
                            // HasChanged check measures from this refresh.
                            copiedFolderCreatedInBinSubfolder.ResetChangeTime();
                            await copiedFolderCreatedInBinSubfolder.FlushAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, $"Failed to refresh the copied folder of {assemblyInfo.FileLocation} into {assemblyInfo.CopiedFolderOfOrigDllBinFolder}.", LogLevel.Error);
            }
        }
    }

    internal static void ResetCache()
    {
        // Clears the registry and the folder map together, so that neither keeps entries the other
        // no longer knows about.
        proxyDllRegistry.ClearAll();
        assemblyFolderToLoadToCopiedBinFolder.Clear();
    }

    /// <summary>
    /// Returns one process id per registered listener, in the registry's iteration order, or an
    /// empty list when none are registered.
    /// </summary>
    public static IEnumerable<int> ListListenerIds()
    {
        List<int> pids = new();
        proxyDllRegistry.AssemblyProxies.ForEach((guid, listener) => { pids.Add(listener.ProcessId()); });
        return pids;
    }
}
