/*
 * Wraps single reflection, string-building and comparison steps as static readonly delegate
 * fields. Each field is paired with a call method that takes the target and a delegate and runs
 * it. The caller picks the step by passing a field, as in Appender.Append(ref handler, text,
 * Appender.Literal). No class holds any state beyond these fields.
 */
namespace MethodSignatures;

using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

// MethodSignatureWriter's own helpers: each call method applies the operation its token field
// names. The ones over ref handler structs need delegate types of their own.

internal delegate void DefaultHandlerAction(ref DefaultInterpolatedStringHandler handler, string text);

/// <summary>
/// The handler is passed by ref so that the finisher works on the caller's handler. A struct passed
/// by value would be a copy, and the text built so far would not be in it.
/// </summary>
internal delegate string DefaultHandlerFinisher(ref DefaultInterpolatedStringHandler handler);

internal delegate void AppendHandlerAction(ref AppendInterpolatedStringHandler handler, string text);

internal static class Appender {
    /// <summary>
    /// AppendLiteral adds the text as it is. AppendFormatted adds it as a formatted hole with no
    /// format, and a null string adds nothing.
    /// </summary>
    public static readonly DefaultHandlerAction Literal = (ref DefaultInterpolatedStringHandler handler, string text) => handler.AppendLiteral(text);
    public static readonly DefaultHandlerAction Formatted = (ref DefaultInterpolatedStringHandler handler, string text) => handler.AppendFormatted(text);
    public static void Append(ref DefaultInterpolatedStringHandler handler, string text, DefaultHandlerAction op) => op(ref handler, text);
}

internal static class HandlerExtensions {
    /// <summary>
    /// Returns the text built so far and clears the handler, so the handler holds nothing for later
    /// appends.
    /// </summary>
    public static readonly DefaultHandlerFinisher ToStringAndClear = (ref DefaultInterpolatedStringHandler handler) => handler.ToStringAndClear();
    public static string Finish(ref DefaultInterpolatedStringHandler handler, DefaultHandlerFinisher op) => op(ref handler);
}

internal static class ParameterTextAppender {
    /// <summary>
    /// Same pair as Appender, but over a StringBuilder's handler, so the text goes straight into
    /// that builder.
    /// </summary>
    public static readonly AppendHandlerAction Formatted = (ref AppendInterpolatedStringHandler handler, string text) => handler.AppendFormatted(text);
    public static readonly AppendHandlerAction Literal = (ref AppendInterpolatedStringHandler handler, string text) => handler.AppendLiteral(text);
    public static void Append(ref AppendInterpolatedStringHandler handler, string text, AppendHandlerAction op) => op(ref handler, text);
}

internal static class NameAccessor {
    public static readonly Func<MemberInfo, string> MemberName = member => member.Name;
    public static readonly Func<ParameterInfo, string> ParameterName = parameter => parameter.Name;
    /// <summary>
    /// Type.Namespace is null for a type declared outside any namespace, so callers can get null
    /// back here.
    /// </summary>
    public static readonly Func<Type, string> NamespaceName = type => type.Namespace;
    public static string Get<T>(T target, Func<T, string> op) => op(target);
}

internal static class ParameterAccessor {
    /// <summary>
    /// A method with no parameters gives an empty array, not null.
    /// </summary>
    public static readonly Func<MethodInfo, ParameterInfo[]> Parameters = method => method.GetParameters();
    public static ParameterInfo[] Get(MethodInfo method, Func<MethodInfo, ParameterInfo[]> op) => op(method);
}

internal static class MemberAccessor {
    public static readonly Func<MethodInfo, Type> ReturnType = method => method.ReturnType;
    /// <summary>
    /// For a ref or out parameter this is a by-ref type, which is the case DirectoryChecks.IsByRef
    /// tests.
    /// </summary>
    public static readonly Func<ParameterInfo, Type> ParameterType = parameter => parameter.ParameterType;
    public static Type Get<T>(T target, Func<T, Type> op) => op(target);
}

internal static class DirectoryChecks {
    public static readonly Func<Type, bool> IsByRef = type => type.IsByRef;
    /// <summary>
    /// IsOut is true for out parameters, which lets them be told apart from ref ones that share the
    /// by-ref type.
    /// </summary>
    public static readonly Func<ParameterInfo, bool> IsOut = parameter => parameter.IsOut;
    public static bool Check<T>(T target, Func<T, bool> op) => op(target);
}

internal static class TypeComparer {
    /// <summary>
    /// FirstOperator is true when both are the same Type, and SecondOperator when they differ.
    /// </summary>
    public static readonly Func<Type, Type, bool> FirstOperator = (a, b) => a == b;
    public static readonly Func<Type, Type, bool> SecondOperator = (a, b) => a != b;
    public static bool Compare(Type a, Type b, Func<Type, Type, bool> op) => op(a, b);
}

internal static class OrdinalComparer {
    /// <summary>
    /// True when the strings differ, compared ordinally and case-sensitively by the string !=
    /// operator.
    /// </summary>
    public static readonly Func<string, string, bool> Operator = (a, b) => a != b;
    public static bool Compare(string a, string b, Func<string, string, bool> op) => op(a, b);
}

internal static class LineWriter {
    /// <summary>
    /// AppendLine with no argument adds only the environment's newline.
    /// </summary>
    public static readonly Action<StringBuilder> NewLine = builder => builder.AppendLine();
    public static void Write(StringBuilder builder, Action<StringBuilder> op) => op(builder);
}

internal static class SeparatorWriter {
    /// <summary>
    /// ListSeparator and ListEnd both append the text unchanged. Only the field the caller picks
    /// shows which role the text plays.
    /// </summary>
    public static readonly Action<StringBuilder, string> ListSeparator = (builder, text) => builder.Append(text);
    public static readonly Action<StringBuilder, string> ListEnd = (builder, text) => builder.Append(text);
    public static void Append(StringBuilder builder, string text, Action<StringBuilder, string> op) => op(builder, text);
}

internal static class MessageFormatter {
    /// <summary>
    /// string.Concat treats a null argument as empty, so a null part drops out instead of throwing.
    /// </summary>
    public static readonly Func<string, string, string, string> ConcatThree = string.Concat;
    public static string Concat(string a, string b, string c, Func<string, string, string, string> op) => op(a, b, c);
}

internal static class PathCombiner {
    /// <summary>
    /// Plain concatenation adds no separator: "C:\bin" and "x.dll" give "C:\binx.dll". The caller
    /// must supply the separator itself.
    /// </summary>
    public static readonly Func<string, string, string> ConcatTwo = string.Concat;
    public static string Combine(string a, string b, Func<string, string, string> op) => op(a, b);
}
