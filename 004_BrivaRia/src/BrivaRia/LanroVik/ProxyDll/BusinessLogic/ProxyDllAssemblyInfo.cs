using System;
using BrivaRia.LanroVik.OrigAndProxyDllShared;

namespace BrivaRia.LanroVik.ProxyDll.BusinessLogic
{
    class ProxyDllAssemblyInfo : AssemblyInfo
    {
        public ProxyDllAssemblyInfo()
        {
            AssemblyGuid = Guid.Empty;
        }

        private string _origDllInstantRemotingServiceName;
        public string OrigDllInstantRemotingServiceName
        {
            get { return _origDllInstantRemotingServiceName; }
            set { _origDllInstantRemotingServiceName = value; }
        }

        private string _fileLocationOnOrigComputer;
        public string FileLocationOnOrigComputer
        {
            get { return _fileLocationOnOrigComputer; }
            set { _fileLocationOnOrigComputer = value; }
        }

        private string _tempFileLocation;
        public string TempFileLocation
        {
            get { return _tempFileLocation; }
            set { _tempFileLocation = value; }
        }
    }
}
