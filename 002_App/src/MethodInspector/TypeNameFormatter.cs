/*
 * Gives short entry points to App.TypeNames.TypeNameExtensions and adds no logic of its own. Two
 * methods pass a MethodInfo on to GetMethodReturnInfo and hand back its four out values. Three
 * turn a Type into its C# name through GetCSharpTypeName.
 */
using System;
using System.Reflection;
using App.TypeNames;

namespace MethodInspector;

/// <summary>
/// 002's name for App.TypeNames.TypeNameExtensions: each member forwards to the method that does
/// the same job there.
/// </summary>
internal static class TypeNameFormatter
{
    public static void Analyze(MethodInfo methodInfo, out bool isStatic, out Type returnType, out bool isAsync, out Type asyncResultType) =>
        TypeNameExtensions.GetMethodReturnInfo(methodInfo, out isStatic, out returnType, out isAsync, out asyncResultType);

    /// <summary>
    /// Does the same as Analyze. It returns nothing and only fills the four out values, so it
    /// performs no check of its own.
    /// </summary>
    public static void IsLanroVikMethodInfoValid(MethodInfo methodInfo, out bool isStatic, out Type returnType, out bool isAsync, out Type asyncResultType) =>
        TypeNameExtensions.GetMethodReturnInfo(methodInfo, out isStatic, out returnType, out isAsync, out asyncResultType);

    public static string FormatTypeName(Type type) => type.GetCSharpTypeName();

    public static string TypeToString(Type type) => type.GetCSharpTypeName();

    public static string Format(Type type) => type.GetCSharpTypeName();
}
