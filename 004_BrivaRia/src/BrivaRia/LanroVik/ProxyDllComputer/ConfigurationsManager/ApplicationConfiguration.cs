using System.Windows.Forms;

namespace BrivaRia.LanroVik.ProxyDllComputer.ConfigurationsManager
{
    /// <summary>
    /// What the .NET 6+ Windows Forms generator emits for a program; nothing generates it for net48.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
