using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BrivaRia.LanroVik.OrigAndProxyDllShared;

namespace BrivaRia.LanroVik.ProxyDll.BusinessLogic
{
    class ProxyDllAccountInfo : AccountInfo
    {
        public ProxyDllAccountInfo()
        {
            AssemblyInfos = new List<ProxyDllAssemblyInfo>();
        }

        private string _instantRemotingServiceName;
        public string InstantRemotingServiceName
        {
            get { return _instantRemotingServiceName; }
            set { _instantRemotingServiceName = value; }
        }

        private List<ProxyDllAssemblyInfo> _assemblyInfos;
        public List<ProxyDllAssemblyInfo> AssemblyInfos
        {
            get { return _assemblyInfos; }
            set { _assemblyInfos = value; }
        }

        public void AddAssemblyInfo(ProxyDllAssemblyInfo assembly)
        {
            // Locking the list instance only guards adds and removes while the same list stays
            // assigned; replacing it through the AssemblyInfos setter swaps the lock object.
            lock (AssemblyInfos)
            {
                // Locations are compared with ordinal, case-sensitive string equality, so two
                // spellings of one path that differ only in case both get in.
                if (AssemblyInfos.Any(a => a.FileLocation == assembly.FileLocation))
                {
                    // The message is a literal string with the location spliced in, and the
                    // account name is always the text "None".
                    throw new Exception("_funcStrs.AssemblyAlreadyExists(" + assembly.FileLocation + ", /*_funcStrs.SourceAccountName*/\"None\")");
                }

                AssemblyInfos.Add(assembly);
            }
        }

        public void RemoveAssemblyInfo(ProxyDllAssemblyInfo assembly)
        {
            lock (AssemblyInfos)
            {
                // Remove uses the item type's equality, and an item that is not in the list is
                // ignored without error.
                AssemblyInfos.Remove(assembly);
            }
        }

        public string GetDescription()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"AccountId:{AccountId}");
            sb.AppendLine($"\tAccountName:{AccountName}");
            sb.AppendLine($"\tActive:{(Active ? "Yes" : "No")}");
            // Only the count of libraries is written, not their locations.
            sb.AppendLine($"\tAssemblyInfos.Count:{AssemblyInfos.Count}");
            return sb.ToString();
        }
    }
}
