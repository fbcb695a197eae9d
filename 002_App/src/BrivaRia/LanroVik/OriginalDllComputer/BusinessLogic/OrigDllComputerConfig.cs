/*
 * Stores per-account assembly settings as one JSON file in the runtime context's documents folder,
 * and loads, edits and saves it. LoadFromFile deserializes the file and links each assembly back
 * to its account, while Save writes the current instance as indented JSON through a retrying
 * writer. A static last-seen file time, shared by all instances, lets ShouldProcessConfigFile skip
 * change events for a file already handled once UpdateConfigFileModifiedTime has recorded it.
 */
using BrivaRia.BizSkylib;
using BrivaRia.LanroVik.VMSLib;
using Newtonsoft.Json;
using System.Text;

namespace BrivaRia.LanroVik.OriginalDllComputer.BusinessLogic;

internal class OrigDllComputerConfig
{
    /// <summary>
    /// Static, so one value serves every instance; JsonIgnore keeps it out of the saved JSON.
    /// </summary>
    [JsonIgnore] protected static DateTime m_configFileModifiedTime;
    public List<OrigDllAccountInfo> LanroVikAccountInfos { get; set; }

    public OrigDllComputerConfig()
    {
        LanroVikAccountInfos = new List<OrigDllAccountInfo>();
        // JsonConvert calls this constructor during LoadFromFile too, so any load clears the
        // recorded time.
        m_configFileModifiedTime = DateTime.MinValue;
    }


    /// <summary>
    /// Lazy: yields assemblies account by account in list order, only when enumerated.
    /// </summary>
    public IEnumerable<OrigDllAssemblyInfo> GetAssemblyInfos()
    {
        foreach (var accountInfo in LanroVikAccountInfos)
        {
            foreach (var assemblyInfo in accountInfo.AssemblyInfos)
            {
                yield return assemblyInfo;
            }
        }
    }

    public static string GetConfigFileFullPath()
    {
        return Path.Combine(AppDataLocator.RuntimeContext.MyDocuments, FC.ConfigFilename);
    }

    public static bool ConfigFileExists()
    {
        return File.Exists(GetConfigFileFullPath());
    }

    public static DateTime GetConfigFileSaveTime()
    {
        string fullPath = GetConfigFileFullPath();

        if (File.Exists(fullPath))
        {
            return File.GetLastWriteTime(fullPath);
        }
        else
        {
            return DateTime.MaxValue;// return a large value meaning no time in the file
        }
    }

    public static OrigDllComputerConfig LoadFromFile()
    {
        string fullPath = GetConfigFileFullPath();

        if (File.Exists(fullPath))
        {
            string jsonStr = File.ReadAllText(fullPath);
            // An empty file is treated like a missing one, so callers get null in both cases.
            if (string.IsNullOrEmpty(jsonStr))
                return null;

            try
            {
                OrigDllComputerConfig config = JsonConvert.DeserializeObject<OrigDllComputerConfig>(jsonStr);

                // A file holding the JSON literal null gives a null config, so this loop throws
                // and lands in the catch below; otherwise each assembly gets its owning account
                // and its id.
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
                // protect the config file to avoid overriding it when saving
                try
                {
                    // Backup errors are swallowed so the thrown exception always reports the
                    // original load failure.
                    FileBackupWriter.RetryPolicy.BackupFile(fullPath, 1000, 200);
                }
                catch { }

                throw new Exception($"Config file={fullPath} loading error={CustomMiscUtils.BuildExceptionMessage(ex)}");
            }
        }
        else
        {

            return null;
        }
    }

    public async Task<string> Save()
    {
        string fullPath = GetConfigFileFullPath();

        // set simple saving settings to make the saved json strings easy to read

        JsonSerializerSettings jsonFormateSetting = new()
            { Formatting = Formatting.Indented };

        string jsonStr = JsonConvert.SerializeObject(this, jsonFormateSetting);

        await FileBackupWriter.RetryPolicy.WriteAllTextAsync(fullPath, jsonStr, 2000, 200);

        return fullPath;
    }

    public void AddLanroVikAccount(OrigDllAccountInfo account)
    {
        // Ids must be unique; a duplicate throws and leaves the list unchanged.
        if (LanroVikAccountInfos.Any(a => a.AccountId == account.AccountId))
            throw new Exception($"accountId={account.AccountId} exists");

        LanroVikAccountInfos.Add(account);
    }

    public void DeleteLanroVikAccount(OrigDllAccountInfo account)
    {
        // An unknown id is silently ignored.
        if (LanroVikAccountInfos.Any(a => a.AccountId == account.AccountId))
            LanroVikAccountInfos.Remove(account);
    }

    public string GetDescription()
    {
        var info = new StringBuilder();

        foreach (var p in LanroVikAccountInfos)
        {
            info.NLAppendLine(p.GetDescription());
        }

        return info.ToString();
    }

    // to avoid processing the same file (modified time unchanged) repeatedly
    public static bool ShouldProcessConfigFile()
    {
        DateTime lastSaveTime = GetConfigFileSaveTime();
        if (lastSaveTime == DateTime.MinValue)
        {
            return false; // no need to process no-file-changed event
        }


        // An equal time is reprocessed only when at least 3 seconds have passed since it and the
        // current second is exactly 1; for a recorded 10:00:00, 10:00:02 and 10:05:02 give false,
        // 10:05:01 gives true.
        if (m_configFileModifiedTime == lastSaveTime)
        {
            // don't process it if within 3 seconds of the last process
            if ((DateTime.Now - m_configFileModifiedTime).TotalSeconds < 3 || DateTime.Now.Second != 1)
                return false;

            return true;
        }
        else
        {
            return true;
        }
    }

    public static void UpdateConfigFileModifiedTime()
    {
        // Call after handling the file so the next check compares against this write time.
        m_configFileModifiedTime = GetConfigFileSaveTime();
    }
}
