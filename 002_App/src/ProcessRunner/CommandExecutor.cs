namespace ProcessRunner {
    using System.IO;
    using System.Reflection;
    using System.Text;
    using App.Text.Extensions;
    using BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;
    using MethodSignatures;

    /// <summary>
    /// Carries out a reflector instruction in this process.
    /// </summary>
    internal static class CommandExecutor {
        /// <summary>
        /// GenerateProxyDllSourceCode, the one task there is: loads the DLL (the copied one unless
        /// the original is forced) and writes, for each listed type, a static class of the same
        /// namespace and name holding a stub for each of its public static methods.
        /// </summary>
        public static string ExecuteReflector(OrigDllReflectorInstruction instruction) {
            var assemblyInfo = instruction.AssemblyInfo;
            var dllFilePath = instruction.ForceUseOrigDllInsteadOfCopiedDll
                ? assemblyInfo.FileLocation
                : assemblyInfo.GetOrigDllFilePathToLoad();
            var assembly = Assembly.LoadFile(Path.GetFullPath(dllFilePath));

            var sourceCode = new StringBuilder();
            foreach (var typeName in assemblyInfo.TypeNames) {
                var type = assembly.GetType(typeName, true);
                sourceCode.AppendLine("namespace " + type.Namespace + " {", IndentSize.Level.None);
                sourceCode.AppendLine("public static class " + type.Name + " {", IndentSize.Level.Normal);
                foreach (var methodInfo in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    MethodSignatureWriter.AppendMethodSignature(type, methodInfo, sourceCode);
                sourceCode.AppendLine("}", IndentSize.Level.Normal);
                sourceCode.AppendLine("}", IndentSize.Level.None);
            }
            return sourceCode.ToString();
        }
    }
}
