/*
 * Builds proxy sources and proxy DLLs from the fixture's OrigLib.dll through OrigDllAssemblyInfo,
 * and checks the generated text, the compiled assemblies, serialization, load paths, the enum
 * export script and the refusals. NewInfo gives each test a fresh info pointing at OrigLib.dll
 * with the single type OrigLib.Calc, and TempFolder gives each test an empty folder of its own.
 * The generated source separates its tokens with markers of the form <digits>, so the stub checks
 * read it with regular expressions that skip those markers.
 */
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using App.Parsing.Errors;
using App.Reflection.Loading;
using App.Reflection.TypeWriting;
using BrivaRia.LanroVik.OrigAndProxyDllShared;
using BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;

namespace BackEnd.Tests;

public class ProxyDllTests
{
    private class Account : AccountInfo
    {
    }

    /// <summary>
    /// With copiedFolder left null, loading goes to the folder of FileLocation.
    /// </summary>
    private static OrigDllAssemblyInfo NewInfo(string? copiedFolder = null, string framework = ".NETFramework,Version=v4.8") =>
        new OrigDllAssemblyInfo
        {
            Parent = new Account { AccountId = Guid.NewGuid(), AccountApiKey = "key" },
            FileLocation = OrigDllFixture.DllPath,
            CopiedFolderOfOrigDllBinFolder = copiedFolder,
            TypeNames = new List<string> { "OrigLib.Calc" },
            TargetedFramework = framework
        };

    private static string TempFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), "ProxyDllTests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// Uses both Shade from OrigLib and a type from InstantRemoting, so it compiles only when both
    /// are referenced.
    /// </summary>
    private const string ProxySource = @"
namespace OrigLib {
    public static class Proxy {
        public static string Describe(Shade shade) { return shade + typeof(BrivaRia.LanroVik.InstantRemoting.InstantRemotingClient).Name; }
    }
}";

    [Fact]
    public void ProxySourceHasAStubForEachPublicStaticMethod()
    {
        var info = NewInfo(copiedFolder: TempFolder());
        // The copied folder is empty: only the forced original DLL can be loaded.
        Assert.Throws<FileNotFoundException>(() => info.GenerateProxyDllSourceCode(false));
        var source = info.GenerateProxyDllSourceCode(true);

        Assert.Contains("namespace OrigLib {", source);
        Assert.Contains("public static class Calc {", source);
        Assert.Contains("System.Threading.Tasks.Task<System.String>", source);
        var called = Regex.Matches(source, @"Calc<\d+>\s*<\d+>(\w+)<\d+>").Cast<Match>().Select(m => m.Groups[1].Value);
        // The stubs follow Calc's declaration order.
        Assert.Equal(new[] { "Add", "EchoAsync", "Swap", "Divide", "Fail" }, called);
        // Per stub: the argument array's size, then each parameter's index.
        var numbers = Regex.Matches(source, @"^\s*<\d+>(\d+)<\d+>\r?$", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value);
        // Traced per method: Add takes 2 with 0 1, EchoAsync 1 with 0, Swap 3 with 0 1 2, Divide 3
        // with 0 1 2, and Fail 1 with 0.
        Assert.Equal("2 0 1 1 0 3 0 1 2 3 0 1 2 1 0", string.Join(" ", numbers));
        // ref and out values are copied back by their position among the ByRef parameters.
        var copyBack = Regex.Matches(source, @"^\s*(\w+)<\d+>([\w.]+)<\d+>(\d+)<\d+>\r?$", RegexOptions.Multiline).Cast<Match>().Select(m => m.Value.Trim());
        // The three ByRef parameters are Swap's value and text and Divide's remainder, so value is
        // 0 and text is 1.
        Assert.Equal(3, copyBack.Count());
        Assert.Matches(@"^value<\d+>System.Int32<\d+>0<", copyBack.First());
        Assert.Matches(@"^text<\d+>System.String<\d+>1<", copyBack.ElementAt(1));
    }

    [Fact]
    public void ProxyDllIsCompiledAgainstTheOriginalDllAndInstantRemoting()
    {
        var info = NewInfo();
        var dllPath = Path.Combine(TempFolder(), "Proxy.dll");
        // Not forced, but with no copied folder set, so the compile uses the fixture file itself.
        info.CreateProxyDll_IntoAFile(false, dllPath, ProxySource);
        var fromFile = Assembly.Load(File.ReadAllBytes(dllPath));
        Assert.NotNull(fromFile.GetType("OrigLib.Proxy"));
        Assert.Contains(fromFile.GetReferencedAssemblies(), a => a.Name == "LanroVik.InstantRemoting");

        // Into bytes, the proxy DLL takes the original DLL's name.
        var fromBytes = Assembly.Load(info.CreateProxyDll_IntoBytes(false, ProxySource));
        Assert.Equal("OrigLib", fromBytes.GetName().Name);
        Assert.NotNull(fromBytes.GetType("OrigLib.Proxy"));

        // Forced to the original DLL, into bytes as into a file, a copied folder that holds no
        // copy yet is not used.
        var forced = NewInfo(copiedFolder: TempFolder());
        // Forced with an empty copied folder, the compile still finds OrigLib.dll at FileLocation.
        Assert.NotNull(Assembly.Load(forced.CreateProxyDll_IntoBytes(true, ProxySource)).GetType("OrigLib.Proxy"));
    }

    [Fact]
    public void AssemblyInfoRoundTripsAndPicksItsLoadPaths()
    {
        var copied = TempFolder();
        var info = NewInfo(copiedFolder: copied);
        info.LastCheck.ProxyDllSourceCodeHash = "hash";
        var back = OrigDllAssemblyInfo.Deserialize(info.Serialize());
        Assert.Equal(info.AssemblyGuid, back.AssemblyGuid);
        Assert.Equal(info.TypeNames, back.TypeNames);
        Assert.Equal("hash", back.LastCheck.ProxyDllSourceCodeHash);
        // Parent is not serialized, so the round trip drops it.
        Assert.Null(back.Parent);
        Assert.Contains("OrigLib.Calc", back.GetDescription());

        // A set copied folder is returned even while it holds no copy of the DLL.
        Assert.Equal(copied, back.GetFolderToLoadAssemblyFrom());
        Assert.Equal(Path.Combine(copied, "OrigLib.dll"), back.GetOrigDllFilePathToLoad());
        back.CopiedFolderOfOrigDllBinFolder = null;
        Assert.Equal(Path.GetDirectoryName(OrigDllFixture.DllPath), back.GetFolderToLoadAssemblyFrom());
        Assert.Equal(OrigDllFixture.DllPath, back.GetOrigDllFilePathToLoad());
        Assert.True(back.OrigDllExistsInOrigBinFolder());
    }

    [Fact]
    public void EnumScriptListsThePublicEnums()
    {
        var loader = new AssemblyDocumentLoader();
        // Only the public enum is exportable; Calc, a static class, is not.
        Assert.Equal(new[] { "OrigLib.Shade" }, loader.GetExportableTypeNames(OrigDllFixture.DllPath));
        var guid = Guid.NewGuid();
        var script = loader.ExportTypes(guid, "text", "OrigLib.dll", OrigDllFixture.DllPath, new List<string> { "OrigLib.Shade", "OrigLib.Calc" });
        Assert.Contains("set GUID=" + guid, script);
        Assert.Contains("cd *setEnvironmentBBB.cmd Shade", script);
        // Calc is passed in too, but the script describes only Shade.
        Assert.Single(Regex.Matches(script, "@echo Type: "));
        // With a null guid, the text argument goes after "set GUID=" instead.
        Assert.Contains("set GUID=text", loader.ExportTypes(null, "text", "OrigLib.dll", OrigDllFixture.DllPath, new List<string>()));
    }

    [Fact]
    public void WithoutInstantRemotingBesideTheProgramTheProxyDllIsRefused()
    {
        // AppContext.BaseDirectory reads this value, so the program's folder appears to be an
        // empty one without InstantRemoting.
        AppDomain.CurrentDomain.SetData("APP_CONTEXT_BASE_DIRECTORY", TempFolder() + Path.DirectorySeparatorChar);
        try
        {
            Assert.Throws<ParseException>(() => NewInfo().CreateProxyDll_IntoBytes(false, ProxySource));
        }
        finally
        {
            // Cleared in finally so later tests see the real base directory.
            AppDomain.CurrentDomain.SetData("APP_CONTEXT_BASE_DIRECTORY", null);
        }
    }

    [Fact]
    public void OnlyTheV46TargetAddsSystemNetHttp()
    {
        const string source = "public static class Web { public static System.Net.Http.HttpClient Client; }";
        var errors = Assert.Throws<ParseException>(() => NewInfo().CreateProxyDll_IntoBytes(false, source)).GetMessages();
        // CS0234 reports a missing namespace member: under v4.8 the System.Net.Http reference is
        // not added.
        Assert.Contains(errors, e => e.Contains("CS0234"));
        Assert.NotEmpty(NewInfo(framework: ".NETFramework,Version=v4.6").CreateProxyDll_IntoBytes(false, source));
    }

    // Every runtime enum counts as serializable, so the rule is reached through a type that says otherwise.
    private class NonSerializableEnum : TypeDelegator
    {
        /// <summary>
        /// Wraps DayOfWeek, so the type is still an enum but reports that it is not serializable.
        /// </summary>
        public NonSerializableEnum() : base(typeof(DayOfWeek))
        {
        }

        public override bool IsSerializable => false;
    }

    [Fact]
    public void NonSerializableEnumsAndMissingDllsGiveNoScript()
    {
        var error = Assert.Throws<ArgumentException>(() => TypeDescriptionWriter.WriteTypeDefinition(new NonSerializableEnum(), new StringBuilder()));
        Assert.Contains("System.DayOfWeek", error.Message);
        // A DLL that does not exist gives a null script instead of an exception.
        Assert.Null(new AssemblyDocumentLoader().ExportTypes(null, "", "Missing.dll", Path.Combine(TempFolder(), "Missing.dll"), new List<string>()));
    }
}
