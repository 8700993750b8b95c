using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CommonTools
{
    /// <summary>INI section names; the suffix tells the section (a = autoUpdate, u = author).</summary>
    public static class AllSections
    {
        public const string autoUpdate_a = "autoUpdate";
        public const string author_u = "author";
    }

    /// <summary>INI key names, suffixed like their sections.</summary>
    public static class AllKeys
    {
        public const string a_updateIp = "updateIp";
        public const string u_licenseId = "licenseId";
        public const string u_remark = "remark";
    }

    /// <summary>The client's INI settings file (UTF-8, "[section]" and "key=value" lines) beside the program.</summary>
    public static class IniRelations
    {
        public static readonly string IniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini");
        private static readonly object locker = new object();

        /// <summary>The value, or "" when the file, section or key is missing.</summary>
        public static string getValueBySecKey(string section, string key)
        {
            lock (locker)
            {
                var lines = Read();
                int i = Find(lines, section, key);
                return i < 0 ? "" : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
            }
        }

        /// <summary>Sets the value, adding the key (and section) when missing.</summary>
        public static void setValueBySecKey(string section, string key, string value)
        {
            lock (locker)
            {
                var lines = Read();
                int i = Find(lines, section, key);
                string line = key + "=" + (value ?? "").Replace("\r", " ").Replace("\n", " ");
                if (i >= 0) lines[i] = line;
                else
                {
                    int s = lines.FindIndex(l => l.Trim() == "[" + section + "]");
                    if (s < 0) { lines.Add("[" + section + "]"); lines.Add(line); }
                    else lines.Insert(s + 1, line);
                }
                File.WriteAllLines(IniPath, lines, new UTF8Encoding(false));
            }
        }

        private static List<string> Read()
        {
            return File.Exists(IniPath) ? new List<string>(File.ReadAllLines(IniPath, Encoding.UTF8)) : new List<string>();
        }

        private static int Find(List<string> lines, string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string l = lines[i].Trim();
                if (l.StartsWith("[")) inSection = l == "[" + section + "]";
                else if (inSection && l.Contains("=") && l.Substring(0, l.IndexOf('=')).Trim() == key) return i;
            }
            return -1;
        }
    }
}
