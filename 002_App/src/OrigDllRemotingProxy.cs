/*
 * Serves calls into an original assembly: the constructor loads the assembly and builds one
 * MethodDispatcher per listed type name, then HandleRequest turns a JSON FuncCall into a
 * dispatcher call and returns the JSON reply as bytes. The dispatcher table is filled once at
 * construction and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;
using Dispatch;
using Newtonsoft.Json;
using BrivaRia.LanroVik.OrigAndProxyDllShared;

internal class OrigDllRemotingProxy : MarshalByRefObject {
    protected System.Reflection.Assembly OrigAssembly;
    protected Dictionary<string, Dispatch.MethodDispatcher> ProxiesByTypeName;
    protected BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic.OrigDllAssemblyInfo OrigAssemblyInfo;

    [System.Runtime.CompilerServices.SpecialName()]
    public string SerializeAssemblyInfo() {
        return OrigAssemblyInfo.Serialize();
    }

    public OrigDllRemotingProxy(BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic.OrigDllAssemblyInfo currentAssemblyInfo) {
        // Dispatchers keyed by type name
        ProxiesByTypeName = new Dictionary<string, Dispatch.MethodDispatcher>();

        OrigAssemblyInfo = currentAssemblyInfo;

        // load original dll 
        var origDllFilePath = OrigAssemblyInfo.GetOrigDllFilePathToLoad();
        // GetOrigDllFilePathToLoad picks the copy inside CopiedFolderOfOrigDllBinFolder when that
        // is set, otherwise FileLocation itself.
        OrigAssembly = 
            System.Reflection.Assembly.LoadFile(origDllFilePath);

        // Any listed name missing from the assembly aborts construction with ProxyException; a
        // name listed twice makes Dictionary.Add throw ArgumentException.
        foreach (var typeName in OrigAssemblyInfo.TypeNames) {

            Type type = OrigAssembly.GetType(typeName);
            if (type == default(Type))
                throw new ProxyErrors.ProxyException($@"The dll ""{origDllFilePath}"" does not have a class type with name ""{typeName}"".");

            MethodDispatcher dispatcher = new MethodDispatcher(type);

            ProxiesByTypeName.Add(typeName, dispatcher);
        }
    }

    private BrivaRia.LanroVik.OrigAndProxyDllShared.FuncCallResp InvokeFunctionCall(FuncCall fc) {
        Dispatch.MethodDispatcher dispatcher = null;
        // The lock is held through Invoke, so concurrent requests to this proxy are dispatched one
        // after another.
        lock (ProxiesByTypeName) {
            // fc.ClassType must equal a TypeNames entry exactly, because the dictionary uses the
            // default ordinal string comparer.
            if (ProxiesByTypeName.ContainsKey(fc.ClassType)) 
                dispatcher = ProxiesByTypeName[fc.ClassType];
            else
            throw new ProxyErrors.ProxyException($@"In ""{OrigAssemblyInfo.GetOrigDllFilePathToLoad()}"" dll, there is no class serialized as ""{fc.ClassType}"".");

            return dispatcher.Invoke(fc);
        }
    }

    public byte[] HandleRequest(string fcSerialized) {
        BrivaRia.LanroVik.OrigAndProxyDllShared.FuncCall fc = JsonConvert.DeserializeObject<BrivaRia.LanroVik.OrigAndProxyDllShared.FuncCall>(fcSerialized);

        var fcrSerialized = JsonConvert.SerializeObject(
            this.InvokeFunctionCall(fc)
        );

        // UTF-8 keeps every character of the JSON reply, ASCII or not.
        return Encoding.UTF8.GetBytes(fcrSerialized);
    }
}
