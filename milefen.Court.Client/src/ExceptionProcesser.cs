using System;
using System.IO;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;

namespace milefen.Court.Client
{
    /// <summary>
    /// Keeps the running trial on disk (TempFile/trial.json) so that a client that stopped
    /// abnormally can tell which trial it was in; cleared when the client shuts down normally.
    /// </summary>
    public static class ExceptionProcesser
    {
        private static readonly string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile", "trial.json");

        public static void Save(TrialInfoObject trial)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(trial));
        }

        public static void Clear()
        {
            if (File.Exists(path))
                File.Delete(path);
        }
    }

    /// <summary>The client's life: running, or closing to quit or to restart (the host's commands).</summary>
    public enum AppState
    {
        Running,
        ExitQueued,
        Restarting
    }

    /// <summary>The case the client was launched with.</summary>
    public static class App
    {
        public static CaseInfoObject CaseInfo { get; set; }
    }
}
