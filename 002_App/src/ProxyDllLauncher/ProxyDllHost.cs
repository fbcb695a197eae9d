using System;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using BrivaRia.LanroVik.InstantRemoting;
using BrivaRia.LanroVik.OrigAndProxyDllShared;
using BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;
using Newtonsoft.Json;
using ProxyDllCache;

namespace ProxyDllLauncher;

/// <summary>
/// Serves one original DLL under its Instant Remoting service name, inside this process: each
/// request is a FuncCall's JSON, answered by an OrigDllRemotingProxy with a FuncCallResp's JSON.
/// </summary>
internal class ProxyDllHost
{
    private readonly ProxyDllInvocationsListenerStartInfo startInfo;
    private InstantRemotingClient client;
    private bool stopped;

    public ProxyDllHost(ProxyDllInvocationsListenerStartInfo startInfo)
    {
        this.startInfo = startInfo;
    }

    public async Task StartAsync()
    {
        client = await InstantRemotingClient.CreateForAccountAsync(startInfo.AccountId.Value, startInfo.AccountApiKey);
        OrigDllRemotingProxy proxy = new OrigDllRemotingProxy(startInfo.AssemblyInfo);
        // Calls run off the caller's thread, as they would arriving from the service.
        InstantRemotingClient.Listen(startInfo.AssemblyInfo.InstantRemotingServiceName, request => Task.Run(() => Answer(proxy, request)));
    }

    // A call that fails goes back as a FuncCallResp holding only the error message.
    private static string Answer(OrigDllRemotingProxy proxy, string request)
    {
        try
        {
            return Encoding.UTF8.GetString(proxy.HandleRequest(request));
        }
        catch (Exception ex)
        {
            return JsonConvert.SerializeObject(new FuncCallResp { ErrorMessage = ex.ExceptionMessageUserFriendly() });
        }
    }

    /// <summary>
    /// Stops the host: its service name no longer answers.
    /// </summary>
    public void Stop()
    {
        InstantRemotingClient.StopListening(startInfo.AssemblyInfo.InstantRemotingServiceName);
        InstantRemotingClient.CloseAsync(client).Wait();
        stopped = true;
    }

    public bool IsStopped() => stopped;

    public OrigDllAssemblyInfo AssemblyInfo() => startInfo.AssemblyInfo;

    public int ProcessId() => Process.GetCurrentProcess().Id;
}
