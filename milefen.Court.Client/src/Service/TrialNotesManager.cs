using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Local;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// The notes of one trial on this machine (TempFile/Notes/{court}/{case}_{trial}/): the summary
    /// record (Word), the full transcript (Transform/, RTF) and their temp, backup and memory copies.
    /// The static part asks the server for the notes and audio of a trial.
    /// </summary>
    public class TrialNotesManager
    {
        private static readonly string notesRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile", "Notes");
        private static readonly string defaultTemplate = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile", "Templates", "默认模板.docx");
        private static TrialNotesManager current;
        private readonly string folder;

        /// <summary>Template the host gives with a launch; used while the trial's record is created.</summary>
        public static string TemplateUrl { get; set; }

        public TrialNotesManager(TrialInfoObject trial)
        {
            folder = GetFolder(trial);
            SummaryFilePath = Path.Combine(folder, "Summary.docx");
            TransformFilePath = Path.Combine(folder, "Transform", "Transform.rtf");
            Directory.CreateDirectory(Path.GetDirectoryName(TransformFilePath));
            current = this;
        }

        public string SummaryFilePath { get; }

        public string TransformFilePath { get; }

        public bool Exist() => File.Exists(SummaryFilePath);

        /// <summary>
        /// Makes the record (or the transcript) from a file or URL; without one, from the host's
        /// template, else the default template when the client has one, else as an empty document.
        /// </summary>
        public void CreateFile(TrialNotesType type, string sourcePath)
        {
            var target = type == TrialNotesType.Transform ? TransformFilePath : SummaryFilePath;
            var source = !string.IsNullOrEmpty(sourcePath) ? sourcePath : !string.IsNullOrEmpty(TemplateUrl) ? TemplateUrl : File.Exists(defaultTemplate) ? defaultTemplate : null;
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            if (string.IsNullOrEmpty(source))
            {
                File.Create(target).Dispose();
                return;
            }
            if (Uri.TryCreate(source, UriKind.Absolute, out var uri) && !uri.IsFile)
            {
                using (var client = new WebClient())
                    client.DownloadFile(uri, target);
            }
            else if (!string.Equals(Path.GetFullPath(source), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(source, target, true);
            }
        }

        /// <summary>The default template (TempFile/Templates/默认模板.docx) replaces the record.</summary>
        public void CopyDefaultFile()
        {
            if (File.Exists(defaultTemplate))
                File.Copy(defaultTemplate, SummaryFilePath, true);
        }

        public string GetTempFile() => InFolder("Temp", "Summary" + Path.GetExtension(SummaryFilePath));

        public string GetTransformTempFile() => InFolder("Temp", "Transform" + Path.GetExtension(TransformFilePath));

        public string GetBackupsFile() => InFolder("Backups", "Summary_" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(SummaryFilePath));

        public string GetMemoryFile() => InFolder("Memory", Path.GetFileName(SummaryFilePath));

        public void DeleteFuzzySearchLog()
        {
            if (File.Exists(FuzzySearchManager.LogPath))
                File.Delete(FuzzySearchManager.LogPath);
        }

        /// <summary>Keeps the record's XML (autosave) beside the memory copy of the current trial.</summary>
        public static void SaveMemoryXmlFile(string xml)
        {
            var path = current != null ? current.InFolder("Memory", "Summary.xml") : Path.Combine(notesRoot, "Summary.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, xml ?? string.Empty);
        }

        /// <summary>Deletes the trial's local record (Summary) or transcript (Transform).</summary>
        public static void Clear(TrialNotesType type, TrialInfoObject trial)
        {
            var manager = new TrialNotesManager(trial);
            var path = type == TrialNotesType.Transform ? manager.TransformFilePath : manager.SummaryFilePath;
            if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>
        /// The server's latest file of a trial: the summary record, the full transcript, or (type
        /// null) the hearing's audio. Gives (url, size), or null when the server has none.
        /// </summary>
        public static async Task<Tuple<string, int>> GetNote(string courtId, TrialNotesType? type, TrialInfoObject trial)
        {
            var notesType = type == null ? "0" : type == TrialNotesType.Transform ? "1" : "2";
            var result = await new BusinessService().QueryNotes(new
            {
                courtId,
                caseInfoId = trial.CaseInfoId,
                caseNums = trial.CaseNums,
                trialSessionId = trial.TrialSessionId,
                notesType
            });
            var note = (result?["data"] as JArray)?
                .Where(x => (string)x["notesType"] == notesType && !string.IsNullOrEmpty((string)x["url"]))
                .LastOrDefault();
            if (note == null)
            {
                LogManager.SystemLogger.Info($"未找到笔录：caseInfoId={trial.CaseInfoId} notesType={notesType}");
                return null;
            }
            return Tuple.Create((string)note["url"], note["size"]?.Value<int>() ?? 0);
        }

        private static string GetFolder(TrialInfoObject trial)
        {
            var name = string.Join("_", (trial.CaseInfoId ?? trial.CaseNo ?? "case").Split(Path.GetInvalidFileNameChars()));
            return Path.Combine(notesRoot, ConfigurationService.CourtId ?? string.Empty, name + "_" + trial.CaseNums);
        }

        private string InFolder(string sub, string name)
        {
            var dir = Path.Combine(folder, sub);
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }
    }
}
