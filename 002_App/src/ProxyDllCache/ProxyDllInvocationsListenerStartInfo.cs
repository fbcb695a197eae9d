using System;
using BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;

namespace ProxyDllCache
{
    /// <summary>
    /// What a ProxyDllHost needs to serve one original DLL for an account.
    /// </summary>
    internal class ProxyDllInvocationsListenerStartInfo
    {
        public Guid? AccountId { get; set; }

        public string AccountApiKey { get; set; }

        public OrigDllAssemblyInfo AssemblyInfo { get; set; }
    }
}
