using System;
using System.Collections.Generic;
using System.Reflection;
using BrivaRia.LanroVik.OrigAndProxyDllShared;
using MethodProxies;

namespace Dispatch;

/// <summary>
/// Answers calls to the public static methods of one type of the original DLL, through one
/// ReflectedMethodProxy per method.
/// </summary>
internal class MethodDispatcher
{
    private readonly Dictionary<string, ReflectedMethodProxy> proxiesByCallKey = new();

    public MethodDispatcher(Type type)
    {
        foreach (MethodInfo methodInfo in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
        {
            ReflectedMethodProxy proxy = new ReflectedMethodProxy(methodInfo);
            proxiesByCallKey[CallKey(proxy.GetName())] = proxy;
        }
    }

    // ReflectedMethodProxy joins the parameter types with "," and FuncCall.UniqueFunctionId with
    // ", ", so both are read without spaces to meet.
    private static string CallKey(string functionId) => functionId.Replace(" ", "");

    public FuncCallResp Invoke(FuncCall funcCall)
    {
        if (!proxiesByCallKey.TryGetValue(CallKey(funcCall.UniqueFunctionId), out ReflectedMethodProxy proxy))
            throw new ProxyErrors.ProxyException($@"The class ""{funcCall.ClassType}"" has no static method ""{funcCall.UniqueFunctionId}"".");

        return proxy.InvokeMethod(funcCall);
    }
}
