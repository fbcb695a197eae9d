using System.CodeDom.Compiler;
using Microsoft.CSharp;

namespace BackEnd.Tests;

/// <summary>
/// A small "original DLL" for the tests, built once per run into a temporary folder:
/// OrigLib.dll with the public enum OrigLib.Shade and the static class OrigLib.Calc.
/// </summary>
internal static class OrigDllFixture
{
    public const string Source = @"
using System;
using System.Threading.Tasks;
namespace OrigLib {
    public enum Shade { Light, Dark }
    public static class Calc {
        public static int Add(int a, int b) { return a + b; }
        public static async Task<string> EchoAsync(string text) { await Task.Yield(); return text; }
        public static void Swap(int factor, ref int value, out string text) { text = value.ToString(); value *= factor; }
        public static int Divide(int a, int b, out int remainder) { remainder = a % b; return a / b; }
        public static void Fail(string message) { throw new InvalidOperationException(message); }
    }
}";

    private static readonly Lazy<string> Built = new Lazy<string>(() => Build(Path.Combine(Path.GetTempPath(), "OrigDllFixture-" + Guid.NewGuid().ToString("N"))));

    /// <summary>The path of the built OrigLib.dll (the same file for the whole run).</summary>
    public static string DllPath => Built.Value;

    /// <summary>Builds OrigLib.dll into the folder and returns its path.</summary>
    public static string Build(string folder)
    {
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, "OrigLib.dll");
        var parameters = new CompilerParameters { OutputAssembly = path };
        parameters.ReferencedAssemblies.Add("System.dll");
        using var provider = new CSharpCodeProvider();
        var results = provider.CompileAssemblyFromSource(parameters, Source);
        if (results.Errors.HasErrors)
            throw new InvalidOperationException(string.Join("\n", results.Errors.Cast<CompilerError>()));
        return path;
    }
}
