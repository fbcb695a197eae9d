namespace BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic {
    // OrigDllAssemblyInfo keeps a list of these; no member of one is used yet.
    internal class ProxyDllDeploymentTarget {
    }
}
