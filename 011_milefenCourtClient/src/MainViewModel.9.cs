namespace milefen.Court.Client
{
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.Native;
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Repository;
    using milefen.Court.Client.Core;
    using milefen.Court.Client.Core.Component.Pattern.Strategy;
    using milefen.Court.Client.Core.Component.Periphery.BarcodeReader;
    using milefen.Court.Client.Core.Component.Resource;
    using milefen.Court.Client.Core.Config;
    using milefen.Court.Client.Core.Entity;
    using milefen.Court.Client.Core.Exception;
    using milefen.Court.Client.Core.Net.Tcp;
    using milefen.Court.Client.Core.Properties;
    using milefen.Court.Client.Core.Util;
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
    using milefen.Court.Client.Service.Task;

    using Button = DevExpress.XtraEditors.SimpleButton;
    using Process = System.Diagnostics.Process;
    using milefen.Court.Client.Office.Renderer;
    using milefen.Court.Client.Office.Renderer.Form;
    using milefen.Court.Client.Office;
    using milefen.Court.Client.Office.Component;
    using milefen.Court.Client.Office.Component.Table;
    using milefen.Court.Client.Office.Info;
    using milefen.Court.Client.Office.Util;
    using Newtonsoft.Json.Converters;
    using SignatureCore;
    using DevExpress.XtraRichEdit.Export.OpenDocument;

    [POCOViewModel]
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Runs on close. All work happens only when courtState.CanClose is false, and any failure
        /// is logged rather than thrown, so closing is never blocked.
        /// </summary>
        private async Task CheckCourtClose()
        {
            try
            {
                if (!courtState.CanClose)
                {
                    if (courtState.Status == TrialStatus.TrialInProgress)
                    {
                        string tempNotesFilePath = trialNotesManager.GetTempFile();

                        // 2.开庭进行中，处于开庭状态：更新笔录发送审判管理
                        openCourtTime = (DateTime.Now - dateTimeUploadNow).TotalMinutes;
                        // Resets the upload timestamp, so openCourtTime holds only the minutes
                        // since the previous upload, not since the trial opened.
                        dateTimeUploadNow = DateTime.Now;
                        // Uploads a copy of the summary in a temp file, not the live file, with
                        // overwrite on so an earlier temp copy never makes the copy fail.
                        File.Copy(trialNotesManager.SummaryFilePath, Path.GetFullPath(tempNotesFilePath), true);//复制文件

                        await UploadNotes(tempNotesFilePath, trialNotesManager.TransformFilePath);
                    }
                    // Refreshes the cached copy even when no trial is running, as long as closing
                    // is not yet allowed.
                    string memoryFilePath = trialNotesManager.GetMemoryFile();  // 更新笔录到内存cache中
                    File.Copy(trialNotesManager.SummaryFilePath, memoryFilePath, true);
                    // Stamps the cache with the current time, because File.Copy keeps the source
                    // file's write time.
                    File.SetLastWriteTime(memoryFilePath, DateTime.Now);
                }
            }
            catch (Exception e)
            {
                LogManager.SystemLogger.Error(e);
            }

            // A separate try, so the search log is cleared even when the save or upload above
            // failed. Its errors are dropped without logging.
            try
            {
                trialNotesManager?.DeleteFuzzySearchLog();
            }
            catch
            {
                // ignored
            }
        }
    }
}
