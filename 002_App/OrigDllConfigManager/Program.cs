using System;
using System.Windows.Forms;

namespace OrigDllConfigManager
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.Run(new BrivaRia.LanroVik.OriginalDllComputer.ConfigurationsManager.Main());
        }
    }
}
