using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using milefen.Court.Client.Core;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Abutment;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Service.Local;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Service.State;
using milefen.Court.Client.Views;

namespace milefen.Court.Client
{
    /// <summary>
    /// The view model's state, its commands that hand work to the document view models, and its
    /// joins to the host system, the queue and the in-process messages.
    /// </summary>
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>质证按钮的两种文字：按钮显示点击后执行的操作。</summary>
        private const string OpenEvidence = "开启质证";
        private const string ClosedEvidence = "关闭质证";

        private readonly BusinessService bussinessService = new BusinessService();
        private readonly CommonService commonService = new CommonService();
        private readonly ControlMessageProcessor ctrlProcesser = new ControlMessageProcessor();
        private readonly EvidenceMessageProcessor emProcesser = new EvidenceMessageProcessor();
        private readonly CourtStateMessageProcessor csmProcesser = new CourtStateMessageProcessor();
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();
        /// <summary>
        /// SystemName is null when the Title setting is absent.
        /// </summary>
        private readonly ScreenConfig screenConfig = new ScreenConfig { SystemName = ConfigurationManager.AppSettings["Title"] };
        /// <summary>
        /// Only a setting that parses as a bool and is true turns this on; a missing or unparsable
        /// WordPagesHtml leaves it false.
        /// </summary>
        private readonly bool notesToHtml = bool.TryParse(ConfigurationService.WordPagesHtml, out var toHtml) && toHtml;

        private StateBase courtState = new IdleState();
        private TrialInfoObject currentTrial;
        private CaseInfoObject currentCase;
        private TrialNotesManager trialNotesManager;
        private GetWordCharacterCountMessage wordCountMessage;
        private SystemSettings systemSettings;
        private Dictionary<string, string> micLanguage;
        private string appId = ConfigurationService.AppId;
        private string courtId = ConfigurationService.CourtId;
        private string courtCode = ConfigurationService.CourtCode;
        private string caseName;
        private string sid;
        private string sessionId;
        private string soundCardMac;
        private string ktxxid;
        private string lastStartMessage;
        private int lastTrialSeq;
        private int speechSpeed;
        private bool isNewCourt = true;
        private bool isFirst;
        // The notes editor starts shown (AudioTransformerViewModel.WordVisible); WordVisibleChangedMessage follows its toggles.
        private bool wordVisibility = true;
        private bool wordLoaded;
        private bool broadcasting;
        private bool mqRegistered;
        private bool summaryNoteAvialable = true;
        private bool summaryNoteHasSaved;
        private bool CourtOpLock;
        private double learningTime;
        private double skilledTime;
        private double openCourtTime;
        private DateTime dateTimeNow = DateTime.Now;
        private DateTime dateTimeUploadNow = DateTime.Now;

        public MainViewModel()
        {
            BtnEvidenceText = OpenEvidence;
            systemSettings = SystemSettingsManage.GetSystemSettings();
            // These are static events: they hold a reference to this instance for as long as the
            // handlers stay attached.
            StateBase.PropertyChanged += OnStatePropertyChanged;
            TtsService.BroadcastStarted += OnBroadcastStarted;
            TtsService.BroadcastCompleted += OnBroadcastCompleted;
            MessageReceived.OnProcessControlEvent += ProcessControl;
            MessageReceived.OnCourtControlEvent += CourtControl;

            var events = EventAggregator;
            // Without an aggregator, none of the in-process messages below reach this instance;
            // the static events above still do.
            if (events == null) return;
            events.Subscribe<WordVisibleChangedMessage>(OnWordVisibleChanged);
            events.Subscribe<LearningListenBackMassage>(OnLearningListenBack);
            // The field is replaced before the handler runs, so the handler already sees the new
            // settings.
            events.Subscribe<SystemSettingsChangedMessage>(x => { systemSettings = x.Message; OnSystemSettingsChanged(x); });
            events.Subscribe<KeyboardHookMessage>(OnKeyboardHook);
            events.Subscribe<MicLanguageMessage>(OnMicLanguage);
            events.Subscribe<OpenOrClosedLeftMessage>(OnOpenOrClosedLeft);
            events.Subscribe<ChangeCommentImageMessage>(OnChangeCommentImage);
            events.Subscribe<UploadFileMessage>(OnUploadFile);
            events.Subscribe<AbutmentServiceMessage>(OnAbutmentServiceMessage);
            events.Subscribe<NotificationMessage>(OnNotification);
            events.Subscribe<SummaryNoteAvialableMessage>(x => summaryNoteAvialable = x.IsAvialable);
            // Each save of the record refreshes its memory copy (CheckCourtClose), which 记录恢复 reopens.
            events.Subscribe<SummaryNoteHasSavedMessage>(x => { summaryNoteHasSaved = x.HasSaved; _ = CheckCourtClose(); });
            // Word may be ready before the host has opened a hearing; the record is opened once both are there.
            events.Subscribe<WordLoadFinishMessage>(x =>
            {
                wordLoaded = true;
                if (currentTrial != null) OpenNotesOnWordLoaded(x);
            });
        }

        /// <summary>The main window's handle (text), for the host's replies.</summary>
        public string FormHandle { get; set; }

        #region 命令

        public void Transform()
        {
            // Only a failure is reported; a successful start shows nothing.
            EventAggregator.Notify(new TransformMessage
            {
                IsStart = true,
                CallBack = ok => { if (!ok) ProcessErrorMessageText("开始转写失败", new Exception("TransformMessage")); }
            });
        }

        public void StopTransform()
        {
            EventAggregator.Notify(new TransformMessage { IsStart = false });
        }

        public void Mark()
        {
            EventAggregator.Notify(new MarkMessage());
        }

        public void ListenBack()
        {
            EventAggregator.Notify(new ListenBackMessage { IsWordBookMark = true });
        }

        /// <summary>Opens a Word file as the record.</summary>
        public void Import()
        {
            using (var dialog = new OpenFileDialog { Filter = "Word 文档|*.docx;*.doc", Multiselect = false })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    OpenFile(dialog.FileName, true);
            }
        }

        /// <summary>Saves a copy of the record where the user chooses.</summary>
        public void Export()
        {
            DataBuryingManager.AddOperationData(OperationType.ExportSummaryNote, OperationArea.File);
            // With no hearing loaded, the file name falls back to 笔录.docx.
            using (var dialog = new SaveFileDialog { Filter = "Word 文档|*.docx", FileName = (currentTrial?.CaseNo ?? "笔录") + ".docx" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    Export(dialog.FileName);
            }
        }

        /// <summary>Saves a copy of the full transcript where the user chooses.</summary>
        public void ExportTransform()
        {
            DataBuryingManager.AddOperationData(OperationType.ExportSummaryNote, OperationArea.File);
            using (var dialog = new SaveFileDialog { Filter = "RTF 文档|*.rtf", FileName = (currentTrial?.CaseNo ?? "笔录") + ".rtf" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                // The save is asked for before the copy, so the copy takes the document as it
                // stands.
                EventAggregator.Notify(new SaveFileMessage());
                // When there is no transcript file yet, nothing is copied and no message is shown.
                // Overwriting is allowed because the save dialog has already asked about an
                // existing file.
                if (File.Exists(trialNotesManager.TransformFilePath))
                    File.Copy(trialNotesManager.TransformFilePath, dialog.FileName, true);
            }
        }

        /// <summary>Saves the record as a PDF where the user chooses.</summary>
        public void ExportPdf()
        {
            DataBuryingManager.AddOperationData(OperationType.ExportSummaryNote, OperationArea.File);
            using (var dialog = new SaveFileDialog { Filter = "PDF 文档|*.pdf", FileName = (currentTrial?.CaseNo ?? "笔录") + ".pdf" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                EventAggregator.Notify(new SaveFileMessage());
                // GetFullPath resolves a relative SummaryFilePath against the current directory
                // before the path leaves this class.
                EventAggregator.Notify(new SaveAsHtmlMessage { WordSourcePath = Path.GetFullPath(trialNotesManager.SummaryFilePath), PDfFilePath = dialog.FileName });
            }
        }

        public bool CanExportTransform() => CanExport();

        public bool CanExportPdf() => CanExport();

        /// <summary>Adds the record to the templates under a name the user gives (TempFile/Templates).</summary>
        public void SaveAsTemplate()
        {
            DataBuryingManager.AddOperationData(OperationType.SaveTemplate, OperationArea.Template);
            using (var dialog = new SaveFileDialog { Filter = "Word 文档|*.docx", Title = "另存为模板" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                // Only the file name is kept. The chosen folder is ignored, because the template
                // goes to the template store.
                var name = Path.GetFileNameWithoutExtension(dialog.FileName);
                var temp = trialNotesManager.GetTempFile();
                // The record is exported to a temp file first, so the record as currently edited
                // is what gets validated and copied.
                Export(Path.GetFullPath(temp));
                var error = TemplateManager.Validate(name, temp);
                // A null or empty result means the template is accepted; any other text is the
                // reason for rejecting it.
                if (!string.IsNullOrEmpty(error))
                {
                    ProcessErrorMessageText(error, new Exception(error));
                    return;
                }
                TemplateManager.CopyFrom(name, temp);
                ProcessMessageText("模板保存成功");
            }
        }

        /// <summary>The signing window; the signatures go into the record (SignMessage).</summary>
        public void Sign()
        {
            DataBuryingManager.AddOperationData(OperationType.Sign, OperationArea.Court);
            using (var view = new SignView())
                view.ShowDialog();
        }

        public async Task UploadFile()
        {
            await btnUploadClick_Click(this, EventArgs.Empty);
        }

        /// <summary>Projects the transcript to the big screen, or stops.</summary>
        public void ProjectionScreen()
        {
            DataBuryingManager.AddOperationData(OperationType.ProjectionScreen, OperationArea.ProjectionScreen);
            StateBase.IsProjectionScreen = !StateBase.IsProjectionScreen;
            // The evidence button's availability depends on projection, so it is re-evaluated
            // after every toggle.
            this.RaiseCanExecuteChanged(x => x.SendBtnEvidence());
        }

        private async Task SaveFile()
        {
            DataBuryingManager.AddOperationData(OperationType.Save, OperationArea.File);
            // An exception from the save comes through the await, and in that case the success
            // text is not shown.
            await Task.Run(() => EventAggregator.Notify(new SaveFileMessage()));
            ProcessMessageText("保存成功");
        }

        #endregion

        #region 一键拉起

        /// <summary>Opens the trial on the server (isFirst: may end a session open elsewhere and try once more).</summary>
        private async Task Login(dynamic options, bool isFirst)
        {
            this.isFirst = isFirst;
            // options is dynamic, so a missing or non-numeric caseType fails only at run time,
            // here.
            TrialTypeManager.Current.TrialType = (int)options.caseType;
            await OnekeyPullUpHandler(options);
        }

        /// <summary>The launched hearing is loaded: state, views, transcript and (when Word is ready) the record.</summary>
        private void Init()
        {
            // The argument is true only when this is not a new court.
            courtState = courtState.Load(!isNewCourt);
            OnCourtStateChanged();
            OnPartternChanged(systemSettings);
            EventAggregator.Notify(new TrialMessage { Parameter = currentTrial });
            EventAggregator.Notify(new DoInitializationMessage());
            EventAggregator.Notify(new OpenTransformFileMessage { FilePath = trialNotesManager.TransformFilePath });
            // This is the other order of the pair handled by the WordLoadFinishMessage handler:
            // Word finished loading before the hearing did.
            if (wordLoaded) OpenNotesOnWordLoaded(new WordLoadFinishMessage());
            // The court's microphones (speaker names) for the transcription; the missing microphone view filled them.
            Task.Run(async () =>
            {
                // Neither task is awaited, so Init returns before the lists arrive. A failed parse
                // leaves the microphones as they were, and errors are only logged.
                try { if (Microphone.TryParse(await bussinessService.GetMicrPhoneInfo(courtId), out IList<Microphone> mics)) MicrophoneManager.Refresh(mics); }
                catch (Exception ex) { LogManager.SystemLogger.Error(ex, "话筒列表获取失败"); }
            });
            // The server's templates, for the template dialog (TempFile/Templates).
            Task.Run(async () =>
            {
                try { TemplateManager.DownloadTemplates(await bussinessService.GetTemplates()); }
                catch (Exception ex) { LogManager.SystemLogger.Error(ex, "模板列表获取失败"); }
            });
        }

        /// <summary>Ends the Word process a previous run left behind.</summary>
        private void KillProcess()
        {
            var id = WordProcessManager.GetProcessId();
            if (id == null) return;
            try
            {
                // GetProcessById throws when the process is already gone. That is the expected
                // case, so it is logged at Info.
                Process.GetProcessById(id.Value).Kill();
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Info("上次的 Word 进程已结束：" + ex.Message);
            }
            // The stored id is cleared whether or not the kill succeeded, so a stale id is never
            // tried again.
            WordProcessManager.Clear();
        }

        /// <summary>The window caption for the court and case.</summary>
        private void GetDocumentTitle(string courtId)
        {
            // The parameter, not the field, supplies the id. For example, court name 一庭, id C01
            // and case X give "一庭(C01) X".
            CaptionText = $"{ConfigurationService.CourtName}({courtId}) {caseName}";
            RaisePropertyChanged(() => CaptionText);
        }

        private void WriteLogToServer(string level, string text)
        {
            // The case fields come from whatever Temp_LogEntity last held; logTime is local time.
            var entity = new WriteLogToServerEntity
            {
                courtId = courtId,
                logLevel = level,
                logContent = text,
                caseName = Temp_LogEntity.caseName,
                caseId = Temp_LogEntity.caseId,
                soundCardMac = Temp_LogEntity.soundCardMac,
                conferenceId = Temp_LogEntity.conferenceId,
                logTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            // The upload is not awaited, and a failure is only logged locally.
            Task.Run(() =>
            {
                try { bussinessService.WriteLogToServer(entity); }
                catch (Exception ex) { LogManager.SystemLogger.Error(ex, "日志上传失败"); }
            });
        }

        /// <summary>The host's hearing commands: open, adjourn, reopen, close, start or stop transcription.</summary>
        private void CourtControl(object sender, CourtControlEventArgs e)
        {
            // The host passes its reply action as sender. With any other sender, reply is null and
            // every callback does nothing.
            var reply = sender as Action<WsCourtOpRes>;
            // Each reply echoes the control type it answers.
            Action<OpStatusType, string> callBack = (status, msg) => reply?.Invoke(new WsCourtOpRes(status, msg, new WsCourtControlResEntity(e.ControlCourtType)));
            switch (e.ControlCourtType)
            {
                case ControlCourtType.Begin:
                case ControlCourtType.Recovery:
                    // Begin and Recovery both open the court. MessageType is reset before the
                    // operation, and the reply is sent only after the dispatched operation runs.
                    DispatcherService.BeginInvoke(async () => { StateBase.MessageType = 0; await OpenCourt_Inner(callBack); });
                    break;
                case ControlCourtType.Suspend:
                    DispatcherService.BeginInvoke(async () => { StateBase.MessageType = 0; await PauseCourt_Inner(callBack); });
                    break;
                case ControlCourtType.End:
                    // End is not dispatched: CloseCourt runs on the thread that raised the event.
                    CloseCourt(callBack);
                    break;
                case ControlCourtType.Transform:
                    // Success is reported as soon as the request is sent. A later start failure
                    // reaches only the local error text, not the host.
                    DispatcherService.BeginInvoke(() => { Transform(); callBack(OpStatusType.成功, "执行成功"); });
                    break;
                case ControlCourtType.StopTransform:
                    DispatcherService.BeginInvoke(() => { StopTransform(); callBack(OpStatusType.成功, "执行成功"); });
                    break;
                default:
                    // Any other control type is refused with GuaranteeReject.
                    callBack(OpStatusType.GuaranteeReject, "抱歉，此功能暂未开放");
                    break;
            }
        }

        #endregion

        #region 消息队列

        /// <summary>Connects to the queue (MQHost) with the client's control, evidence and court-state channels.</summary>
        private void MQConnection()
        {
            // The processors are registered once per instance; a later call only reopens the
            // connection.
            if (!mqRegistered)
            {
                MessageConsumer.RegisterProcesser<ControlMessage>(courtId, ctrlProcesser);
                MessageConsumer.RegisterProcesser<EvidenceMessage>(courtId, emProcesser);
                MessageConsumer.RegisterProcesser<CourtStateMessage>(courtId, csmProcesser);
                mqRegistered = true;
            }
            MessageConsumer.Open(ConfigurationService.MQHost);
        }

        private void MQClose()
        {
            MessageConsumer.Close();
        }

        #endregion

        /// <summary>
        /// Success text is both logged and shown; the error variant below does the same with the
        /// exception.
        /// </summary>
        private void ProcessMessageText(string text)
        {
            LogManager.SystemLogger.Info(text);
            SuccessText = text;
            RaisePropertyChanged(() => SuccessText);
        }

        private void ProcessErrorMessageText(string text, Exception ex)
        {
            LogManager.SystemLogger.Error(ex, text);
            ErrorText = text;
            RaisePropertyChanged(() => ErrorText);
        }

        private static string GetDescription(Enum value) => EnumHelper.GetDescription(value);
    }

    /// <summary>The hearing the host launched, for the log lines sent to the server.</summary>
    internal static class Temp_LogEntity
    {
        /// <summary>
        /// These are process-wide values, and caseId stays 0 until it is set.
        /// </summary>
        public static string caseName;
        public static string soundCardMac;
        public static string conferenceId;
        public static int caseId;
    }

    /// <summary>This system's name as the host and the big screen know it (setting Title).</summary>
    internal class ScreenConfig
    {
        public string SystemName { get; set; }
    }
}
