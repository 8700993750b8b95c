using System;
using System.IO;
using milefen.Court.Client.Core;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.Local
{
    /// <summary>
    /// The user's settings. 0/1 switches: PGS 1 inserts partial results live, AutoSave 0 saves
    /// while idle, Merge 0 merges speaker names on Delete, Selection 1 leaves selections in the
    /// live text alone, CopyType 0 allows copying with the mouse, Pattern 1 is the learning mode.
    /// </summary>
    public class SystemSettings
    {
        public int PGS { get; set; } = 1;
        public int AutoSave { get; set; }
        /// <summary>Minutes between two autosaves.</summary>
        public int SaveInterval { get; set; } = 1;
        public int Merge { get; set; }
        public int Selection { get; set; }
        public int CopyType { get; set; }
        public int Pattern { get; set; } = 1;
    }

    /// <summary>Keeps the settings as JSON in TempFile/settings.json.</summary>
    public static class SystemSettingsManage
    {
        private static readonly string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile", "settings.json");

        /// <summary>The saved settings, or the defaults when none are saved or the file cannot be read.</summary>
        public static SystemSettings GetSystemSettings()
        {
            try
            {
                if (File.Exists(configPath))
                    return JsonConvert.DeserializeObject<SystemSettings>(File.ReadAllText(configPath)) ?? new SystemSettings();
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "读取系统设置失败");
            }
            return new SystemSettings();
        }

        public static void SaveSystemSettings(SystemSettings settings)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(configPath));
            File.WriteAllText(configPath, JsonConvert.SerializeObject(settings));
        }
    }
}
