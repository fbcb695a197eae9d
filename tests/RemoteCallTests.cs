using System.Diagnostics;
using System.IO;
using System.Linq;
using AssemblyLoading;
using BrivaRia.LanroVik.InstantRemoting;
using BrivaRia.LanroVik.OrigAndProxyDllShared;
using BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;
using Newtonsoft.Json;

namespace BackEnd.Tests;

// OrigDllLoader keeps one registry per process; the tests of this class run one at a time. Loading
// logs, and the test host has no entry assembly for the logger to find its folder by.
[Collection("AsyncLogger")]
public class RemoteCallTests
{
    public RemoteCallTests() => _ = LoggingTests.AsyncLogFolder.Value;

    static OrigDllAssemblyInfo Info(string dllPath, string copiedFolder = null, Guid? guid = null, string typeName = "OrigLib.Calc") => new OrigDllAssemblyInfo
    {
        Parent = new OrigDllAccountInfo { AccountId = Guid.NewGuid(), AccountApiKey = "key" },
        AssemblyGuid = guid ?? Guid.NewGuid(),
        FileLocation = dllPath,
        CopiedFolderOfOrigDllBinFolder = copiedFolder,
        InstantRemotingServiceName = "svc-" + Guid.NewGuid().ToString("N"),
        TypeNames = new List<string> { typeName },
    };

    // A FuncCall as the proxy DLL sends it: each parameter's type name and its value's JSON.
    static string Call(string function, params (string type, string json)[] parameters) => JsonConvert.SerializeObject(new FuncCall
    {
        ClassType = "OrigLib.Calc",
        FunctionName = function,
        FunctionParameters = parameters.Select(p => new FuncCallParam { Type = p.type, ParamValueJsonString = p.json }).ToArray(),
    });

    static async Task<FuncCallResp> Send(OrigDllAssemblyInfo info, string request)
    {
        InstantRemotingClient client = await InstantRemotingClient.CreateAsync();
        return JsonConvert.DeserializeObject<FuncCallResp>(await client.CallAsync(info.InstantRemotingServiceName, request));
    }

    [Fact]
    public void ProxyAnswersACallWithTheReturnAndRefOutValues()
    {
        var proxy = new OrigDllRemotingProxy(Info(OrigDllFixture.DllPath));
        byte[] reply = proxy.HandleRequest(Call("Swap", ("System.Int32", "3"), ("System.Int32", "5"), ("System.String", null)));
        var resp = JsonConvert.DeserializeObject<FuncCallResp>(System.Text.Encoding.UTF8.GetString(reply));
        Assert.Equal("null", resp.ReturnedValueJsonString);
        Assert.Equal(new[] { "15", "\"5\"" }, resp.OutParamsJsonStrings);

        // An out value of a value type arrives empty and comes back with the return.
        reply = proxy.HandleRequest(Call("Divide", ("System.Int32", "7"), ("System.Int32", "2"), ("System.Int32", null)));
        resp = JsonConvert.DeserializeObject<FuncCallResp>(System.Text.Encoding.UTF8.GetString(reply));
        Assert.Equal(("3", "1"), (resp.ReturnedValueJsonString, resp.OutParamsJsonStrings.Single()));
    }

    [Fact]
    public async Task TheServiceStartAnswersAnotherProcessAndFollowsItsConfigFile()
    {
        // The service's start as built, in its own process, with HOME at a folder holding its
        // configuration: one account with one active assembly.
        string home = LoggingTests.NewFolder(), file = Path.Combine(home, "OrigDllComputerConfig.json");
        OrigDllAssemblyInfo info = Info(OrigDllFixture.DllPath);
        var config = new OrigDllComputerConfig { LanroVikAccountInfos = { (OrigDllAccountInfo)info.Parent } };
        config.LanroVikAccountInfos[0].AssemblyInfos.Add(info);
        File.WriteAllText(file, JsonConvert.SerializeObject(config));
        var start = new ProcessStartInfo("mono", Path.Combine(AppContext.BaseDirectory, "OrigDllComputerService.exe")) { UseShellExecute = false, RedirectStandardOutput = true };
        start.EnvironmentVariables["HOME"] = home;
        using Process service = Process.Start(start);
        string NextLine()
        {
            Task<string> line = service.StandardOutput.ReadLineAsync();
            Assert.True(line.Wait(60000), "The service printed no line.");
            return line.Result;
        }
        try
        {
            Assert.Equal("Listeners: 1", NextLine());
            FuncCallResp resp = await Send(info, Call("Divide", ("System.Int32", "7"), ("System.Int32", "2"), ("System.Int32", null)));
            Assert.Equal(("3", "1"), (resp.ReturnedValueJsonString, resp.OutParamsJsonStrings.Single()));

            // Saved inactive, the assembly stops answering; saved active again, it answers again.
            info.Active = false;
            File.WriteAllText(file, JsonConvert.SerializeObject(config));
            Assert.Equal("Listeners: 0", NextLine());
            Assert.Contains("No listener serves", (await Assert.ThrowsAsync<InvalidOperationException>(() => Send(info, Call("Add")))).Message);
            info.Active = true;
            File.WriteAllText(file, JsonConvert.SerializeObject(config));
            Assert.Equal("Listeners: 1", NextLine());
            Assert.Equal("5", (await Send(info, Call("Add", ("System.Int32", "2"), ("System.Int32", "3")))).ReturnedValueJsonString);
        }
        finally
        {
            service.Kill();
        }
    }

    [Fact]
    public async Task ActivatingStartsReloadsRefreshesAndRemovesHosts()
    {
        // A type name is served by one assembly only, so the second one lists the fixture's enum.
        string root = LoggingTests.NewFolder(), copy = Path.Combine(root, "copy");
        OrigDllAssemblyInfo copied = Info(OrigDllFixture.Build(Path.Combine(root, "bin")), copy), plain = Info(OrigDllFixture.DllPath, typeName: "OrigLib.Shade");
        try
        {
            await OrigDllLoader.ActivateAssembliesAsync(new List<OrigDllAssemblyInfo> { copied, plain });
            Assert.Equal(2, OrigDllLoader.ListListenerIds().Count());
            Assert.True(File.Exists(Path.Combine(copy, "OrigLib.dll")));

            // A file added to the original bin folder reaches the copy once the watcher has seen it.
            File.WriteAllText(Path.Combine(root, "bin", "new.txt"), "");
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(copy, "new.txt")); i++)
            {
                await Task.Delay(100);
                await OrigDllLoader.CleanupAssembliesAsync(new List<OrigDllAssemblyInfo> { copied });
            }
            Assert.True(File.Exists(Path.Combine(copy, "new.txt")));

            // The copied assembly now loads from another path without a copy; the plain one is no
            // longer active.
            OrigDllAssemblyInfo moved = Info(OrigDllFixture.Build(Path.Combine(root, "moved")), null, copied.AssemblyGuid);
            moved.InstantRemotingServiceName = copied.InstantRemotingServiceName;
            await OrigDllLoader.ActivateAssembliesAsync(new List<OrigDllAssemblyInfo> { moved });
            Assert.Single(OrigDllLoader.ListListenerIds());
            Assert.False(Directory.Exists(copy));
            Assert.Equal("5", (await Send(moved, Call("Add", ("System.Int32", "2"), ("System.Int32", "3")))).ReturnedValueJsonString);
            await Assert.ThrowsAsync<InvalidOperationException>(() => Send(plain, Call("Add")));
        }
        finally
        {
            OrigDllLoader.ResetCache();
        }
        Assert.Empty(OrigDllLoader.ListListenerIds());
    }

    [Fact]
    public async Task AnAssemblyWhoseCopiedFolderEndsInASeparatorIsRemovedAndLoadedAgain()
    {
        string root = LoggingTests.NewFolder(), copy = Path.Combine(root, "copy");
        OrigDllAssemblyInfo info = Info(OrigDllFixture.Build(Path.Combine(root, "bin")), copy + Path.DirectorySeparatorChar);
        try
        {
            await OrigDllLoader.ActivateAssembliesAsync(new List<OrigDllAssemblyInfo> { info });
            await OrigDllLoader.ActivateAssembliesAsync(new List<OrigDllAssemblyInfo>());
            Assert.Empty(OrigDllLoader.ListListenerIds());
            Assert.False(Directory.Exists(copy));

            // Loaded again, it gets a new copy, not the dropped folder's record.
            await OrigDllLoader.ActivateAssembliesAsync(new List<OrigDllAssemblyInfo> { info });
            Assert.Single(OrigDllLoader.ListListenerIds());
            Assert.True(File.Exists(Path.Combine(copy, "OrigLib.dll")));
        }
        finally
        {
            OrigDllLoader.ResetCache();
        }
    }

    [Fact]
    public async Task ATypeNameStaysWithTheLibraryStartedLastForIt()
    {
        var registry = new ProxyDllCache.ProxyDllRegistry();
        OrigDllAssemblyInfo first = Info(OrigDllFixture.DllPath), second = Info(OrigDllFixture.DllPath), third = Info(OrigDllFixture.DllPath);
        var typeNames = new List<string> { "OrigLib.Calc" };
        try
        {
            var firstHost = await registry.StartProxyAsync(first);
            await registry.StartProxyAsync(second);
            await registry.StartProxyAsync(third);
            // Dropping a stopped earlier library, or unregistering one, leaves the name to the third.
            firstHost.Stop();
            registry.RemoveAssemblyMappings(first);
            registry.UnregisterAssembly(second);
            Assert.Equal(typeNames, registry.FilterKnownTypeNames(typeNames));
            registry.UnregisterAssembly(third);
            Assert.Empty(registry.FilterKnownTypeNames(typeNames));
        }
        finally
        {
            registry.ClearAll();
        }
    }

    [Fact]
    public async Task CallThroughTheServiceReachesTheActivatedAssembly()
    {
        OrigDllAssemblyInfo info = Info(OrigDllFixture.DllPath);
        try
        {
            await OrigDllLoader.ActivateAssembliesAsync(new List<OrigDllAssemblyInfo> { info });
            Assert.Equal("\"hello\"", (await Send(info, Call("EchoAsync", ("System.String", "\"hello\"")))).ReturnedValueJsonString);
            // Text beyond ASCII comes back as it was sent.
            Assert.Equal("\"grüße, 世界\"", (await Send(info, Call("EchoAsync", ("System.String", "\"grüße, 世界\"")))).ReturnedValueJsonString);

            // A method that throws answers with its message instead of a value.
            FuncCallResp failed = await Send(info, Call("Fail", ("System.String", "\"bad input\"")));
            Assert.Null(failed.ReturnedValueJsonString);
            Assert.Contains("bad input", failed.ErrorMessage);
        }
        finally
        {
            OrigDllLoader.ResetCache();
        }
    }

    [Fact]
    public void UnlistedTypesAndTypesMissingFromTheDllGiveTheirErrors()
    {
        var proxy = new OrigDllRemotingProxy(Info(OrigDllFixture.DllPath));
        string unlisted = Call("Add", ("System.Int32", "1"), ("System.Int32", "2")).Replace("OrigLib.Calc", "OrigLib.Other");
        Assert.Contains("OrigLib.Other", Assert.Throws<ProxyErrors.ProxyException>(() => proxy.HandleRequest(unlisted)).Message);

        OrigDllAssemblyInfo missing = Info(OrigDllFixture.DllPath);
        missing.TypeNames.Add("OrigLib.Missing");
        Assert.Contains("OrigLib.Missing", Assert.Throws<ProxyErrors.ProxyException>(() => new OrigDllRemotingProxy(missing)).Message);
    }
}
