using System.Reflection;

namespace MethodProxies;

internal static class CommonUtil
{
    /// <summary>
    /// The function name a call carries for the method (FuncCall.FunctionName): the method's own name.
    /// </summary>
    public static string GetLanroVikCallMethodName(MethodInfo methodInfo) => methodInfo.Name;
}
