/*
 * Loads an assembly from disk once, caches it in LoadedAssembly, and passes it to TypeTextExporter
 * either to list exportable type names or to write a document for chosen types. Each public call
 * attaches ResolveMissingAssembly to the current AppDomain's AssemblyResolve event and removes it
 * again in a finally block. The resolver looks for a dependency first among the assemblies already
 * loaded and then as files in SearchPaths. The constructor leaves SearchPaths empty, so until it
 * is filled only already-loaded assemblies can be returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Reflection.Writing;

namespace App.Reflection.Loading;

internal class AssemblyDocumentLoader
{
    protected System.Reflection.Assembly? LoadedAssembly;

    protected List<string> SearchPaths;

    /// <summary>
    /// Returning null lets the runtime go on and report the failed load, and requests whose name
    /// starts with the fixed prefix are declined at once.
    /// </summary>
    protected System.Reflection.Assembly? ResolveMissingAssembly(object sender, System.ResolveEventArgs args)
    {
        if (args.Name.StartsWith("OriginalDllComputer"))
        {
            return null;
        }

        // The full display name must match exactly, so the same simple name with another version
        // or culture is not reused.
        var loaded = System.AppDomain.CurrentDomain.GetAssemblies()
            .FirstOrDefault(assembly => assembly.FullName ==
                                  args.Name);
        if (loaded != null)
        {
            return loaded;
        }

        var fileName = args.Name.Split(',')[0] +
                ".tmscdutoff.dll";
        // Directories are tried in list order and the first existing file wins; if loading it
        // throws, the search ends with null instead of trying later directories.
        foreach (var directory in SearchPaths)
        {
            var path = System.IO.Path.Combine(directory, fileName);
            if (System.IO.File.Exists(path))
            {
                try
                {
                    return System.Reflection.Assembly.LoadFile(path);
                }
                catch
                {
                    return null;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the document text, or null when the file is missing or any step throws, after the
    /// exception is written to the console.
    /// </summary>
    public string? ExportTypes(Guid? guid, string guidText, string assemblyFileName, string assemblyPath,
        List<string> typeNames)
    {
        try
        {
            if (!System.IO.File.Exists(assemblyPath))
            {
                throw new ArgumentException("Original assembly " + assemblyPath +
                                            " does not exists.");
            }

            // Later calls reuse the first assembly even if a different path is passed.
            // The handler is attached for this call only, so dependencies found during the load
            // and the export can be resolved, and no loader stays on the process-wide event.
            AppDomain.CurrentDomain.AssemblyResolve +=
                ResolveMissingAssembly;
            if (LoadedAssembly == null)
            {
                LoadedAssembly = System.Reflection.Assembly.LoadFile(assemblyPath);
            }

            return TypeTextExporter.WriteAssemblyDocument(LoadedAssembly, guid, guidText, assemblyFileName, typeNames);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message + "\r\n" + ex.ToString());
            return null;
        }
        finally
        {
            AppDomain.CurrentDomain.AssemblyResolve -= ResolveMissingAssembly;
        }
    }

    public List<string> GetExportableTypeNames(string assemblyPath)
    {
        // Unlike ExportTypes, this has no existence check or catch, so exceptions reach the
        // caller, though the handler is still detached.
        AppDomain.CurrentDomain.AssemblyResolve += ResolveMissingAssembly;
        try
        {
            if (LoadedAssembly == null)
            {
                LoadedAssembly = System.Reflection.Assembly.LoadFile(assemblyPath);
            }

            return TypeTextExporter.ListExportableTypeNames(LoadedAssembly);
        }
        finally
        {
            AppDomain.CurrentDomain.AssemblyResolve -= ResolveMissingAssembly;
        }
    }

    public AssemblyDocumentLoader()
    {
        SearchPaths = new List<string>();
    }
}
