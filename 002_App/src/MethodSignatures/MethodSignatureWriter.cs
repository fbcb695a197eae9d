/*
 * Generates C# source text for one method of a stub class and writes it into a StringBuilder the
 * caller supplies. AppendMethodSignature first writes the declaration line from the return type,
 * the method name and the parameters. It then writes a body made of fixed text labels, the stub
 * class's namespace and name, one block per parameter, and a closing section for by-ref parameters
 * and the return value. Its fixed text comes from StringResources.Labels by numeric key, so the
 * static constructor initializes that table before the first call. Each parameter's type name is
 * rendered once and cached, so later sections reuse it.
 */
namespace MethodSignatures;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using App.Text.Extensions;
using App.TypeNames;

internal static class MethodSignatureWriter {
    /// <summary>
    /// Runs once before any static member is used, so every Labels.Get call below reads an
    /// initialized table.
    /// </summary>
    static MethodSignatureWriter() {
        StringResources.Labels.Initialize();
    }

    /// <summary>
    /// Appends to codeBuilder and does not replace it, so any text already in the builder is kept.
    /// stubClassType supplies only the namespace and name written into the body.
    /// </summary>
    public static void AppendMethodSignature(Type stubClassType, MethodInfo methodInfo, StringBuilder codeBuilder) {
        Type outerType;
        bool isWrapped;
        Type innerType;
        // isWrapped marks a return type that wraps a result. innerType is the wrapped result type,
        // or null when there is none.
        TypeNameExtensions.GetMethodReturnInfo(methodInfo, out bool isStatic, out outerType, out isWrapped, out innerType);
        // A wrapped return with no outer type cannot be rendered, so generation stops with an
        // exception instead of writing a partial method. Both operands are plain bools, so & gives
        // the same result as &&.
        if (outerType == null & isWrapped) {
            throw new Exception(StringResources.Labels.Get(2071924576 ^ 2071930260));
        }
        string returnTypeName = methodInfo.ReturnType.GetCSharpTypeName();
        // Read only on the wrapped path later. It stays null when innerType is null.
        string resultTypeName = (innerType != null) ? innerType.GetCSharpTypeName() : null;
        DefaultInterpolatedStringHandler handler = new DefaultInterpolatedStringHandler(17, 3);
        handler.AppendLiteral(StringResources.Labels.Get(281781895 ^ 281774603));
        // The extra label is emitted only for wrapped returns. Otherwise nothing is inserted
        // before the return type name.
        handler.AppendFormatted(isWrapped ? StringResources.Labels.Get(unchecked(-(-1550937888)) ^ 1550926732) : "");
        handler.AppendFormatted(returnTypeName);
        handler.AppendLiteral(StringResources.Labels.Get(unchecked(-(-679288221)) ^ 679282315));
        handler.AppendFormatted(methodInfo.Name);
        handler.AppendLiteral(StringResources.Labels.Get(1406725782 ^ 1406714410));
        // Written at member indentation. The parameter list is then added with plain Append calls,
        // so it follows this text directly rather than starting a new line.
        StringBuilderExtensions.AppendIndentedLine(codeBuilder, handler.ToStringAndClear(), IndentSize.Level.Member, 0);
        bool isFirst = true;
        ParameterInfo[] parameters = methodInfo.GetParameters();
        Dictionary<ParameterInfo, string> parameterTypeNames = new Dictionary<ParameterInfo, string>();
        List<ParameterInfo> byRefParameters = new List<ParameterInfo>();
        foreach (ParameterInfo parameter in parameters) {
            // A separator goes before every parameter except the first. With zero parameters,
            // nothing is written between the opening label and the closing label.
            if (!isFirst) {
                codeBuilder.Append(StringResources.Labels.Get(-277535334 ^ -277530186));
            }
            isFirst = false;
            string modifier;
            // Out parameters get one modifier label and other by-ref parameters get another. Every
            // by-ref parameter, out or not, is also recorded for the result section.
            if (parameter.ParameterType.IsByRef) {
                if (parameter.IsOut) {
                    modifier = StringResources.Labels.Get(-1455591221 ^ -1455596529);
                }
                else {
                    modifier = StringResources.Labels.Get(~221459905 ^ -221452562);
                }
                byRefParameters.Add(parameter);
            }
            else {
                modifier = "";
            }
            string parameterTypeName = parameter.ParameterType.GetCSharpTypeName();
            // Formats straight into codeBuilder through the polyfill Append, without building an
            // intermediate string.
            AppendInterpolatedStringHandler parameterHandler = new AppendInterpolatedStringHandler(2, 3, codeBuilder);
            parameterHandler.AppendFormatted(modifier);
            parameterHandler.AppendLiteral(StringResources.Labels.Get(341239994 ^ 1898455065 ^ 1702810549));
            parameterHandler.AppendFormatted(parameterTypeName);
            parameterHandler.AppendLiteral(StringResources.Labels.Get(-238400578 ^ -238399320));
            parameterHandler.AppendFormatted(parameter.Name);
            Polyfills.Polyfill.Append(codeBuilder, ref parameterHandler);
            // The rendered type name is kept per parameter. The per-parameter blocks and the
            // by-ref section reuse it instead of calling GetCSharpTypeName again.
            parameterTypeNames.Add(parameter, parameterTypeName);
        }
        codeBuilder.Append(StringResources.Labels.Get(8420053 ^ 1056130731 ^ 1047728290));
        StringBuilderExtensions.AppendLine(codeBuilder, StringResources.Labels.Get(1959193107 ^ 1959184113), IndentSize.Level.Member, 0);
        StringBuilderExtensions.AppendLine(codeBuilder, StringResources.Labels.Get(-411241161 << 1 ^ -822491514), IndentSize.Level.Body, 0);
        StringBuilderExtensions.AppendLine(codeBuilder, StringResources.Labels.Get(-1020383651 ^ -1020394817), IndentSize.Level.Body, 0);
        handler = new DefaultInterpolatedStringHandler(16, 2);
        handler.AppendLiteral(StringResources.Labels.Get(~921870350 ^ -921865509));
        handler.AppendFormatted(stubClassType.Namespace);
        handler.AppendLiteral(StringResources.Labels.Get(-1020383651 ^ -1020383725));
        handler.AppendFormatted(stubClassType.Name);
        handler.AppendLiteral(StringResources.Labels.Get(-1705511439 ^ 962425106 ^ -1559582293));
        // Lines passed 4 instead of 0 as the last argument carry the stub class's namespace and
        // name and the method name.
        StringBuilderExtensions.AppendLine(codeBuilder, handler.ToStringAndClear(), IndentSize.Level.Body, 4);
        StringBuilderExtensions.AppendLine(codeBuilder, string.Concat(StringResources.Labels.Get(1418946232 ^ -1850309405 ^ -987377909), methodInfo.Name, StringResources.Labels.Get(-1020383651 ^ -1020394731)), IndentSize.Level.Body, 4);
        StringBuilderExtensions.AppendLine(codeBuilder, StringResources.Labels.Get(-878834989 ^ -878827609), IndentSize.Level.Body, 0);
        codeBuilder.AppendLine();
        StringBuilderExtensions.AppendLine(codeBuilder, StringResources.Labels.Get(-394890584 ^ -394895404), IndentSize.Level.Body, 0);
        handler = new DefaultInterpolatedStringHandler(54, 1);
        handler.AppendLiteral(StringResources.Labels.Get(-825884546 << 1 ^ -1651757360));
        // The parameter count is written as a number, for example 3 for a method with three
        // parameters.
        handler.AppendFormatted(parameters.Length);
        handler.AppendLiteral(StringResources.Labels.Get(unchecked(-(217052193)) ^ -217045689));
        StringBuilderExtensions.AppendLine(codeBuilder, handler.ToStringAndClear(), IndentSize.Level.Body, 0);
        codeBuilder.AppendLine();
        // Writes one block per parameter in declaration order, numbered from 0 by position in the
        // full parameter list.
        for (int index = 0; index < parameters.Length; index++) {
            ParameterInfo parameter = parameters[index];
            handler = new DefaultInterpolatedStringHandler(53, 1);
            handler.AppendLiteral(StringResources.Labels.Get(-1233715225 ^ -1233727161));
            handler.AppendFormatted(index);
            handler.AppendLiteral(StringResources.Labels.Get(-447956809 ^ -447965613));
            StringBuilderExtensions.AppendLine(codeBuilder, handler.ToStringAndClear(), IndentSize.Level.Body, 0);
            StringBuilderExtensions.AppendLine(codeBuilder, StringResources.Labels.Get(unchecked(1627556461 - -806484181) ^ -1860915296), IndentSize.Level.Body, 0);
            StringBuilderExtensions.AppendLine(codeBuilder, string.Concat(StringResources.Labels.Get(-1693731877 ^ -1693737783), parameter.Name, StringResources.Labels.Get(unchecked(-(691756663)) ^ -691761983)), IndentSize.Level.Body, 4);
            StringBuilderExtensions.AppendLine(codeBuilder, string.Concat(StringResources.Labels.Get(-462187404 >> 1 ^ -231086820), parameterTypeNames[parameter], StringResources.Labels.Get(667619676 ^ 667630612)), IndentSize.Level.Body, 4);
            // The line that carries the parameter's name as a value is skipped only for out
            // parameters. By-value parameters and non-out by-ref parameters both get it.
            if (!parameter.ParameterType.IsByRef || !parameter.IsOut) {
                StringBuilderExtensions.AppendLine(codeBuilder, string.Concat(StringResources.Labels.Get(1943767742 ^ 1943774596), parameter.Name, StringResources.Labels.Get(unchecked(-(1265439133)) ^ -1265450553)), IndentSize.Level.Body, 4);
            }
            StringBuilderExtensions.AppendLine(codeBuilder, StringResources.Labels.Get(2035592053 << 1 ^ -223773794), IndentSize.Level.Body, 0);
            codeBuilder.AppendLine();
        }
        StringBuilderExtensions.AppendLine(codeBuilder, StringResources.Labels.Get(13494571 >> 5 ^ 409737), IndentSize.Level.Body, 0);
        StringBuilderExtensions.AppendLine(codeBuilder, StringResources.Labels.Get(1009733006 ^ 1009745346), IndentSize.Level.Body, 0);
        // The label goes through AwaitIfWrapped together with isWrapped, so this call line differs
        // for wrapped returns.
        StringBuilderExtensions.AppendLine(codeBuilder, string.Concat(StringResources.Labels.Get(-41739994 ^ -41735682), NullableFormatter.TextFormatter.AwaitIfWrapped(StringResources.Labels.Get(-878834989 ^ -878822439), isWrapped)), IndentSize.Level.Body, 0);
        codeBuilder.AppendLine();
        // The result section is written when the return type name differs from the compared label,
        // or when any by-ref parameter exists. A method with that return type and only by-value
        // parameters gets none of this section.
        if (returnTypeName != StringResources.Labels.Get(-1399328969 << 2 ^ -1302355770) || (byRefParameters.Count > 0)) {
            StringBuilderExtensions.AppendLine(codeBuilder, StringResources.Labels.Get(426901457 ^ 426888929), IndentSize.Level.Body, 0);
            StringBuilderExtensions.AppendLine(codeBuilder, StringResources.Labels.Get(-1072245699 ^ -1072241261), IndentSize.Level.Body, 0);
            // index counts positions in byRefParameters, not in the full parameter list. For (int
            // a, ref int b, out int c), b gets 0 and c gets 1, while the earlier blocks numbered
            // them 1 and 2.
            for (int index = 0; index < byRefParameters.Count; index++) {
                ParameterInfo byRefParameter = byRefParameters[index];
                handler = new DefaultInterpolatedStringHandler(78, 3);
                handler.AppendFormatted(byRefParameter.Name);
                handler.AppendLiteral(StringResources.Labels.Get(1180370508 >> 3 ^ 147542687));
                handler.AppendFormatted(parameterTypeNames[byRefParameter]);
                handler.AppendLiteral(StringResources.Labels.Get(-879952785 << 3 ^ 1550307610));
                handler.AppendFormatted(index);
                handler.AppendLiteral(StringResources.Labels.Get(485367562 ^ 485371370));
                StringBuilderExtensions.AppendLine(codeBuilder, handler.ToStringAndClear(), IndentSize.Level.Body, 0);
            }
            if (returnTypeName != StringResources.Labels.Get(1943767742 ^ 1943770788)) {
                string returnedTypeName = null;
                // Unwrapped returns use the declared return type name and wrapped returns use the
                // inner result type. A wrapped return with no inner type writes no return line.
                if (!isWrapped || (innerType != null)) {
                    if (!isWrapped) {
                        returnedTypeName = returnTypeName;
                    }
                    else {
                        returnedTypeName = resultTypeName;
                    }
                    StringBuilderExtensions.AppendLine(codeBuilder, string.Concat(StringResources.Labels.Get(~-1505173674 ^ 1505170007), returnedTypeName, StringResources.Labels.Get(-41739994 ^ -41735628)), IndentSize.Level.Body, 0);
                }
            }
        }
        // Closes at member indentation and adds a blank line, so methods appended one after
        // another to the same builder stay separated.
        StringBuilderExtensions.AppendLine(codeBuilder, StringResources.Labels.Get(unchecked(-(-1550937888)) ^ 1550933132), IndentSize.Level.Member, 0);
        codeBuilder.AppendLine();
    }
}
