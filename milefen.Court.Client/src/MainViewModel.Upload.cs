/*
 * Handles the trial-notes side of the main view model: spoken broadcasts, saving the notes as
 * HTML, and uploading the record to the business service. A manual upload first collects word
 * counts through the event aggregator and exports the notes to the temp file. UploadNotes then
 * sends the full transcript and the summary as two uploadNotes calls that share one parameter map
 * and differ in notesType and transNum. When HTML paging is on, a separate WordToHtml process is
 * started on a backup copy before those uploads, and SaveAsHtml uploads HTML versions with
 * notesType 4 and 3.
 */
using DevExpress.Mvvm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using milefen.Court.Client.Core;
using milefen.Court.Client.Infrastructure;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Service.Local;

namespace milefen.Court.Client
{
    /// <summary>
    /// 主界面ViewModel
    /// </summary>
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// 播报
        /// </summary>
        /// <param name="type"></param>
        public async void Broadcast(BroadcastType type)
        {
            var text = BroadcastManager.GetText(type);
            text = text.Replace("长", "涨");
            TtsService.Play(text);
            // The speed is set after Play has been called, scaled by 6553 (a speechSpeed of 5
            // gives 32765); any exception from SetSpeed is swallowed.
            try
            {
                // 应用保存的速度
                TtsService.SetSpeed(speechSpeed * 6553);
            }
            catch
            {
            }
        }

        public async Task SaveAsHtml()
        {
            var filePath = trialNotesManager.GetBackupsFile();
            // The temp file overwrites the backup file, so subscribers to SaveAsHtmlMessage get
            // the backup path as the summary source, not the temp path.
            File.Copy(Path.GetFullPath(trialNotesManager.GetTempFile()), filePath, true);

            EventAggregator.Notify(new Messages.SaveAsHtmlMessage()
            {
                SummarySourcePath = filePath,
                TransformSourcePath=trialNotesManager.TransformFilePath,  
                SummaryFilePath = trialNotesManager.SummaryFilePath
            });
         
            // The HTML paths come from swapping the extension, e.g. C:\a\notes.docx becomes
            // C:\a\notes.html; the upload below reads the files at these paths.
            var summaryHtmlPath = Path.ChangeExtension(filePath, ".html");
           var transformHtmlPath= Path.ChangeExtension(trialNotesManager.TransformFilePath, ".html");
            //上传html文件
            var HtmlUploadHttpResult=await UploadHtmlNotes(summaryHtmlPath, transformHtmlPath );

        }
        /// <summary>
        /// Fire-and-forget wrapper around SaveFile; callers get no task to await.
        /// </summary>
        public async void Save()
        {
            await SaveFile();
        }
        #region 笔录上传


        public async Task btnUploadClick_Click(object sender, EventArgs e)
        {
            DataBuryingManager.AddOperationData(OperationType.Click, OperationArea.笔录上传);
            ShowOrCloseWaitForm(true);
            try
            {
                // The message is kept in a field and read after Notify; its Count and FullCount
                // become transNum for the summary and full uploads.
                wordCountMessage = new Messages.GetWordCharacterCountMessage();
                EventAggregator.Notify(wordCountMessage);
                var filePath = trialNotesManager.GetTempFile();
                // Exporting writes the current notes to the temp file before its size is logged and
                // the file is uploaded; a failure there is reported as a failed upload.
                Export(Path.GetFullPath(filePath));
                LogManager.SystemLogger.Info(string.Format("手动上传笔录字数：{0}，摘要笔录路径：{1}=={2}，文件大小：{3}", wordCountMessage?.Count, filePath,Path.GetFullPath(filePath), new FileInfo(filePath).Length));
                // Success is reported whenever UploadNotes completes without throwing; its
                // returned string is not examined here.
                await UploadNotes(filePath, trialNotesManager.TransformFilePath, wordCountMessage, false);
                ProcessMessageText("上传成功");
                filePath = null;
            }
            catch (Exception ex)
            {
                ProcessErrorMessageText("上传失败", ex);
            }
            finally
            {
                // The wait form is closed on both the success and the failure path.
                ShowOrCloseWaitForm(false);
            }
        }
        #endregion


        /// <summary>
        /// 上传数据
        /// </summary>
        /// <param name="summaryPath"></param>
        /// <param name="isArchive"></param>
        /// <param name="transformPath"></param>
        public async Task<string> UploadNotes(string summaryPath, string transformPath, Messages.GetWordCharacterCountMessage msg = null, bool isArchive = false)
        {
            // WordPaging: the record is also saved page by page as HTML, with the opening marks on their pages.
            if (notesToHtml) StartWordToHtml(summaryPath);
            // The upload work is handed to EasyOp.TryDoAsync together with 3, and whatever that
            // call yields is the method's result.
            var result = await EasyOp.TryDoAsync(async () =>
            {
                var tempPath = Path.Combine(Path.GetDirectoryName(transformPath), "upload_" + Path.GetFileName(transformPath));

                var sessionId = "";
                if (!String.IsNullOrEmpty(currentTrial.TrialSessionId))
                    sessionId = currentTrial.TrialSessionId;
                // If the transform file is missing or cannot be copied, the original transform
                // path is uploaded instead.
                if (File.Exists(transformPath))
                {
                    try
                    {
                        File.Copy(transformPath, tempPath, true);
                    }
                    catch (Exception e)
                    {
                        LogManager.SystemLogger.Error(e);
                        tempPath = transformPath;
                    }
                }
                else
                {
                    tempPath = transformPath;
                }

                // The summary falls back to the transform upload file for a missing file, an
                // unavailable summary component, or an unsaved summary, checked in that order; in
                // each of these cases both uploads send the same file.
                if (!File.Exists(summaryPath))
                {
                    LogManager.SystemLogger.Debug("摘要笔录文件不存在，使用原始笔录上传");
                    summaryPath = tempPath;
                }
                else if (!summaryNoteAvialable)
                {
                    LogManager.SystemLogger.Debug("摘要笔录组件不可用，使用原始笔录上传");
                    summaryPath = tempPath;
                }
                else if (!summaryNoteHasSaved)
                {
                    LogManager.SystemLogger.Debug("摘要笔录未能保存成功，使用原始笔录上传");
                    summaryPath = tempPath;
                }
                // The first upload is the full transcript, sent with notesType 1.
                var unUploadedFiles = new string[]
                {

                    tempPath
                };

                var map = new Dictionary<string, string>();
                map.Add("sessionId", currentTrial.TrialSessionId);
                map.Add("courtId", courtId);
                map.Add("caseInfoId", currentTrial.CaseInfoId);
                map.Add("caseNum", currentTrial.CaseNums.ToString());
                map.Add("notesType", "1");
                map.Add("courtCode", courtCode);
                map.Add("caseNo", currentTrial.CaseNo);
                map.Add("courtName", ConfigurationService.CourtName);
                // Booleans are sent through ToString, so a true flag goes out as "True".
                map.Add("wordToHtmlFlag", notesToHtml.ToString());
                map.Add("time", openCourtTime.ToString());
                map.Add("isArchive", isArchive.ToString());
                if (msg != null)
                    map.Add("transNum", msg.FullCount.ToString());

                var fullResult = await bussinessService.uploadNotes(map, unUploadedFiles);
                // An empty full-upload result is only logged; the summary upload still runs.
                if (String.IsNullOrEmpty(fullResult))
                    LogManager.SystemLogger.Info("全文上传失败！");


                unUploadedFiles = new string[]
                {
                    summaryPath
                };

                // The indexer is used because Add would throw on an existing key; all other
                // entries carry over from the full upload.
                map["notesType"] = "2";
                if (msg != null)
                    map["transNum"] = msg.Count.ToString();
                var summaryResult = await bussinessService.uploadNotes(map, unUploadedFiles);
                if (String.IsNullOrEmpty(summaryResult))
                    LogManager.SystemLogger.Info("摘要上传失败！");


                // Only the summary result is returned; the full result serves solely for the log
                // line.
                return summaryResult;
            }, 3);
            return result;

        }

        /// <summary>
        /// Starts milefen.Court.Client.WordToHtml from beside the client on a copy of the record in TempFile/Backups/ (where it reads
        /// its page files back), with the opening marks and the page count the notes view hands out
        /// (SpeakMarkMessage); it uploads each page's HTML with the marks on that page, then ends.
        /// </summary>
        private void StartWordToHtml(string summaryPath)
        {
            try
            {
                var marks = new Messages.SpeakMarkMessage();
                EventAggregator.Notify(marks);
                // The copy sits under the application's TempFile\Backups folder and takes the file
                // name of the backup file, e.g. notes.docx ends up at
                // <base>\TempFile\Backups\notes.docx.
                var backup = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile", "Backups", Path.GetFileName(trialNotesManager.GetBackupsFile()));
                // The folder is created first so that File.Copy does not fail on a missing
                // directory.
                Directory.CreateDirectory(Path.GetDirectoryName(backup));
                File.Copy(summaryPath, backup, true);
                // milefen.Court.Client.WordToHtml puts every run of letters and digits in quotes itself, so its option goes without quotes.
                var option = JsonConvert.SerializeObject(new
                {
                    caseId = currentTrial.CaseInfoId,
                    trialNum = currentTrial.CaseNums,
                    type = 2,
                    openmarkList = marks.OpenMarkList.Cast<dynamic>().Select(m => new { mark = m.item, page = m.loc, beginTime = m.beginTimeInventor })
                }).Replace("\"", "");
                // The arguments are the quoted option, the control center URL, the Word page count
                // and the quoted backup path; the process is started without waiting for it to
                // end.
                Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "milefen.Court.Client.WordToHtml.exe"),
                    $"\"{option}\" {ConfigurationService.ControlCenterURL} {marks.WordPagesCount} \"{backup}\"") { UseShellExecute = false });
            }
            catch (Exception ex)
            {
                // A failure to start is logged and not rethrown, so the uploads in UploadNotes go
                // ahead.
                LogManager.SystemLogger.Error(ex, "分页笔录导出启动失败");
            }
        }



        /// <summary>
        /// Forwards a JSON case description to the business service; empty input returns at once,
        /// and both parse errors and service errors are caught and logged.
        /// </summary>
        public async void UploadHyCourtId(string caseData)
        {
            try
            {
                if (string.IsNullOrEmpty(caseData)) return;
                LogManager.SystemLogger.Info(caseData);
                dynamic json = JObject.Parse(caseData);
                // Only courtId comes from this view model; every other field is read by name from
                // the parsed JSON.
                var result = await bussinessService.UploadHYCourtId(new
                {
                    courtId = courtId,
                    courtNo = json.courtNo,
                    courtName = json.courtName,
                    courtRoom = json.courtRoom,
                    caseName = json.caseName,
                    caseNo = json.caseNo,
                });
                LogManager.SystemLogger.Info(result.ToString());
            }
            catch (Exception e)
            {
                LogManager.SystemLogger.Error(e, "上传华宇CourtId失败！");
            }
        }



        /// <summary>
        /// Uploads the summary HTML with notesType 4 and then the transform HTML with notesType 3,
        /// using a smaller map than UploadNotes (no caseNo, time or flags).
        /// </summary>
        public  async  Task<string> UploadHtmlNotes(string summaryHtmlPath,string transformHtmlPath)
        {
            var unUploadedFiles = new string[]
            {
            summaryHtmlPath
            };
             var sessionId = "";
            if (!String.IsNullOrEmpty(currentTrial.TrialSessionId))
                sessionId = currentTrial.TrialSessionId;

            var map = new Dictionary<string, string>();
            map.Add("sessionId", currentTrial.TrialSessionId);
            map.Add("courtId", courtId);
            map.Add("caseInfoId", currentTrial.CaseInfoId);
            map.Add("caseNum", currentTrial.CaseNums.ToString());
            map.Add("notesType", "4");
            map.Add("courtCode", courtCode);
          
            // This first result is not returned; the caller receives only the result of the
            // transform HTML upload.
            var summaryresult = await bussinessService.uploadNotes(map, unUploadedFiles);
          

            unUploadedFiles = new string[]
            {
               transformHtmlPath
            };

            // Only notesType changes between the two uploads, so both send the same session, court
            // and case fields.
            map["notesType"] = "3";
            return await bussinessService.uploadNotes(map, unUploadedFiles);
        }




    }
}
