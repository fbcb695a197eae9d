/*
 * Turns the enum types of a loaded assembly into text. ListExportableTypeNames offers names to
 * choose from, and WriteAssemblyDocument writes a batch-style header followed by one definition
 * per chosen enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using App.Reflection.TypeWriting;
using App.TypeNames;

namespace App.Reflection.Writing;

internal static class TypeTextExporter
{
    public static string? WriteAssemblyDocument(Assembly assembly, Guid? guid, string guidText,
        string assemblyFileName, List<string> typeNames)
    {
        // Keeps visible enums whose C# name equals an entry in typeNames; unknown names are
        // skipped, and repeated names still yield each type once.
        var types = assembly.GetTypes().Where(t =>
                t.IsEnum && t.IsVisible).ToList()
            .Where(t => typeNames.Any(tn => tn ==
                                    t.GetCSharpTypeName()));
        var guidValue = NullableFormatter.TextFormatter.Format(guid, guidText);
        var builder = new StringBuilder();
        // ASSEMBLY_ABSOLUTE_FILESPEC gets the same assemblyFileName value, and the type
        // definitions follow the empty CSB_DECLARATIONS line.
        builder.AppendLine(
            $"@echo off\r\nset GUID={guidValue}\r\nset ASSEMBLY_FILENAME={assemblyFileName}\r\nset ASSEMBLY_ABSOLUTE_FILESPEC={assemblyFileName}\r\nset CSB_DECLARATIONS=");
        foreach (var type in types)
        {
            TypeDescriptionWriter.WriteTypeDefinition(type, builder);
        }

        return builder.ToString();
    }

    public static List<string> ListExportableTypeNames(Assembly assembly)
    {
        // IsPublic is false for nested types, so nested public enums that WriteAssemblyDocument
        // would accept are not listed here.
        return assembly.GetTypes().Where(t =>
                t.IsEnum && t.IsVisible && t.IsPublic)
            .Select(t => t.GetCSharpTypeName()).ToList();
    }
}
