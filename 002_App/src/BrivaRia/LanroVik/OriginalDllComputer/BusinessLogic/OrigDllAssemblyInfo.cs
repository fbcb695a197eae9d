namespace BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json;
    using BrivaRia.LanroVik.OrigAndProxyDllShared;
    using ProcessRunner;
    using App.Parsing.Errors;

    internal class OrigDllAssemblyInfo : BrivaRia.LanroVik.OrigAndProxyDllShared.AssemblyInfo {

        private string _InstantRemotingServiceName;
        public string InstantRemotingServiceName {
            get {
                return _InstantRemotingServiceName; 
            }

            set {
                _InstantRemotingServiceName = value;
            }
        }

        private string _CopiedFolderOfOrigDllBinFolder;
        public string CopiedFolderOfOrigDllBinFolder {
            get {
                return _CopiedFolderOfOrigDllBinFolder; 
            }

            set {
                _CopiedFolderOfOrigDllBinFolder = value;
            }
        }

        private List<string> _TypeNames;
        public List<string> TypeNames {
            get {
                return _TypeNames; 
            }

            set {
                _TypeNames = value;
            }
        }

        private string _TargetedFramework;
        public string TargetedFramework {
            get {
                return _TargetedFramework; 
            }

            set {
                _TargetedFramework = value;
            }
        }

        internal class LastCheckOnOrigDllFile {
            private DateTime _DllFileModifiedTime;
            public DateTime DllFileModifiedTime {
                get {
                    return _DllFileModifiedTime; 
                }

                set {
                    _DllFileModifiedTime = value;
                }
            }

            private string _ProxyDllSourceCodeHash;
            public string ProxyDllSourceCodeHash {
                get {
                    return _ProxyDllSourceCodeHash; 
                }

                set {
                    _ProxyDllSourceCodeHash = value;
                }
            }

            public LastCheckOnOrigDllFile() {
                _DllFileModifiedTime = DateTime.MinValue;
            }
        }

        private LastCheckOnOrigDllFile _LastCheck;
        public LastCheckOnOrigDllFile LastCheck {
            get {
                return _LastCheck;
            }

            set {
                _LastCheck = value;
            }
        }

        private List<ProxyDllDeploymentTarget> _ProxyDllDeploymentTargets;
        public List<ProxyDllDeploymentTarget> ProxyDllDeploymentTargets {
            get {
                return _ProxyDllDeploymentTargets;
            }

            set {
                _ProxyDllDeploymentTargets = value;
            }
        }

        public OrigDllAssemblyInfo() {
            _LastCheck = new LastCheckOnOrigDllFile();
        }

        public string GenerateProxyDllSourceCode(bool forceUseOrigDllInsteadOfCopiedDll) {

            return CommandExecutor.ExecuteReflector(
                    new OrigDllReflectorInstruction {
                        TaskType = OrigDllReflectorInstruction.TaskKind.GenerateProxyDllSourceCode,

                        AccountId = this.Parent.AccountId,
                        AccountApiKey = this.Parent.AccountApiKey,

                        AssemblyInfo = this,
                        ForceUseOrigDllInsteadOfCopiedDll = forceUseOrigDllInsteadOfCopiedDll
                    }
                );
        }

        public void CreateProxyDll_IntoAFile(
                bool forceUseOrigDllInsteadOfCopiedDll, string outputDllFilePath,
                string sourceCode = null
                ) {

            if (sourceCode == null) 
                sourceCode = this.GenerateProxyDllSourceCode(forceUseOrigDllInsteadOfCopiedDll);

            string dllFilePath =
                forceUseOrigDllInsteadOfCopiedDll ? this.FileLocation : this.GetOrigDllFilePathToLoad();
            var folder = Path.GetDirectoryName(dllFilePath);

            if (File.Exists(Path.Combine(AppContext.BaseDirectory, "LanroVik.InstantRemoting.dll")) == false)
                throw new ParseException(new List<string> { "Cannot find LanroVik.Instant-Remoting.dll assembly." });

            var referencedAssemblyFiles = new List<string>() {
                !String.Equals(this.TargetedFramework, ".NETFramework,Version=v4.6") ? null : "System.Net.Http.dll"
            }.Where(x => x != null).ToList();

            ProxyDllCompiler
                .CreateDllFile_Cs_From_SourceCode(
                sourceCode, this.TargetedFramework, outputDllFilePath,
                folder,
                dllFilePath,
                null,
                referencedAssemblyFiles
                );

        }

        internal byte[] CreateProxyDll_IntoBytes(
                bool forceUseOrigDllInsteadOfCopiedDll,
                string sourceCode = null
                ) {

            if (sourceCode == null)
                sourceCode = this.GenerateProxyDllSourceCode(forceUseOrigDllInsteadOfCopiedDll);

            string dllFilePath =
                forceUseOrigDllInsteadOfCopiedDll ? this.FileLocation : this.GetOrigDllFilePathToLoad();

            var folder = Path.GetDirectoryName(dllFilePath);
            if (File.Exists(Path.Combine(AppContext.BaseDirectory, "LanroVik.InstantRemoting.dll")) == false)
                throw new ParseException(new List<string> { "Cannot find LanroVik.Instant-Remoting.dll assembly." });

            var referencedAssemblyFiles = new List<string>() {
                !String.Equals(this.TargetedFramework, ".NETFramework,Version=v4.6") ? null : "System.Net.Http.dll"
            }.Where(x => x != null).ToList();

            return ProxyDllCompiler.CreateDllFile_Cs_From_SourceCode_IntoBytes(
                sourceCode, this.TargetedFramework,
                Path.GetFullPath(dllFilePath), 
                folder,
                dllFilePath,
                null,
                referencedAssemblyFiles
                );

        }

        public string Serialize() {
            return JsonConvert.SerializeObject(this);
        }

        public static OrigDllAssemblyInfo Deserialize(string serailized) {
            return JsonConvert.DeserializeObject<OrigDllAssemblyInfo>(serailized);
        }

        public bool OrigDllExistsInOrigBinFolder() {
            return File.Exists(this.FileLocation);
        }

        public string GetFolderToLoadAssemblyFrom() {
            if (this.CopiedFolderOfOrigDllBinFolder == null)
                return Path.GetDirectoryName(this.FileLocation);
            return this.CopiedFolderOfOrigDllBinFolder;
        }

        internal string GetOrigBinFolderPath() {
            return Path.GetDirectoryName(this.FileLocation);
        }

        internal string GetOrigDllFilePathToLoad() {
            if (this.CopiedFolderOfOrigDllBinFolder == null) 
                return this.FileLocation;
            return Path.Combine(this.CopiedFolderOfOrigDllBinFolder, Path.GetFileName(this.FileLocation));
        }

        internal string GetDescription() {
            var rslt = new StringBuilder();
            rslt.AppendLine($@"Targeted Framework: {this.TargetedFramework}");
            rslt.AppendLine($@"Active: {(this.Active ? "Yes" : "No")}");
            rslt.AppendLine($@"Original Location: {this.FileLocation}");
            rslt.AppendLine();

            if (this.TypeNames != null) {
                foreach (var typeName in this.TypeNames) {
                    rslt.AppendLine($@"Serialize-Enabled Type: {typeName}");
                }
            }

            return rslt.ToString();
        }
    }
}
