namespace BrivaRia.LanroVik.VMSLib
{
    /// <summary>
    /// File names of the original DLL computer.
    /// </summary>
    internal static class FC
    {
        /// <summary>The configuration file, kept in the user's documents folder.</summary>
        public static string ConfigFilename = "OrigDllComputerConfig.json";
    }
}
