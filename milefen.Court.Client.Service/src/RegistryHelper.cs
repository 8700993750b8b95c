using Microsoft.Win32;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// Reads and writes string values under a registry key path (ConfigurationService); Mono keeps
    /// the registry in files under the user's folder.
    /// </summary>
    public static class RegistryHelper
    {
        public static bool IsRegistryExist(RegistryKey root, string subKey, string name)
        {
            using (var key = root.OpenSubKey(subKey))
                return key != null && key.GetValue(name) != null;
        }

        public static string GetRegistryData(RegistryKey root, string subKey, string name)
        {
            using (var key = root.OpenSubKey(subKey))
                return key?.GetValue(name)?.ToString() ?? "";
        }

        public static void SetRegistryData(RegistryKey root, string subKey, string name, string value)
        {
            using (var key = root.CreateSubKey(subKey))
                key.SetValue(name, value ?? "");
        }
    }
}
