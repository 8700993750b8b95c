using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;

namespace milefen.Court.Client.Service.Local
{
    /// <summary>
    /// Uploads the current trial's saved notes (summary record as notesType 2, full transcript
    /// as notesType 1) while the hearing goes on, so the server always has the latest copy.
    /// </summary>
    public class FileUpLoadService
    {
        public int TrialType { get; set; }

        /// <summary>Waits for both uploads; downLoadId, when given, names the server's upload task.</summary>
        public void UploadFile(string downLoadId)
        {
            var trial = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo;
            if (trial == null) return;
            var manager = new TrialNotesManager(trial);
            var service = new BusinessService();
            foreach (var file in new[] { Tuple.Create("2", manager.SummaryFilePath), Tuple.Create("1", manager.TransformFilePath) })
            {
                if (!File.Exists(file.Item2)) continue;
                // The open document holds the file, so a copy is uploaded.
                var copy = Path.Combine(Path.GetDirectoryName(manager.GetTempFile()), "upload_" + Path.GetFileName(file.Item2));
                try
                {
                    File.Copy(file.Item2, copy, true);
                    var map = new Dictionary<string, string>
                    {
                        { "sessionId", trial.TrialSessionId },
                        { "courtId", ConfigurationService.CourtId },
                        { "caseInfoId", trial.CaseInfoId },
                        { "caseNum", trial.CaseNums.ToString() },
                        { "notesType", file.Item1 },
                        { "courtCode", ConfigurationService.CourtCode },
                        { "caseNo", trial.CaseNo },
                        { "caseType", TrialType.ToString() },
                        { "isArchive", false.ToString() }
                    };
                    if (!string.IsNullOrEmpty(downLoadId)) map.Add("downLoadId", downLoadId);
                    var result = service.uploadNotes(map, new[] { copy }).GetAwaiter().GetResult();
                    LogManager.SystemLogger.Debug("自动上传笔录 {0}：{1}", file.Item1, result);
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex, "自动上传笔录失败");
                }
            }
        }
    }
}
