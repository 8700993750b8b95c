using System;
using System.IO;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// Keeps the case's hot words (comma-joined text) in TempFile/hotwords.txt, like MarksManager
    /// keeps the marks.
    /// </summary>
    public class HotWordManager
    {
        private static readonly string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile/hotwords.txt");

        /// <summary>The saved hot words, or an empty string when none are saved.</summary>
        public static string GetHotText()
        {
            return File.Exists(configPath) ? File.ReadAllText(configPath) : string.Empty;
        }

        public static void SaveToFile(string hotText)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(configPath));
            File.WriteAllText(configPath, hotText ?? string.Empty);
        }

        public static void Clear()
        {
            if (File.Exists(configPath))
            {
                File.Delete(configPath);
            }
        }
    }
}
