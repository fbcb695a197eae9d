/*
 * Keeps track of running proxy hosts in two ways: by assembly GUID in a concurrent map, and by
 * type name in two dictionaries guarded by one lock. Starting an assembly launches its host first
 * and only then records it under its GUID and its type names. Removing an assembly takes away its
 * GUID entry and those type names it still owns, so a name claimed by a later assembly survives.
 * Clearing stops every host before emptying all three maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ConcurrentCaching;
using BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;
using PeriodicReporting;

namespace ProxyDllCache
{
    internal class ProxyDllRegistry
    {
        /// <summary>
        /// Guards both dictionaries, and each combined update that also touches AssemblyProxies, so
        /// the three maps change together.
        /// </summary>
        private object syncRoot;

        private Dictionary<string, ProxyDllLauncher.ProxyDllHost> proxiesByTypeName;

        /// <summary>
        /// Records the assembly that most recently claimed each type name, which lets removal tell
        /// whether a name still belongs to the assembly being removed.
        /// </summary>
        private Dictionary<string, Guid> assemblyGuidsByTypeName;

        public LinkedConcurrentMap<Guid, ProxyDllLauncher.ProxyDllHost> AssemblyProxies { get; }

        /// <summary>
        /// The list is built inside the lock, so callers can enumerate it after the lock is
        /// released; Intersect also collapses duplicate input names into one.
        /// </summary>
        public IEnumerable<string> FilterKnownTypeNames(List<string> typeNames)
        {
            lock (syncRoot)
            {
                return proxiesByTypeName.Keys.Intersect(typeNames).ToList();
            }
        }

        public bool IsAssemblyRegistered(Guid assemblyGuid)
        {
            return AssemblyProxies.ContainsKey(assemblyGuid);
        }

        public async Task<ProxyDllLauncher.ProxyDllHost> StartProxyAsync(OrigDllAssemblyInfo assemblyInfo)
        {
            ProxyDllInvocationsListenerStartInfo startInfo = new ProxyDllInvocationsListenerStartInfo
            {
                AccountId = assemblyInfo.Parent.AccountId,
                AccountApiKey = assemblyInfo.Parent.AccountApiKey,
                AssemblyInfo = assemblyInfo
            };
            ProxyDllLauncher.ProxyDllHost proxy = new ProxyDllLauncher.ProxyDllHost(startInfo);
            // No mapping is added until StartAsync completes, so lookups never see a host that is
            // still starting; if StartAsync throws, nothing is registered.
            await proxy.StartAsync();
            ReportScheduler.ReportNow();
            lock (syncRoot)
            {
                foreach (string typeName in assemblyInfo.TypeNames)
                {
                    // A later start overwrites earlier claims: if assembly A registers "X" and
                    // then B registers "X", then "X" maps to B, and removing A leaves "X" with B.
                    proxiesByTypeName[typeName] = proxy;
                    assemblyGuidsByTypeName[typeName] = assemblyInfo.AssemblyGuid;
                }
                AssemblyProxies.AddOrReplace(assemblyInfo.AssemblyGuid, proxy);
            }
            return proxy;
        }

        public void UnregisterAssembly(OrigDllAssemblyInfo assemblyInfo)
        {
            ProxyDllLauncher.ProxyDllHost proxy = AssemblyProxies.Get(assemblyInfo.AssemblyGuid);
            // Stop runs on a pool task and is waited on synchronously; mappings are removed only
            // after it returns, so an exception from Stop leaves them in place.
            Task.Run(() => proxy.Stop()).Wait();
            lock (syncRoot)
            {
                AssemblyProxies.Remove(assemblyInfo.AssemblyGuid);
                foreach (string typeName in assemblyInfo.TypeNames)
                {
                    // A name that a library started later took over stays with that library.
                    if (assemblyGuidsByTypeName.TryGetValue(typeName, out Guid owner) && owner != assemblyInfo.AssemblyGuid)
                        continue;
                    proxiesByTypeName.Remove(typeName);
                    assemblyGuidsByTypeName.Remove(typeName);
                }
            }
        }

        /// <summary>
        /// Drops the mappings without stopping the host.
        /// </summary>
        public void RemoveAssemblyMappings(OrigDllAssemblyInfo assemblyInfo)
        {
            lock (syncRoot)
            {
                AssemblyProxies.Remove(assemblyInfo.AssemblyGuid);
                foreach (string typeName in assemblyInfo.TypeNames)
                {
                    // A name that a library started later took over stays with that library.
                    if (assemblyGuidsByTypeName.TryGetValue(typeName, out Guid owner) && owner != assemblyInfo.AssemblyGuid)
                        continue;
                    proxiesByTypeName.Remove(typeName);
                    assemblyGuidsByTypeName.Remove(typeName);
                }
            }
        }

        public void ClearAll()
        {
            LinkedConcurrentMap<Guid, ProxyDllLauncher.ProxyDllHost>.ItemCallback stopListener = (guid, listener) =>
            {
                try
                {
                    // Exceptions are swallowed so that one failing host does not end the sweep
                    // over the others.
                    Task.Run(() => listener.Stop()).Wait();
                }
                catch
                {
                }
            };
            // Repeats the sweep until ForEach returns true.
            while (!AssemblyProxies.ForEach(stopListener))
            {
            }
            lock (syncRoot)
            {
                AssemblyProxies.Clear();
                assemblyGuidsByTypeName.Clear();
                proxiesByTypeName.Clear();
            }
        }

        public ProxyDllRegistry()
        {
            syncRoot = new object();
            proxiesByTypeName = new Dictionary<string, ProxyDllLauncher.ProxyDllHost>();
            AssemblyProxies = new LinkedConcurrentMap<Guid, ProxyDllLauncher.ProxyDllHost>();
            assemblyGuidsByTypeName = new Dictionary<string, Guid>();
        }
    }
}
