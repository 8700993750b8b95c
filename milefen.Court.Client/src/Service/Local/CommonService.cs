using System.Collections.Generic;
using System.IO;
using System.Linq;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Local
{
    /// <summary>
    /// What the client sends when it shuts down: the hearing's usage report and the trial's
    /// notes (the saved temp copy of the record, the transcript, and their HTML pages). Each call
    /// waits for the server; options carries caseInfoId, caseNums, courtId, courtCode,
    /// trialSessionId and wordCount.
    /// </summary>
    public class CommonService
    {
        private readonly BusinessService businessService = new BusinessService();

        public JObject SendDetailReport(object option)
        {
            var result = businessService.CourtAnalysis(option).GetAwaiter().GetResult();
            LogManager.SystemLogger.Info("庭审数据上报：" + result);
            return result;
        }

        /// <summary>The record (notesType 2) and the transcript (notesType 1), archived.</summary>
        public string UploadNotes(dynamic options)
        {
            TrialNotesManager notes = Notes(options);
            string result = null;
            foreach (var file in new[] { new[] { "1", notes.TransformFilePath }, new[] { "2", notes.GetTempFile() } })
                if (File.Exists(file[1]))
                    result = businessService.UploadNotes(Map(options, file[0], true), new[] { file[1] }).GetAwaiter().GetResult();
            return result;
        }

        /// <summary>The HTML pages of the latest backup of the record (notesType 4) and of the transcript (notesType 3).</summary>
        public string UploadHtmlNotes(dynamic options)
        {
            TrialNotesManager notes = Notes(options);
            var backups = Path.GetDirectoryName(notes.GetBackupsFile());
            var summaryHtml = new DirectoryInfo(backups).GetFiles("*.html").OrderBy(f => f.LastWriteTime).LastOrDefault()?.FullName;
            string result = null;
            foreach (var file in new[] { new[] { "4", summaryHtml }, new[] { "3", Path.ChangeExtension(notes.TransformFilePath, ".html") } })
                if (file[1] != null && File.Exists(file[1]))
                    result = businessService.uploadNotes(Map(options, file[0], false), new[] { file[1] }).GetAwaiter().GetResult();
            return result;
        }

        private static TrialNotesManager Notes(dynamic options) =>
            new TrialNotesManager(new TrialInfoObject { CaseInfoId = (string)options.caseInfoId, CaseNo = (string)options.caseNo, CaseNums = (int)options.caseNums });

        private static Dictionary<string, string> Map(dynamic options, string notesType, bool isArchive) => new Dictionary<string, string>
        {
            { "sessionId", (string)options.trialSessionId },
            { "courtId", (string)options.courtId },
            { "caseInfoId", (string)options.caseInfoId },
            { "caseNum", ((int)options.caseNums).ToString() },
            { "notesType", notesType },
            { "courtCode", (string)options.courtCode },
            { "caseNo", (string)options.caseNo },
            { "transNum", options.wordCount?.ToString() ?? "0" },
            { "isArchive", isArchive.ToString() }
        };
    }
}
