using BrivaRia.LanroVik.OrigAndProxyDllShared;
using System.Text;

namespace BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;

/// <summary>
/// An account of the original DLL computer and the assemblies it offers; the counterpart of the
/// proxy side's ProxyDllAccountInfo.
/// </summary>
internal class OrigDllAccountInfo : AccountInfo
{
    public List<OrigDllAssemblyInfo> AssemblyInfos { get; set; }

    public OrigDllAccountInfo()
    {
        AssemblyInfos = new List<OrigDllAssemblyInfo>();
    }

    /// <summary>
    /// The account's id and name, then each assembly's own description.
    /// </summary>
    public string GetDescription()
    {
        var info = new StringBuilder();
        info.AppendLine($"AccountId:{AccountId}");
        info.AppendLine($"\tAccountName:{AccountName}");
        info.AppendLine($"\tActive:{(Active ? "Yes" : "No")}");
        foreach (var assemblyInfo in AssemblyInfos)
        {
            info.Append(assemblyInfo.GetDescription());
        }
        return info.ToString();
    }
}
