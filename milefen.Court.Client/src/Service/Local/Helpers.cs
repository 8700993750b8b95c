using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Local
{
    /// <summary>Runs a call with a time limit (Timeout, 10 s by default).</summary>
    public static class TimeOut<T>
    {
        public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(10);

        /// <summary>The call's result, or defaultValue when it fails or does not end in time.</summary>
        public static T GetResult(Func<T> func, T defaultValue)
        {
            var task = Task.Run(func);
            try
            {
                return task.Wait(Timeout) ? task.Result : defaultValue;
            }
            catch (AggregateException ex)
            {
                LogManager.SystemLogger.Error(ex.InnerException ?? ex, "调用失败");
                return defaultValue;
            }
        }
    }

    /// <summary>The language of each of the court's microphones (mic id → MicLanguageType name).</summary>
    public static class DefaultMicLanguageManager
    {
        /// <summary>From the court's microphone list: a microphone's "language" when it has one, mandarin otherwise.</summary>
        public static async Task<Dictionary<string, string>> GetDefaultLanguage(string courtId)
        {
            var mics = await new BusinessService().GetMicrPhoneInfo(courtId);
            return mics.OfType<JObject>()
                .Where(m => !string.IsNullOrEmpty((string)m["micId"]))
                .GroupBy(m => (string)m["micId"])
                .ToDictionary(g => g.Key, g => (string)g.First()["language"] ?? MicLanguageType.mandarin.ToString());
        }
    }

    /// <summary>The fuzzy search of the record: its log of searches, dropped with the trial.</summary>
    public static class FuzzySearchManager
    {
        public static string LogPath { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile", "FuzzySearch.log");

        /// <summary>Ends the searches of this trial: the log is removed.</summary>
        public static void FuzzyMatchNodeUninitialize()
        {
            if (File.Exists(LogPath))
                File.Delete(LogPath);
        }
    }

    /// <summary>What the two notes are called in the menus: the summary record and the full transcript.</summary>
    public class SummaryName
    {
        public string SummaryNoteName { get; set; }
        public string TransformNoteName { get; set; }
    }

    /// <summary>The notes' names, from the settings SummaryNoteName / TransformNoteName.</summary>
    public static class SummaryNameManager
    {
        public static SummaryName GetSummaryName()
        {
            var settings = System.Configuration.ConfigurationManager.AppSettings;
            return new SummaryName
            {
                SummaryNoteName = settings["SummaryNoteName"] ?? "摘要笔录",
                TransformNoteName = settings["TransformNoteName"] ?? "全文笔录"
            };
        }
    }
}
