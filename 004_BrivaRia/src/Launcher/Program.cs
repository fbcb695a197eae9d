/*
 * Starts the program by initializing the application configuration and then running the
 * configuration manager's Main form until it closes.
 */
using System;

namespace Launcher {
    static internal class Program {
        [STAThread]
        private static void Main() {
            BrivaRia.LanroVik.ProxyDllComputer.ConfigurationsManager.ApplicationConfiguration.Initialize();
            Application.Run(new BrivaRia.LanroVik.ProxyDllComputer.ConfigurationsManager.Main());
        }
    }
}
