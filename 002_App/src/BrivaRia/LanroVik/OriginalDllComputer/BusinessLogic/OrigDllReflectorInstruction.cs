namespace BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic {
    using System;

    /// <summary>
    /// What CommandExecutor.ExecuteReflector is asked to do, and on which account and assembly.
    /// </summary>
    internal class OrigDllReflectorInstruction {
        internal enum TaskKind {
            GenerateProxyDllSourceCode
        }

        public TaskKind TaskType { get; set; }

        public Guid? AccountId { get; set; }

        public string AccountApiKey { get; set; }

        public OrigDllAssemblyInfo AssemblyInfo { get; set; }

        public bool ForceUseOrigDllInsteadOfCopiedDll { get; set; }
    }
}
