/*
 * Part of the main view model for the court trial-notes client. It decides which toolbar commands
 * are enabled from the court state and Word visibility, and runs the client shutdown sequence. It
 * also opens notes documents and routes notifications and replies. Each CanX method combines a
 * courtState flag or StateBase.IsTransforming with wordVisibility, and OnCourtStateChanged makes
 * the bindings re-query all of them. Documents are prepared through trialNotesManager and then
 * opened or saved by publishing messages on the event aggregator. Replies to an external caller go
 * through the SendReplyMessage delegate, which the first AbutmentServiceMessage fills if nothing
 * has set it yet.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Infrastructure.Notify;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Office;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Service.Local;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Service.State;
using milefen.Court.Client.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace milefen.Court.Client
{
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised by SendViewLoadCompleted with a JSON string whose type is "viewLoadStatus" and
        /// whose status is "success" or "error".
        /// </summary>
        public event EventHandler<EventArgs<string>> ViewLoadCompleted;

        #region 模板

        /// <summary>
        /// Records a toolbar operation and shows the template manager modally. A template is
        /// imported only when the dialog returns OK, a template is selected and the court state
        /// allows import.
        /// </summary>
        public void OpenTemplates()
        {
            DataBuryingManager.AddOperationData(OperationType.TemplateLibrary, OperationArea.Toolbar);

            var form = new TemplateManagerView();
            if (DialogResult.OK == form.ShowDialog())
            {
                if (!string.IsNullOrEmpty(form.SelectedTemplate))
                {
                    // Import is checked again here because CanOpenTemplates only requires Word to
                    // be visible, so the template list can be opened in states where importing is
                    // not allowed.
                    if (courtState.CanImport)
                    {
                        DataBuryingManager.AddOperationData(OperationType.ImportTemplate, OperationArea.Toolbar);
                        // isClear true is passed on to the editor as OpenFileMessage.IsClear. The
                        // selected template is only used by OpenFile as the source for recreating
                        // the summary file.
                        OpenFile(form.SelectedTemplate, true);
                    }
                    else
                    {
                        // The new Exception has no message or stack trace, so only the text
                        // describes the problem.
                        ProcessErrorMessageText("当前不支持导入模板", new Exception());
                    }
                }
            }

            // The form is disposed after the dialog returns, whatever its result.
            form.Dispose();
            GC.Collect();
        }

        /// <summary>
        /// Reads FileVersion from the entry assembly's file on disk. ShutDown sends it as the
        /// version field of the detail report.
        /// </summary>
        private string GetCurrentVersion()
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            return fileVersionInfo.FileVersion;
        }
        #endregion

        #region 权限
        /// <summary>
        /// 可以签章
        /// </summary>
        /// <returns></returns>
        public bool CanSign()
        {
            // Unlike the other gates, this one reads Status directly: signing needs a started or
            // paused trial, and any other status disables it.
            return (courtState.Status == CourtState.Started || courtState.Status == CourtState.Paused) && wordVisibility;
        }

        /// <summary>
        /// 可以上传
        /// </summary>
        /// <returns></returns>
        public bool CanUploadFile()
        {
            // Upload, save, save-as-template and export all use this rule. They are blocked while
            // a transcription is running, whatever the court state is.
            return !StateBase.IsTransforming && wordVisibility;
        }

        /// <summary>
        /// 可以开庭
        /// </summary>
        /// <returns></returns>
        public bool CanOpenCourt()
        {
            // The court-state gates delegate to a courtState flag and AND it with wordVisibility,
            // so no editor command is enabled while the Word view is hidden.
            return courtState.CanStart && wordVisibility;
        }

        /// <summary>
        /// 可以暂停
        /// </summary>
        /// <returns></returns>
        public bool CanPauseCourt()
        {
            return courtState.CanPause && wordVisibility;
        }

        /// <summary>
        /// 可以导入
        /// </summary>
        /// <returns></returns>
        public bool CanImport()
        {
            return courtState.CanImport && wordVisibility;
        }

        /// <summary>
        /// 可以保存
        /// </summary>
        /// <returns></returns>
        public bool CanSave()
        {
            return !StateBase.IsTransforming && wordVisibility;
        }

        /// <summary>
        /// 可以另存为模板
        /// </summary>
        /// <returns></returns>
        public bool CanSaveAsTemplate()
        {
            return !StateBase.IsTransforming && wordVisibility;
        }

        /// <summary>
        /// 可以导出
        /// </summary>
        /// <returns></returns>
        public bool CanExport()
        {
            return !StateBase.IsTransforming && wordVisibility;
        }

        /// <summary>
        /// 可以闭庭
        /// </summary>
        /// <returns></returns>
        public bool CanCloseCourt()
        {
            return courtState.CanClose && wordVisibility;
        }

        /// <summary>
        /// 可以转写
        /// </summary>
        /// <returns></returns>
        public bool CanTransform()
        {
            return courtState.CanTransform && wordVisibility;
        }

        /// <summary>
        /// 可以批注
        /// </summary>
        /// <returns></returns>
        public bool CanMark()
        {
            return courtState.CanMark && wordVisibility;
        }

        /// <summary>
        /// 可以重听
        /// </summary>
        /// <returns></returns>
        public bool CanListenBack()
        {
            return courtState.CanListenBack && wordVisibility;
        }

        public bool CanStopTransform()
        {
            // This is the inverse of CanSave: stopping is available only while a transcription is
            // in progress.
            return StateBase.IsTransforming && wordVisibility;
        }

        public bool CanOpenTemplates()
        {
            // The import check happens inside OpenTemplates, not here.
            return wordVisibility;
        }

        /// <summary>
        /// 语音播报状态
        /// </summary>
        public bool Broadcasting
        {
            get { return broadcasting; }
            set
            {
                // Comparing first means PropertyChanged is raised only on a real change.
                if (broadcasting != value)
                {
                    broadcasting = value;
                    RaisePropertyChanged(() => Broadcasting);
                }
            }
        }
        /// <summary>
        /// ShutDown and OnNotification call these delegates without null checks, so the view must
        /// assign them before those methods run.
        /// </summary>
        public Action<bool> ShowOrCloseWaitForm { get; set; }

        public Action<bool, string> ShowOrCloseWarningForm { get; set; }

        public Action<string> SendReplyMessage { get; set; }

        public ApplicationClassWrapper WordApp { get; set; }

        /// <summary>
        /// 关闭程序
        /// </summary>
        /// <returns></returns>
        public bool ShutDown()
        {
            // ShutDown returns false on every path. With no current trial it does nothing at all.
            // The later stages sit in separate try blocks, so a failure in one stage is reported
            // and the following stages still run.
            if (currentTrial == null)
            {
                return false;
            }
            // The wait form stays up through the blocking server calls below. The finally block
            // further down closes it.
            ShowOrCloseWaitForm(true);
            if (broadcasting)
            {
                TtsService.Stop();
            }

            try
            {
                // Transcription is stopped, then the ClientClosed control message is sent before
                // MQClose runs. Any exception in this block is reported and shutdown continues.
                StopTransform();
                var msg = new ControlMessage
                {
                    ControlContent = ControlType.ClientClosed,
                    SystemDescription = screenConfig == null ? string.Empty : screenConfig.SystemName
                };
                ctrlProcesser.Send(msg);
                MQClose();
                FuzzySearchManager.FuzzyMatchNodeUninitialize();
            }
            catch (Exception ex)
            {
                ProcessErrorMessageText("消息队列关闭失败", ex);
            }
            // These options are built once and reused for ending the trial and for both uploads.
            // trialSessionId and sessionId carry the same value, and wordCount is null when no
            // word-count message has been stored.
            var options = new
            {
                appId = appId,
                caseInfoId = currentTrial.CaseInfoId,
                caseNo = currentTrial.CaseNo,
                courtId = courtId,
                courtCode = courtCode,
                trialSessionId = currentTrial.TrialSessionId,
                sessionId = currentTrial.TrialSessionId,
                wordCount = wordCountMessage?.Count,
                caseNums = currentTrial.CaseNums
            };

            try
            {
                // The trial is ended on the server only when the state allows closing. The .Result
                // is taken on a pool thread, and WaitAll blocks here until it finishes; a failure
                // surfaces as an exception caught below.
                if (courtState.CanClose)
                {
                    //闭庭
                    Task.WaitAll(Task.Factory.StartNew(() => {
                        return bussinessService.EndTrialMixAsync(options).Result;
                    }));

                    // Adds the minutes elapsed since dateTimeNow to the learning or skilled
                    // counter, depending on the pattern.
                    GetPartternTime();

                }

                // The handler fills courtTime through the callback and sets TotalKeys,
                // JudgeTransformTime and NoteInfo on the message. These values are read right
                // after Notify returns, so if no handler filled them, courtTime stays empty and ct
                // stays 0.
                string courtTime = string.Empty;
                var cz = new CourtTimeMessage
                {
                    CourtTime = x => { courtTime = x; },
                    IsCloseClient = true
                };
                EventAggregator.Notify(cz);
                double ct = 0;
                TimeSpan courtTimeTimeSpan;
                // For example, "01:30:30" parses to 90.5 minutes, and the report below truncates
                // that to 90. An empty or malformed string leaves 0.
                if (TimeSpan.TryParse(courtTime, out courtTimeTimeSpan))
                {
                    ct = courtTimeTimeSpan.TotalMinutes;
                }


                // courtTime is sent as whole minutes, while useTime is the stopwatch's elapsed
                // minutes as a fractional number.
                var option = new
                {
                    caseInfoId = currentTrial.CaseInfoId,
                    courtId = courtId,
                    courtName = ConfigurationService.CourtName,
                    courtTime = (int)ct,
                    courtCode = ConfigurationService.CourtCode,
                    token = currentTrial?.Token,
                    caseNums = currentTrial?.CaseNums,
                    totalKeys = cz.TotalKeys,
                    useTime = stopwatch.Elapsed.TotalMinutes,
                    version = GetCurrentVersion(),
                    source = "客户端",
                    judgeTransformTime = cz.JudgeTransformTime,
                    noteInfo1 = cz?.NoteInfo?.Item1,
                    noteInfo2 = cz?.NoteInfo?.Item2,
                    noteInfo3 = cz?.NoteInfo?.Item3,
                    soundCardMac = soundCardMac,
                    orgType = "法院"
                };

                Task.WaitAll(Task.Factory.StartNew(() => { return commonService.SendDetailReport(option); }));

            }
            catch (System.Exception ex)
            {
                ProcessErrorMessageText("闭庭失败", ex);
            }


            try
            {
                // Save is requested with the full temp-file path before the close message, so the
                // editor writes its content before the document is closed.
                try
                {
                    //保存文件
                    string path = trialNotesManager.GetTempFile();
                    EventAggregator.Notify(new SaveFileMessage
                    {
                        FilePath = Path.GetFullPath(path)
                    });

                    EventAggregator.Notify(new CloseFileMessage());

                    // The two uploads run one after the other, and logout is called only when the
                    // trial has a token. Exceptions in this inner block are caught and ignored, so
                    // the clearing calls below still run.
                    try
                    {
                        //上传文件
                        Task.WaitAll(Task.Factory.StartNew(() => commonService.UploadNotes(options)));
                        Task.WaitAll(Task.Factory.StartNew(() => commonService.UploadHtmlNotes(options)));

                        //调用logout
                        if (!string.IsNullOrEmpty(currentTrial.Token))
                            bussinessService.Logout(currentTrial.Token);

                    }
                    catch
                    {

                    }

                    // The exception, hot-word and mark managers are cleared only after the save,
                    // close and upload steps have run.
                    ExceptionProcesser.Clear();
                    HotWordManager.Clear();
                    MarksManager.Clear();

                }
                catch (Exception ex)
                {
                    ProcessErrorMessageText("文件上传失败", ex);
                }
            }
            finally
            {
                // Closes the wait form even when the save step throws.
                ShowOrCloseWaitForm(false);
            }

            try
            {
                // The fuzzy-search log is deleted last, after the wait form has closed. Any
                // failure here is ignored.
                trialNotesManager?.DeleteFuzzySearchLog();
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Asks the editor to save without a path, then copies the summary file to filePath,
        /// overwriting any existing file. If the summary file does not exist, nothing is copied and
        /// no error is raised.
        /// </summary>
        private void Export(string filePath)
        {
            EventAggregator.Notify(new SaveFileMessage { });
            if (File.Exists(trialNotesManager.SummaryFilePath))
                File.Copy(trialNotesManager.SummaryFilePath, filePath, true);
        }
        #endregion

        #region RaiseCanExecuteChanged

        /// <summary>
        /// Makes the bindings re-query CanExecute for every command, so any change to courtState,
        /// transcription state or wordVisibility should be followed by a call here.
        /// </summary>
        protected void OnCourtStateChanged()
        {
            this.RaiseCanExecuteChanged(x => x.OpenCourt());
            this.RaiseCanExecuteChanged(x => x.Import());
            this.RaiseCanExecuteChanged(x => x.Export());
            this.RaiseCanExecuteChanged(x => x.ExportTransform());
            this.RaiseCanExecuteChanged(x => x.ExportPdf());
            this.RaiseCanExecuteChanged(x => x.PauseCourt());
            this.RaiseCanExecuteChanged(x => x.CloseCourt());
            this.RaiseCanExecuteChanged(x => x.Transform());
            this.RaiseCanExecuteChanged(x => x.ListenBack());
            this.RaiseCanExecuteChanged(x => x.StopTransform());
            this.RaiseCanExecuteChanged(x => x.Mark());
            this.RaiseCanExecuteChanged(x => x.OpenTemplates());
            this.RaiseCanExecuteChanged(x => x.SaveAsTemplate());
            this.RaiseCanExecuteChanged(x => x.Sign());
            this.RaiseCanExecuteChanged(x => x.UploadFile());
            this.RaiseCanExecuteChanged(x => x.Save());

            // NotifyStateChanged runs on a pool thread, so it may still be running after this
            // method has returned.
            Task.Factory.StartNew(() =>
            {
                NotifyStateChanged();
            });
        }
        #endregion

        /// <summary>
        /// Builds a CourtStateMessage from courtState and currentTrial and fills CourtTime through
        /// a CourtTimeMessage callback. It then adds the status description and sends the message
        /// through csmProcesser. Any failure, including a null currentTrial, is logged and not
        /// rethrown.
        /// </summary>
        private void SendStateChangedMessage()
        {
            try
            {
                var message = new CourtStateMessage
                {
                    Status = courtState.Status,
                    CaseinfoId = currentTrial.CaseInfoId,
                    TrialNum = currentTrial.CaseNums,
                    LastAudioSize = currentTrial.LastAudioSize,
                    CaseName = currentTrial.CaseNo
                };

                EventAggregator.Notify(new CourtTimeMessage
                {
                    CourtTime = x => { message.CourtTime = x; }
                });

                message.CourtStateDescription = GetDescription(courtState.Status);
                csmProcesser.Send(message);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "发送庭审状态消息失败");
            }
        }

        public bool CanEvidence()
        {
            // Evidence depends only on projection-screen mode, not on the court state or Word
            // visibility.
            return StateBase.IsProjectionScreen;
        }

        public string BtnEvidenceText { get; set; }

        public string CaptionText { get; set; }



        public virtual AppState State { get; set; }

        public string TrailInfo
        {
            // Returns an empty string when no trial is loaded.
            get { return currentTrial?.CaseNo ?? ""; }
        }

        public string ErrorText { get; set; }

        public string SuccessText { get; set; }

        /// <summary>
        /// Each of these service properties resolves the service through GetService on every
        /// access.
        /// </summary>
        public IDocumentManagerService DocumentManagerService { get { return this.GetService<IDocumentManagerService>(); } }

        public bool IsWaiting { get; set; }

        public bool IsVisible { get; set; }

        public bool IsPatternVisible { get; set; }

        public bool IsShowNewComment { get; set; }

        public IEventAggregator EventAggregator { get { return this.GetService<IEventAggregator>(); } }

        public IMessageService MessageConsumer { get { return this.GetService<IMessageService>(); } }

        public IOpenFileDialogService OpenFileDialogService { get { return this.GetService<IOpenFileDialogService>(); } }

        public IDialogService DialogService { get { return this.GetService<IDialogService>(); } }

        public IMessageBoxService MessageBoxService { get { return this.GetService<IMessageBoxService>(); } }

        public ISplashScreenService SplashScreenService { get { return this.GetService<ISplashScreenService>(); } }

        public ISaveFileDialogService SaveFileDialogService { get { return this.GetService<ISaveFileDialogService>(); } }

        public IDispatcherService DispatcherService { get { return this.GetService<IDispatcherService>(); } }

        public bool ShowMainView { get; set; }

        public int DowloadProgress { get; private set; }

        public IMicrophoneManager MicrophoneManager => this.GetService<IMicrophoneManager>();

        public bool HaiKangVisible{get;set;}

        public bool ImageCanChange{get;set;}

        public bool WordVisibility { get; set; }

        public string TTSAudioUrl { get; set; }

        #region 内部函数
        /// <summary>
        /// Handles WordLoadFinishMessage. Once Word has loaded, it opens the trial's summary URL if
        /// there is one; otherwise it opens the existing local summary or a new one. The work runs
        /// on the dispatcher, and it needs currentTrial to be set.
        /// </summary>
        private void OpenNotesOnWordLoaded(WordLoadFinishMessage x){
            DispatcherService.BeginInvoke(() => {
                if (!string.IsNullOrEmpty(currentTrial.SummaryUrl))
                {
                    OpenFile(currentTrial.SummaryUrl);
                }
                else
                {
                    OpenFile(null);
                }
            });
        }

        /// <summary>
        /// Closes the current document first. An empty path reuses the existing summary or creates
        /// an empty one, while a non-empty path always recreates the summary from that file. Any
        /// exception ends the method silently, without opening anything.
        /// </summary>
        private void OpenFile(string filePath, bool isClear = false)
        {
            try
            {

                EventAggregator.Notify(new CloseFileMessage());
                if (string.IsNullOrEmpty(filePath))
                {
                    if (!trialNotesManager.Exist())
                    {
                        trialNotesManager.CreateFile(TrialNotesType.Summary, null);
                    }
                }
                else
                {
                    //解决批量导入生成多余json问题
                    trialNotesManager.CreateFile(TrialNotesType.Summary, filePath);
                }

                //是法官时复制默认模板
                if (currentTrial.CaseType
                    && File.Exists(trialNotesManager.SummaryFilePath))
                {
                    // The default file is copied only while CaseType is true and the summary file
                    // exists. Resetting the flag means later OpenFile calls, such as a template
                    // import, do not copy it again.
                    trialNotesManager.CopyDefaultFile();
                    currentTrial.CaseType = false;
                }

                // The editor always opens SummaryFilePath, never filePath directly.
                EventAggregator.Notify(new OpenFileMessage
                {
                    FilePath = trialNotesManager.SummaryFilePath,
                    IsClear = isClear
                });
            }
            catch (System.Exception)
            {
                return;
            }
        }


        private void OnPartternChanged(SystemSettings systemSettings) {
            // The pattern element is visible when Pattern is 1 or when no settings exist; any
            // other value hides it. PropertyChanged is raised by hand because IsPatternVisible is
            // a plain auto-property.
            IsPatternVisible = systemSettings != null ? systemSettings.Pattern == 1 : true;
            RaisePropertyChanged(() => IsPatternVisible);
        }

        private void GetPartternTime()
        {
            // Elapsed minutes go to learningTime only for Pattern 1; null settings or any other
            // value count as skilledTime. For example, a start at 10:00 and a call at 10:45 add
            // 45.
            if (systemSettings != null && systemSettings.Pattern == 1)
            {
                learningTime += (DateTime.Now - dateTimeNow).TotalMinutes;
            }
            else
            {
                skilledTime += (DateTime.Now - dateTimeNow).TotalMinutes;
            }
        }

        /// <summary>
        /// Does nothing unless a reply delegate exists. PushType 0 sends two control-center URLs,
        /// and any other number sends the summary and transcript as base64. A missing or
        /// non-numeric PushType makes int.Parse throw, which is logged, and nothing is sent.
        /// </summary>
        private void SendFilesUrl()
        {
            if (SendReplyMessage != null)
            {
                try
                {
                    //获取推送对接类型 0只推地址 1推文档
                    int type = int.Parse(ConfigurationManager.AppSettings["PushType"]);
                    string courtTime = string.Empty;
                    var cz = new CourtTimeMessage
                    {
                        CourtTime = x => { courtTime = x; },
                        IsCloseClient=true
                    };
                    EventAggregator.Notify(cz);
                    if (type == 0)
                    {
                        // The type=1 URL goes into result and the type=2 URL into recordContent.
                        string recordSourceUrl = ConfigurationService.ControlCenterURL
                                + string.Format("thirdcommon/getNotesByCaseId?caseId={0}&trilNum={1}&type=1"
                                , currentTrial.CaseInfoId, currentTrial.CaseNums);
                        string recordResultUrl = ConfigurationService.ControlCenterURL
                            + string.Format("thirdcommon/getNotesByCaseId?caseId={0}&trilNum={1}&type=2"
                            , currentTrial.CaseInfoId, currentTrial.CaseNums);
                        double ct = 0;
                        TimeSpan courtTimeTimeSpan;
                        if (TimeSpan.TryParse(courtTime, out courtTimeTimeSpan))
                        {
                            ct = courtTimeTimeSpan.TotalMinutes;
                        }

                        // courtTime is sent here as fractional minutes, unlike the truncated int
                        // in the ShutDown report.
                        var fileMsg = new
                        {
                            type = "notes",
                            caseName = caseName,
                            recordContent = recordResultUrl,
                            result = recordSourceUrl,
                            totalWords = cz?.TotalWords,
                            courtTime = ct,
                            fileType = Path.GetExtension(trialNotesManager.SummaryFilePath)
                        };

                        SendReplyMessage(JsonConvert.SerializeObject(fileMsg));
                    }
                    else
                    {
                        //调用推文档服务
                        string path = trialNotesManager.GetTempFile();

                        //拷贝笔记本
                        File.Copy(trialNotesManager.SummaryFilePath, path, true);
                        // Both files are copied to temp paths and read from the copies. The
                        // summary's base64 goes into result and the transcript's into
                        // recordContent, and fileType comes from the temp path's extension.
                        byte[] bytes = System.IO.File.ReadAllBytes(path);
                        string recordResult = Convert.ToBase64String(bytes);
                        //拷贝html
                        string transformPath = trialNotesManager.GetTransformTempFile();
                        File.Copy(trialNotesManager.TransformFilePath, transformPath, true);
                        byte[] transformBytes = System.IO.File.ReadAllBytes(transformPath);
                        string recordSource = Convert.ToBase64String(transformBytes);
                        double ct = 0;
                        TimeSpan courtTimeTimeSpan;
                        if (TimeSpan.TryParse(courtTime, out courtTimeTimeSpan))
                        {
                            ct = courtTimeTimeSpan.TotalMinutes;
                        }

                        var fileMsg = new
                        {
                            type = "notes",
                            caseName = caseName,
                            recordContent = recordSource,
                            result = recordResult,
                            totalWords = cz?.TotalWords,
                            courtTime = ct,
                            fileType = Path.GetExtension(path)
                        };
                        SendReplyMessage(JsonConvert.SerializeObject(fileMsg));
                    }
                }
                catch (Exception e)
                {
                    LogManager.SystemLogger.Error(e, "文件读取出错");
                }
            }
        }


        /// <summary>
        /// Raises ViewLoadCompleted first. MainWindowLoadMessage is published only on success.
        /// </summary>
        private void SendViewLoadCompleted(bool isSuccess = true)
        {
            var msg = new
            {
                type = "viewLoadStatus",
                text = isSuccess ? "窗体加载完成" : "窗体加载失败",
                status = isSuccess ? "success" : "error"
            };
            ViewLoadCompleted?.Invoke(this, new EventArgs<string>
            {
                Data = JsonConvert.SerializeObject(msg)
            });
            if (isSuccess) {
                EventAggregator.Notify(new MainWindowLoadMessage { });
            }
        }

        /// <summary>
        /// Starts the lookup and returns immediately. The async lambda runs in the background, and
        /// any failure is only logged.
        /// </summary>
        private void UploadHYCourtId(string caseData)
        {
            Task.Factory.StartNew(async () =>
            {
                //caseid###xxx&&&courtid####xxx
                try
                {
                    // For example, "caseid###123&&&courtid####45" yields caseid "123" and courtid
                    // "45": the first part is split on three hashes and the second on four. Input
                    // without both parts throws, and the catch below logs it.
                    string caseid = caseData.Split(new[] { "&&&" }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new[] { "###" }, StringSplitOptions.RemoveEmptyEntries)[1];
                    string courtid = caseData.Split(new[] { "&&&" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new[] { "####" }, StringSplitOptions.RemoveEmptyEntries)[1];

                    // CaseInfoId and TrialSessionId both take the parsed case id, but only CourtId
                    // is used for the lookup below.
                    var msg = new NewTrialObjectMessage
                    {
                        CaseInfoId = caseid,
                        CourtId = courtid,
                        TrialSessionId = caseid,
                        Key = screenConfig.SystemName
                    };

                    TrialInfoObject trial;

                    {
                        var jo = await Task.Factory.StartNew(() =>
                        {
                            return TimeOut<JObject>.GetResult(() => bussinessService.GetTDWYCaseNoAsync(msg.CourtId).Result, null);
                        });

                        // A null result is logged and ends processing. A "500" code ends it
                        // without logging.
                        if (jo == null)
                        {
                            LogManager.SystemLogger.Error("获取庭审信息失败");
                            return;
                        }

                        if ((string)jo.SelectToken("code") == "500")
                        {
                            return;
                        }
                        trial = jo.SelectToken("data").ToObject<TrialInfoObject>();
                    }

                    // This runs before currentTrial is replaced below, so the URLs or files it
                    // sends belong to the trial that was current before this lookup.
                    SendFilesUrl();

                    // Trial state is updated and broadcast only when the fetched trial has a case
                    // id.
                    if (!string.IsNullOrEmpty(trial.CaseInfoId))
                    {
                        caseName = trial.CaseNo;
                        currentTrial = trial;
                        // An existing App.CaseInfo is kept. Only an empty one is filled from the
                        // fetched trial.
                        if (App.CaseInfo == null)
                        {
                            App.CaseInfo = new CaseInfoObject
                            {
                                caseid = trial.CaseInfoId,
                                courtId = trial.CourtId,
                                caseNums = trial.CaseNums,
                                token = trial.Token,
                                id = trial.TrialSessionId,
                                caseType = trial.CaseType
                            };
                        }

                        // The channel count is set to 1 before the TrialMessage is published.
                        MicrophoneManager.ChannelCount = 1;
                        EventAggregator.Notify(new TrialMessage
                        {
                            Parameter = trial
                        });
                    }
                }
                catch (System.Exception ex)
                {
                    LogManager.SystemLogger.Error(ex, ex.Message + ex.StackTrace);
                    return;
                }
            }
            );
        }

        /// <summary>
        /// The first non-null delegate wins, and later messages do not replace it.
        /// </summary>
        private void OnAbutmentServiceMessage(AbutmentServiceMessage msg)
        {
            if (SendReplyMessage == null)
            {
                SendReplyMessage = msg.SendReplyMessage;
            }
        }

        /// <summary>
        /// Handling runs on the dispatcher. Success is ignored, and Error reports the text with an
        /// empty exception. Clear and WarningShow both go to the warning form, where IsWarningShow
        /// decides whether it is shown or closed.
        /// </summary>
        private void OnNotification(NotificationMessage msg)
        {
            DispatcherService.BeginInvoke(() => {
                switch (msg.State)
                {
                    case ProcessingState.Message:
                        ProcessMessageText(msg.Text);
                        break;
                    case ProcessingState.Success:
                        break;
                    case ProcessingState.Error:
                        var ex = new Exception();
                        ProcessErrorMessageText(msg.Text, ex);
                        break;
                    case ProcessingState.Clear:
                    case ProcessingState.WarningShow:
                        ShowOrCloseWarningForm(msg.IsWarningShow, msg.Text);
                        break;
                }
            });
        }
        #endregion
    }
}
