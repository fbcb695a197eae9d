/*
 * Writes one public, serializable enum as a block of Windows batch lines: a header with the type's
 * name, one signature per special-name method through MethodSignatureWriter, then an exit footer.
 */
using App.Text.Extensions;
using MethodSignatures;
using System;
using System.Linq;
using System.Text;

namespace App.Reflection.TypeWriting;

internal static class TypeDescriptionWriter
{
    private static void WriteHeader(this Type type, StringBuilder builder)
    {
        builder.AppendLine("\r\ncd *setEnvironmentBBB.cmd " + type.Name, IndentSize.Level.None);
        builder.AppendLine("@echo on", IndentSize.Level.None);
        builder.AppendLine("@echo Type: " + type.FullName, IndentSize.Level.Normal);
        builder.AppendLine("@echo **********************************", IndentSize.Level.Normal);
    }

    private static void WriteFooter(this Type type, StringBuilder builder)
    {
        builder.AppendLine("\r\n", IndentSize.Level.Normal);
        builder.AppendLine("exit /B 0", IndentSize.Level.None);
    }

    public static void WriteTypeDefinition(Type type, StringBuilder builder)
    {
        // Both checks run before anything is appended, so a rejected type leaves the builder
        // unchanged.
        if (!type.IsEnum || !type.IsVisible)
        {
            throw new ArgumentException(
                "Type " + type.FullName +
                " should be visible enum (public enum).");
        }

        if (!type.IsSerializable)
        {
            throw new ArgumentException(
                "Type " + type.FullName +
                " should be serializable (it should have [Serializable] attribute).");
        }

        WriteHeader(type, builder);
        // GetMethods returns only public methods, and of these only the special-name ones are
        // written, in the order reflection returns them.
        foreach (var method in type.GetMethods().Where(mi =>
                     mi.IsSpecialName))
        {
            MethodSignatureWriter.AppendMethodSignature(type, method, builder);
        }

        WriteFooter(type, builder);
        // Leaves an empty line between consecutive type blocks.
        builder.AppendLine();
    }
}
