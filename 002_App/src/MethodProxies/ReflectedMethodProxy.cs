/*
 * Wraps one reflected method so that a serialized FuncCall can be run against it and answered with
 * a FuncCallResp. The constructor records the return-type details, refuses async methods whose
 * task has no result type, and builds a key name from the method name and its parameter type
 * names. InvokeMethod reads each JSON parameter as its declared type, calls the method, and waits
 * for an async result. It then serializes the return value and any ref or out values with embedded
 * type names.
 */
using App.TypeNames;
using BrivaRia.LanroVik.OrigAndProxyDllShared;
using Newtonsoft.Json;
using System.Reflection;

namespace MethodProxies;

internal class ReflectedMethodProxy : IDisposable
{
    private MethodInfo? m_methodInfo;
    private bool m_isAsync;
    private Type m_taskGenericType;
    private ParameterInfo[]? m_paramInfos;

    public string GetName() => m_funcCallKeyName;
    private string m_funcCallKeyName;

    public ReflectedMethodProxy(MethodInfo methodInfo)
    {
        bool isIAsync;
        Type returnType;

        // Sets m_isAsync and m_taskGenericType, and the check below relies on both.
        TypeNameExtensions.GetMethodReturnInfo(methodInfo, out isIAsync, out m_taskGenericType, out m_isAsync, out returnType);

        // An async method whose task has no result type is refused, because InvokeMethod reads a
        // Result property from the task.
        if (m_taskGenericType == null && m_isAsync)
        {
            throw new Exception(
                $"Async method MUST have return value, not void, needed by OrigAndProxyRemoting framework"
            );
        }

        m_methodInfo = methodInfo;
        m_paramInfos = methodInfo.GetParameters();

        // The key is the call method name followed by the comma-joined C# type names of the
        // parameters in parentheses, so overloads get distinct keys; a method with no parameters
        // gets empty parentheses.
        m_funcCallKeyName =
            CommonUtil.GetLanroVikCallMethodName(methodInfo)
            + $"({(m_paramInfos == null || m_paramInfos.Count() == 0 ? "" : String.Join(",", m_paramInfos.Select(pi => pi.ParameterType.GetCSharpTypeName()).ToArray()))})";
    }

    // using class members instead of parameters to simplify programming
    public FuncCallResp InvokeMethod(FuncCall funcCall)
    {
        var settings = new Newtonsoft.Json.JsonSerializerSettings
            { TypeNameHandling = TypeNameHandling.All };

        // incoming values are read as the declared parameter types; embedded type names are not followed
        var paramReadSettings = new Newtonsoft.Json.JsonSerializerSettings
            { TypeNameHandling = TypeNameHandling.None };

        object[] paramObjs = new object[funcCall.FunctionParameters.Length];
        for (int i = 0; i < funcCall.FunctionParameters.Length; i++)
        {
            FuncCallParam param = funcCall.FunctionParameters[i];
            // Positions past the declared parameter list are read as object.
            System.Type declaredType =
                m_paramInfos != null && i < m_paramInfos.Length
                    ? m_paramInfos[i].ParameterType
                    : typeof(object);
            // ref and out parameters report a by-reference type, so the element type is used to
            // read the JSON.
            if (declaredType.IsByRef)
            {
                declaredType = declaredType.GetElementType() ?? typeof(object);
            }

            object paramObj =
                param.ParamValueJsonString == null
                    ? null
                    : JsonConvert.DeserializeObject(param.ParamValueJsonString, declaredType, paramReadSettings);

            System.Type paramType = System.Type.GetType(param.Type);

            // Primitive values are converted to the caller-sent type, for example a JSON integer
            // read into a wider type; an out value that arrives empty stays null.
            if (paramType != null && paramType.IsPrimitive && paramObj != null)
            {
                paramObjs[i] = Convert.ChangeType(paramObj, paramType);
            }
            else
            {
                paramObjs[i] = paramObj;
            }
        }

        // No target object is passed, so the wrapped method must be static; reflection writes ref
        // and out results back into paramObjs.
        object invokeRet = m_methodInfo.Invoke(null, paramObjs);
        if (m_isAsync)
        {
            Task invokeRetTask = (Task)invokeRet;
            // Blocks the calling thread until the task completes, and a faulted task rethrows its
            // exception here.
            invokeRetTask.GetAwaiter().GetResult();

            invokeRet = invokeRetTask.GetType()
                .GetProperty("Result")
                .GetValue(invokeRetTask); // if T is of  void type, then? the property = {System.Threading.Tasks.VoidTaskResult Result}
        }

        FuncCallResp callRet = new FuncCallResp()
        {
            ReturnedValueJsonString = JsonConvert.SerializeObject(invokeRet, settings)
        };

        List<object> outRetValues = new List<object>();
        // Only by-reference parameters are collected, in declaration order, from the values
        // written back by Invoke.
        for (int i = 0; i < m_paramInfos.Length; i++)
        {
            if (m_paramInfos[i].ParameterType.IsByRef)
            {
                outRetValues.Add(paramObjs[i]);
            }
        }

        callRet.OutParamsJsonStrings = outRetValues.Select(paramObj => JsonConvert.SerializeObject(paramObj, settings)).ToArray();

        return callRet;
    }

    public void Dispose()
    {
        m_methodInfo = null;
        m_paramInfos = null;
    }
}
