/*
 * Keeps the trial notes current while courtState says the session cannot yet close. If the session
 * has started, it records the minutes since the last upload, copies the summary into a temp file
 * and uploads that copy with the transform file. It then refreshes the memory cache copy of the
 * summary. A second guarded step clears the fuzzy search log at the end.
 */
namespace milefen.Court.Client
{
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using milefen.Court.Client.Core;
    using milefen.Court.Client.Infrastructure;
    using milefen.Court.Client.Service;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    using Process = System.Diagnostics.Process;
    using milefen.Court.Client.Office;
    using Newtonsoft.Json.Converters;
    using SignatureCore;

    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Runs after each save of the record. All work happens only when courtState.CanClose is false,
        /// and any failure is logged rather than thrown.
        /// </summary>
        private async Task CheckCourtClose()
        {
            try
            {
                if (!courtState.CanClose)
                {
                    if (courtState.Status == Service.Entity.CourtState.Started)
                    {
                        string tempNotesFilePath = trialNotesManager.GetTempFile();

                        // 2.开庭进行中，处于开庭状态：更新笔录发送审判管理
                        openCourtTime = (DateTime.Now - dateTimeUploadNow).TotalMinutes;
                        // Reset right after computing the elapsed minutes, so the next upload
                        // measures from this one.
                        dateTimeUploadNow = DateTime.Now;
                        // The upload works from a copy, overwriting any earlier temp file, rather
                        // than from the live summary file.
                        File.Copy(trialNotesManager.SummaryFilePath, Path.GetFullPath(tempNotesFilePath), true);//复制文件

                        await UploadNotes(tempNotesFilePath, trialNotesManager.TransformFilePath);
                    }
                    string memoryFilePath = trialNotesManager.GetMemoryFile();  // 更新笔录到内存cache中
                    File.Copy(trialNotesManager.SummaryFilePath, memoryFilePath, true);
                    // File.Copy keeps the source's write time, so the current time is stamped
                    // explicitly.
                    File.SetLastWriteTime(memoryFilePath, DateTime.Now);
                }
            }
            catch (Exception e)
            {
                LogManager.SystemLogger.Error(e);
            }

            // Runs even when the notes step failed, and its own errors are swallowed.
            try
            {
                // Skipped when trialNotesManager is null, whereas the earlier steps would throw
                // and be logged.
                trialNotesManager?.DeleteFuzzySearchLog();
            }
            catch
            {
                // ignored
            }
        }
    }
}
