using System;
using System.IO;
using System.Linq;
using System.Threading;
using AssemblyLoading;
using BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;

namespace OrigDllComputerService
{
    static class Program
    {
        private static readonly object activating = new object();

        /// <summary>
        /// Activates the configured assemblies, then again on each new save of the configuration
        /// file, until the process is stopped.
        /// </summary>
        private static void Main()
        {
            Activate();
            string configFile = OrigDllComputerConfig.GetConfigFileFullPath();
            using (var watcher = new FileSystemWatcher(Path.GetDirectoryName(configFile), Path.GetFileName(configFile)))
            {
                // An editor may also save by writing a new file and renaming it over the old one.
                watcher.Changed += OnConfigFileChanged;
                watcher.Created += OnConfigFileChanged;
                watcher.Renamed += OnConfigFileChanged;
                watcher.EnableRaisingEvents = true;
                Thread.Sleep(Timeout.Infinite);
            }
        }

        // Events arrive on pool threads, several for one save.
        private static void OnConfigFileChanged(object sender, FileSystemEventArgs e)
        {
            lock (activating)
            {
                if (OrigDllComputerConfig.ShouldProcessConfigFile())
                {
                    Activate();
                }
            }
        }

        private static void Activate()
        {
            try
            {
                // An empty file is a save in progress; its next change event loads it.
                OrigDllComputerConfig config = OrigDllComputerConfig.LoadFromFile();
                if (config == null)
                {
                    return;
                }

                OrigDllLoader.ActivateAssembliesAsync(config.GetAssemblyInfos().Where(assemblyInfo => assemblyInfo.Active).ToList()).Wait();
                OrigDllComputerConfig.UpdateConfigFileModifiedTime();
                Console.WriteLine("Listeners: " + OrigDllLoader.ListListenerIds().Count());
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
        }
    }
}
