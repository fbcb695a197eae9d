namespace BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic {
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Microsoft.CSharp;
    using App.Parsing.Errors;

    /// <summary>
    /// Compiles proxy DLL source with the framework's C# code provider (under Mono it runs mcs),
    /// against the original DLL and the LanroVik.InstantRemoting.dll beside the program.
    /// </summary>
    internal static class ProxyDllCompiler {

        public static void CreateDllFile_Cs_From_SourceCode(
                string sourceCode, string targetedFramework, string outputDllFilePath,
                string origDllFolder, string origDllFilePath,
                string compilerOptions, List<string> referencedAssemblyFiles
                ) {

            // The provider compiles for the framework it runs on; the targeted framework only
            // shows in the references the caller picks for it.
            var parameters = new CompilerParameters {
                GenerateExecutable = false,
                OutputAssembly = outputDllFilePath,
                // The original DLL's folder is searched for the assemblies it depends on.
                CompilerOptions = $@"/lib:""{origDllFolder}"" {compilerOptions}"
            };
            parameters.ReferencedAssemblies.Add(origDllFilePath);
            parameters.ReferencedAssemblies.Add(Path.Combine(AppContext.BaseDirectory, "LanroVik.InstantRemoting.dll"));
            parameters.ReferencedAssemblies.AddRange(referencedAssemblyFiles.ToArray());

            using (var provider = new CSharpCodeProvider()) {
                var results = provider.CompileAssemblyFromSource(parameters, sourceCode);
                if (results.Errors.HasErrors)
                    throw new ParseException(results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.ToString()).ToList());
            }
        }

        public static byte[] CreateDllFile_Cs_From_SourceCode_IntoBytes(
                string sourceCode, string targetedFramework, string outputDllFilePath,
                string origDllFolder, string origDllFilePath,
                string compilerOptions, List<string> referencedAssemblyFiles
                ) {

            // Compiled in a temporary folder under the output file's name, so the proxy DLL
            // keeps that assembly name while nothing is written at the output path itself.
            var tempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tempFolder);
            try {
                var tempDllFilePath = Path.Combine(tempFolder, Path.GetFileName(outputDllFilePath));
                CreateDllFile_Cs_From_SourceCode(
                    sourceCode, targetedFramework, tempDllFilePath, origDllFolder, origDllFilePath,
                    compilerOptions, referencedAssemblyFiles);
                return File.ReadAllBytes(tempDllFilePath);
            }
            finally {
                Directory.Delete(tempFolder, true);
            }
        }
    }
}
