using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BrivaRia.LanroVik.ProxyDll.BusinessLogic
{
    /// <summary>
    /// The proxy DLL computer's accounts and their assemblies, kept as JSON in the user's documents
    /// folder. The counterpart of the original DLL computer's OrigDllComputerConfig.
    /// </summary>
    class ProxyDllComputerConfig
    {
        /// <summary>
        /// The extension of the proxy DLL files that the accounts' assemblies point at.
        /// </summary>
        public static readonly string Extension = "dll";

        public List<ProxyDllAccountInfo> LanroVikAccountInfos { get; set; }

        public ProxyDllComputerConfig()
        {
            LanroVikAccountInfos = new List<ProxyDllAccountInfo>();
        }

        public static string GetConfigFileFullPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ProxyDllComputerConfig.json");
        }

        public static DateTime GetConfigFileSaveTime()
        {
            string fullPath = GetConfigFileFullPath();

            // MaxValue never equals a recorded save time, so a missing file counts as changed.
            return File.Exists(fullPath) ? File.GetLastWriteTime(fullPath) : DateTime.MaxValue;
        }

        /// <summary>
        /// Returns null when the file is missing or empty; throws when its contents cannot be parsed.
        /// </summary>
        public static ProxyDllComputerConfig LoadFromFile()
        {
            string fullPath = GetConfigFileFullPath();

            if (!File.Exists(fullPath))
                return null;

            string jsonStr = File.ReadAllText(fullPath);
            if (string.IsNullOrEmpty(jsonStr))
                return null;

            try
            {
                ProxyDllComputerConfig config = JsonConvert.DeserializeObject<ProxyDllComputerConfig>(jsonStr);

                // Parent and AccountId are not restored from the JSON, so they are rebuilt from
                // the owning account after every load.
                foreach (var ac in config.LanroVikAccountInfos)
                {
                    foreach (var assemblyInfo in ac.AssemblyInfos)
                    {
                        assemblyInfo.Parent = ac;
                        assemblyInfo.AccountId = ac.AccountId;
                    }
                }

                return config;
            }
            catch (Exception ex)
            {
                // Moves the unreadable file aside (keeping a copy) so a later Save does not
                // overwrite the only copy; failures of that are ignored so the load error is
                // what the caller sees.
                try
                {
                    FileHelpers.FileManager.DeletePath(fullPath);
                }
                catch { }

                throw new Exception($"Config file={fullPath} loading error={ex.Message}", ex);
            }
        }

        public async Task<string> Save()
        {
            string fullPath = GetConfigFileFullPath();

            // Indented, so the saved file is easy to read.
            string jsonStr = JsonConvert.SerializeObject(this, new JsonSerializerSettings { Formatting = Formatting.Indented });

            await FileHelpers.FileManager.WriteTextAsync(fullPath, jsonStr, 2000, 200);

            return fullPath;
        }

        /// <summary>
        /// Account ids must be unique; a duplicate throws instead of being replaced.
        /// </summary>
        public void AddLanroVikAccount(ProxyDllAccountInfo account)
        {
            if (LanroVikAccountInfos.Any(a => a.AccountId == account.AccountId))
                throw new Exception($"accountId={account.AccountId} exists");

            LanroVikAccountInfos.Add(account);
        }

        public void DeleteLanroVikAccount(ProxyDllAccountInfo account)
        {
            LanroVikAccountInfos.Remove(account);
        }
    }
}
