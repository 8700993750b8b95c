/*
 * Drives the hearing transcript view. Speech-recognition messages arrive through registered
 * message processors, are optionally translated per microphone language, and are written to two
 * places: the summary document, through a summary manager, and the end of the full-text rich-edit
 * control, with time bookmarks. The host must call InitDocument before SetEditContol and
 * InitFullEditControl, because the summary manager and the subscriptions dereference editControl
 * and fullEditControl. Three timers, a keyboard worker task and many event-aggregator handlers
 * share flags such as StateBase.IsTransforming, isSaved and editSeconds. Saving, marking,
 * listening back, comments and court-state replies all go through the document manager, the audio
 * player or SendReplyMessage.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Infrastructure.Notify;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Office;
using milefen.Court.Client.Office.Model;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Abutment;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Local;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Service.State;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Diagnostics;
using DevExpress.XtraRichEdit;
using Keys = System.Windows.Forms.Keys;
using Timer = System.Threading.Timer;
using SignMessage = milefen.Court.Client.Messages.SignMessage;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// Handlers run on thread-pool tasks, timer threads and the UI thread. Control updates are
    /// moved to the UI thread through dispatcherService, Invoke_Func or a control's own
    /// BeginInvoke.
    /// </summary>
    [POCOViewModel]
    public class AudioTransformerViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Assigned by SetEditContol. It receives Mark, RemoveMark and Play calls with audio
        /// positions parsed from bookmark names, and raises PositionChanged as playback moves.
        /// </summary>
        private NAudioPlayerControl audioPlayerControl;
        /// <summary>
        /// Read from the login principal at construction and replaced by each TrialMessage. Its
        /// CaseNo goes into outgoing replies, and its LastAudioSize offsets the positions written
        /// into full-text bookmarks.
        /// </summary>
        private TrialInfoObject currentTrial;
        private readonly IEventAggregator eventAggregator;
        private readonly IMessageService messageConsumer;
        private readonly IDispatcherService dispatcherService;
        private readonly IMessageBoxService messageBoxService;
        private readonly IMicrophoneManager microphoneManager;
        private readonly ISplashScreenService splashScreenService;
        private const string TransformMark = "TransformMark";
        private const string TransformPauseMark = "TransformPauseMark";
        private const string punctuationRegEx = @"^[。；，：“”（）、？《》]*";
        /// <summary>
        /// These captions both register the document context-menu handlers in InitDocument and
        /// toggle their visibility in ProcessState, so registration and toggling must use the same
        /// constant.
        /// </summary>
        private const string TransformMenu = "插入转写";
        private const string StopTransformMenu = "停止转写";
        private const string MarkMenu = "标记";
        private const string CancelMark = "取消标记";
        private const string ListenBackMenu = "回听";
        private const string AddToHotwords = "加入个性化词汇";
        /// <summary>
        /// Polled by InternetChecked every five seconds; a false return is the only condition that
        /// produces the network warning.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(int Description, int ReservedValue);
        /// <summary>
        /// Static, so it is shared by every instance of this view model. Each newly queued edit key
        /// sets it once, and the keyboard worker wakes to take one key per signal.
        /// </summary>
        private static AutoResetEvent autoResetEvent = new AutoResetEvent(false);
        private TimeSpan duration;
        private TimeSpan beginSave;                             //自动保存时间
        /// <summary>
        /// Counts seconds since the last editing key. IncreaseDuration increments it and the
        /// keyboard hook resets it to 0. Once it exceeds 8 and AutoSave is 0, every tick calls
        /// SaveFile, whose own isSaved gate keeps the saves apart.
        /// </summary>
        private int editSeconds = 0;                    //自动保存_开始计时
        /// <summary>
        /// Last paragraph count seen by the sendFullText timer. A full-text push happens only when
        /// the live count differs from it, for example going from 10 paragraphs to 11 sends once
        /// and then stays quiet.
        /// </summary>
        private int count = 0;
        /// <summary>
        /// Latch flags, so that the network and sound-card warnings are announced once per change
        /// rather than on every tick. Every handled speak message resets the sound-card flag.
        /// </summary>
        private bool isShowWarning = false;
        private bool isShowScardWarning = false;
        /// <summary>
        /// The latest state from StateChangedMessage. It is null until the first one arrives; until
        /// then duration never grows, StateDescription is empty and ProcessState does nothing.
        /// </summary>
        private StateBase currentState;
        /// <summary>
        /// 法院ID
        /// </summary>
        private string courtId;
        /// <summary>
        /// 判断是否已保存
        /// </summary>
        private bool isSaved;
        /// <summary>
        /// 法官转写时长
        /// </summary>
        private int judgeTransformTime;
        /// <summary>
        /// 总击键数
        /// </summary>
        private int totalKeys;
        /// <summary>
        /// 业务服务
        /// </summary>
        private BusinessService businessService;
        /// <summary>
        /// 转写消息处理器
        /// </summary>
        private SpeakMessageProcessor smProcesser;
        /// <summary>
        /// 批注消息处理器
        /// </summary>
        private CommentMessageProcesser cmProcesser;
        /// <summary>
        /// 批注返回消息处理器
        /// </summary>
        private CommentReturnMessageProcesser crmProcesser;
        /// <summary>
        /// 开庭标记消息处理器
        /// </summary>
        private MarkSpeakMessageProcesser msmProcesser;
        /// <summary>
        /// 与声卡服务的连接关闭消息处理器
        /// </summary>
        private SoundCardWebSocketCloseMessageProcesser scwscmProcesser;

        /// <summary>
        /// MQ全文回传消息处理器
        /// </summary>
        private NoteReturnMessageProcessor nrtmProcessor;

        /// <summary>
        /// MQ全文回传消息请求处理器
        /// </summary>
        private NoteRequestMessageProcessor nrqmProcessor;
        /// <summary>
        /// 摘要笔录管理
        /// </summary>
        private SummaryManager summaryManager;
        /// <summary>
        /// 定时向上大屏发送消息
        /// </summary>
        private Timer sendScreenTask;
        /// <summary>
        /// 全文定时发送任务
        /// </summary>
        private Timer sendFullText;
        /// <summary>
        /// 摘要高频率文本发送任务
        /// </summary>
        private Timer sendHighText;
        /// <summary>
        /// 网络连接状态检测
        /// </summary>
        private Timer internetChecked;
        /// <summary>
        /// 系统设置
        /// </summary>
        private SystemSettings settings;
        /// <summary>
        /// 键盘消息队列
        /// </summary>
        private ConcurrentQueue<Keys> KeysQueue;
        /// <summary>
        /// 键盘命令处理
        /// </summary>
        private Task ProcessKeyboardTask;
        /// <summary>
        /// 流程方式&当庭重修
        /// </summary>
        private string tsType;
        /// <summary>
        /// 链路监控地址
        /// </summary>
        private string MonitorUrl;
        /// <summary>
        /// 是否开启链路监控
        /// </summary>
        private bool isMonitor;
        /// <summary>
        /// Payload serialized for the full-link monitor. The org and ap entries are fixed at
        /// construction, and mo is pointed at monitorIndex before each serialization in the speak
        /// handler.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> monitorData = new Dictionary<string, Dictionary<string, string>>();
        private Dictionary<string, string> monitorOrganization = new Dictionary<string, string>();
        private Dictionary<string, string> monitorApplication = new Dictionary<string, string>();
        private Dictionary<string, string> monitorIndex = new Dictionary<string, string>();

        /// <summary>
        /// 常规方法开启转写流程
        /// </summary>
        private bool isInitWord = false;
        /// <summary>
        /// 转写语言类型
        /// </summary>
        private Dictionary<string, string> micLanguage;

        private WordControl editControl;
        private RichEditControl fullEditControl;
        private TransformContentManager transformContentManager;
        /// <summary>
        /// Comments received but not yet placed in the document. MarkButtonClick inserts an entry,
        /// sends it back, moves it into commentsAddList and removes it here.
        /// </summary>
        private List<CommentMessage> commentsList = new List<CommentMessage>();
        private List<CommentMessage> commentsAddList = new List<CommentMessage>();
        /// <summary>
        /// Mark strings already recorded, used to ignore repeated MarkSpeakMessage deliveries of
        /// the same mark.
        /// </summary>
        private List<string> listMarkSpeak = new List<string>();
        /// <summary>
        /// Holds anonymous entries of mark, page and begin time. The same instance is handed by
        /// reference to SpeakMarkMessage requesters, so they see later additions.
        /// </summary>
        private ObservableCollection<Object> collectionMarkSpeak = new ObservableCollection<Object>();
        #endregion
        /// <summary>
        /// Resolves services, reads configuration, starts the keyboard worker, registers the
        /// message processors and starts three timers. Construction throws if the CloudSync or
        /// FullLinkSwitch settings are missing, if FullLinkSwitch is not a boolean literal, or if
        /// the host has no IPv4 address.
        /// </summary>
        public AudioTransformerViewModel()
        {
            eventAggregator = this.GetService<IEventAggregator>();
            messageConsumer = this.GetService<IMessageService>();
            dispatcherService = this.GetService<IDispatcherService>();
            messageBoxService = this.GetService<IMessageBoxService>();
            microphoneManager = this.GetService<IMicrophoneManager>();
            splashScreenService = this.GetService<ISplashScreenService>();
            //是否启用WebSocket推送
            isNewCloudSync = ConfigurationManager.AppSettings["CloudSync"].Equals("1");
            //流程方式&当庭重修
            tsType = ConfigurationManager.AppSettings["tsType"];
            //启动链路监控
            MonitorUrl = ConfigurationManager.AppSettings["FullLinkPath"];
            // bool.Parse accepts only "True" or "False" in any letter case; any other value stops
            // construction with a FormatException.
            isMonitor = bool.Parse(ConfigurationManager.AppSettings["FullLinkSwitch"]);
            transformContentManager = new TransformContentManager(messageConsumer);
            businessService = new BusinessService();
            KeysQueue = new ConcurrentQueue<Keys>();
            // A long-running consumer that never exits. It blocks on the shared event, takes at
            // most one key per signal and runs ProcessKeyboard away from the keyboard hook's
            // thread, so document calls do not stall the hook.
            ProcessKeyboardTask = Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    try
                    {
                        autoResetEvent.WaitOne();
                        // F24 is preset as the "nothing to process" value. When the queue is
                        // empty, TryDequeue overwrites it with the default Keys value, which
                        // matches no branch in ProcessKeyboard, so nothing happens either way.
                        var key = Keys.F24;
                        KeysQueue.TryDequeue(out key);
                        if (key != Keys.F24)
                        {
                            ProcessKeyboard(key);
                        }
                    }
                    catch { }
                }
            });
            //转写消息处理器
            smProcesser = new SpeakMessageProcessor();
            //批注消息处理器
            cmProcesser = new CommentMessageProcesser();
            //批注返回消息处理器
            crmProcesser = new CommentReturnMessageProcesser();
            //开庭标记消息处理器
            msmProcesser = new MarkSpeakMessageProcesser();
            //与声卡服务的连接关闭消息处理器
            scwscmProcesser = new SoundCardWebSocketCloseMessageProcesser();
            //MQ全文回传消息处理
            nrtmProcessor = new NoteReturnMessageProcessor();
            //MQ全文回传消息请求处理
            nrqmProcessor = new NoteRequestMessageProcessor();

            // The court id is the topic for the speak, mark and sound-card processors and is also
            // the uid in the monitor payload. monitorOrganization keeps the value read here even
            // if CourtIdInitMessage later changes courtId.
            courtId = ConfigurationService.CourtId;
            currentTrial = (System.Threading.Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo;

            monitorOrganization = new Dictionary<string, string>();
            monitorApplication = new Dictionary<string, string>();
            monitorIndex = new Dictionary<string, string>();
            monitorOrganization.Add("uid", courtId);
            monitorApplication.Add("name", "ts");
            monitorApplication.Add("type", tsType);
            IPAddress[] ipAddressInfo = Dns.GetHostAddresses(Dns.GetHostName());
            // First throws InvalidOperationException when the host has no IPv4 address, so
            // construction requires one. With several IPv4 addresses, the first one listed is
            // reported to the monitor.
            IPAddress ipAddress = ipAddressInfo.First(x => x.AddressFamily == AddressFamily.InterNetwork);
            monitorApplication.Add("ip", ipAddress.ToString());
            monitorIndex.Add("tg", "ast2");

            // Only org and ap are set here; the per-message mo entry is added in the speak
            // handler.
            monitorData.Add("org", monitorOrganization);
            monitorData.Add("ap", monitorApplication);

            //注册处理器
            messageConsumer.RegisterProcesser<SpeakMessage>(courtId, smProcesser);
            messageConsumer.RegisterProcesser<MarkSpeakMessage>(courtId, msmProcesser);
            // The sound-card close processor listens on the court topic, alongside the mark processor.
            messageConsumer.RegisterProcesser<SoundCardWebSocketCloseMessage>(courtId, scwscmProcesser);
            // The host's launch names the court (its xyId); the court-topic processors follow it, as the other views' do.
            eventAggregator.Subscribe<CourtIdInitMessage>(x =>
            {
                // A repeated id changes nothing. A new id registers the same three processor
                // instances again under it; the registrations under the old id are not removed
                // here.
                if (x.CourtId == courtId) return;
                courtId = x.CourtId;
                messageConsumer.RegisterProcesser<SpeakMessage>(courtId, smProcesser);
                messageConsumer.RegisterProcesser<MarkSpeakMessage>(courtId, msmProcesser);
                messageConsumer.RegisterProcesser<SoundCardWebSocketCloseMessage>(courtId, scwscmProcesser);
            });
            // Both comment processors listen on the same screen topic and message type. Only
            // cmProcesser's event is handled here, while crmProcesser is used in MarkButtonClick
            // to send the inserted comment back.
            messageConsumer.RegisterProcesser<CommentMessage>(ConfigurationService.ScreenTopic, cmProcesser);
            messageConsumer.RegisterProcesser<CommentMessage>(ConfigurationService.ScreenTopic, crmProcesser);
            // Requests and replies for the full note share the newer screen topic. A request
            // raises NrqmProcessor_MessageRecieved, which answers through nrtmProcessor.
            messageConsumer.RegisterProcesser<RequestNoteInfo>(ConfigurationService.ScreenTopicNew, nrqmProcessor);
            messageConsumer.RegisterProcesser<NoteInfo>(ConfigurationService.ScreenTopicNew, nrtmProcessor);

            cmProcesser.MessageRecieved += CmProcesser_MessageRecieved;
            msmProcesser.MessageRecieved += MsmProcesser_MessageRecieved;
            scwscmProcesser.MessageRecieved += ScwscmProcesser_MessageRecieved;

            nrqmProcessor.MessageRecieved += NrqmProcessor_MessageRecieved;

            // 监听批注xml变化
            Service.Abutment.MessageReceived.PropertyChanged += DocumentXmlReceived_PropertyChanged;

            #region 监控mq解包数据
            //开启全链路监控
            try
            {
                // The static IsAlreadyStart keeps a monitor that is already running from being
                // started a second time. Turning the switch off stops a monitor that is running,
                // and a failure here is logged without stopping construction.
                if (isMonitor && !MonitorService.IsAlreadyStart)
                {
                    MonitorService.Start(MonitorUrl);
                    LogManager.SystemLogger.Info("全链路监控已开启！");
                }
                else if (!isMonitor && MonitorService.IsAlreadyStart)
                {
                    MonitorService.stop();
                    LogManager.SystemLogger.Info("全链路监控已关闭！");
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error($"MQ链路监控消息处理失败！", ex);
            }
            #endregion
            // Each speak message is handled on its own task, so several messages can be processed
            // at the same time and finish in a different order than they arrived.
            smProcesser.MessageRecieved += (s, e) =>
            {
                // 异步处理
                Task.Factory.StartNew(() =>
                {
                    // With monitoring on and a non-empty Uk, one record tagged bg is cached before
                    // processing and one tagged ed after it. This gives the monitor both ends of
                    // this message's handling.
                    if (!string.IsNullOrEmpty(e.Data.Uk) && isMonitor)
                    {
                        monitorIndex["ac"] = "bg";
                        // DateTime ticks are 100 ns. The difference between now and the epoch
                        // converted to local time, divided by 10000, is therefore a millisecond
                        // timestamp. monitorIndex is the same dictionary for all concurrent tasks
                        // and is overwritten on each call.
                        monitorIndex["t"] = ((DateTime.Now.Ticks - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0)).Ticks) / 10000).ToString();
                        monitorIndex["uk"] = e.Data.Uk;
                        monitorData["mo"] = monitorIndex;
                        var monitor = JsonConvert.SerializeObject(monitorData);
                        MonitorService.CacheData(monitor);
                    }
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    // The microphone is matched by MicId among the available ones, and the display
                    // name falls back to a placeholder. For example, no match gives 待定, and a
                    // match with an empty Name and Seq 3 gives 待定3.
                    var mic = microphoneManager.GetAvaliavle().Where(x => x.MicId == e.Data.MicroId).FirstOrDefault();
                    var micName = mic == null ? "待定" : string.IsNullOrEmpty(mic.Name) ? "待定" + mic.Seq : mic.Name;
                    // Text is used only when no microphone matched or the matched one is in one of
                    // the four unmuted states. Muted microphones still count toward judge time
                    // further down.
                    if (mic == null || (mic.State == MicrophoneState.NoMute_InUse || mic.State == MicrophoneState.NoMute_NotUse || mic.State == MicrophoneState.NoMute_InWeakUse || mic.State == MicrophoneState.NoMute_InWarningUse))
                    {
                        try
                        {
                            // Summary insertion happens only while transcription is on; the
                            // full-text append further down does not check this flag.
                            if (StateBase.IsTransforming)
                            {
                                try
                                {
                                    if (micLanguage != null)
                                    {
                                        // Looks up this microphone's language by MicId. When mic
                                        // is null this throws inside the try, so the text stays
                                        // untranslated. A microphone with no entry yields a
                                        // default pair whose null Value matches neither language.
                                        var micFirstOrDefault = micLanguage.Where(y => y.Key == mic.MicId).FirstOrDefault();
                                        if (micFirstOrDefault.Value == MicLanguageType.uygur.ToString())
                                        {
                                            // The translation reply is split at square brackets
                                            // and the first non-empty piece is kept; for example
                                            // "[abc]" becomes "abc". The result replaces the
                                            // message text before it reaches the summary manager.
                                            var transString = businessService.TransMicLanguage(new { text = e.Data.Text, type = "ugcn" });
                                            transString = transString.Split(new[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
                                            e.Data.Text = transString;
                                        }
                                        else if (micFirstOrDefault.Value == MicLanguageType.english.ToString())
                                        {
                                            var transString = businessService.TransMicLanguage(new { text = e.Data.Text, type = "encn" });
                                            transString = transString.Split(new[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
                                            // A leading ASCII period becomes the Chinese full
                                            // stop, for example ".OK" becomes "。OK". Any exception
                                            // in this block leaves the current text in place.
                                            if (transString.Length > 0 && transString[0] == '.')
                                            {
                                                transString = "。" + transString.Substring(1);
                                            }
                                            e.Data.Text = transString;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                // The manager receives the display name and the whole message,
                                // whatever its Pgs value. The logged elapsed time covers
                                // translation plus insertion and is followed by Pgs and the text.
                                summaryManager.ProcessSpeakMessage(micName, e.Data);
                                stopwatch.Stop();
                                LogManager.ElapsedTimeLogger.Info(stopwatch.Elapsed + "：" + e.Data.Pgs + "-" + e.Data.Text);
                            }
                        }
                        catch (WordOperationTimeOutException ex)
                        {
                            LogManager.SystemLogger.Error(ex, "word插入转写操作超时！");
                            var info = "ChsIME";
                            Process[] ps = Process.GetProcessesByName(info);
                            foreach (var item in ps)
                            {
                                item.Kill();
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.SystemLogger.Error(ex, $"摘要笔录插入失败：summaryManager == null:{summaryManager == null}");
                        }
                        // Only a Pgs value of 1 reaches the full-text control and the reply
                        // channel; other values update the summary alone.
                        if (e.Data.Pgs == 1)
                        {
                            // The append is posted to the full-text control's UI thread, and
                            // InsertFullTranformText posts its AppendText to that thread again.
                            fullEditControl.BeginInvoke(new MethodInvoker(() =>
                            {
                                InsertFullTranformText(micName, e.Data.Text, e.Data.BeginTime);
                            }));
                            // Forwarding runs on a separate task because SendSpeakMessage sleeps
                            // 500 ms before sending. isSend comes from the first
                            // AbutmentServiceMessage and stays false until one arrives.
                            Task.Factory.StartNew(() =>
                            {
                                try
                                {
                                    if(isSend)SendSpeakMessage(e.Data.Text, e.Data.BeginTime, micName, e.Data.MicroId);
                                }
                                catch (Exception ex)
                                {
                                    LogManager.SystemLogger.Error(ex, "pgs=1实时结果发送失败！");
                                }
                            });
                        }
                    }
                    // Judge time is added for every Pgs 1 message, whether or not the microphone
                    // was muted or transcription was on.
                    if (e.Data.Pgs == 1)
                    {
                        CalculateJudgeTransformTime(mic, e.Data);
                    }
                    //关闭链路监控
                    if (!string.IsNullOrEmpty(e.Data.Uk) && isMonitor)
                    {
                        monitorIndex["ac"] = "ed";
                        monitorIndex["t"] = ((DateTime.Now.Ticks - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0)).Ticks) / 10000).ToString();
                        monitorIndex["uk"] = e.Data.Uk;
                        monitorData["mo"] = monitorIndex;
                        var monitor = JsonConvert.SerializeObject(monitorData);
                        MonitorService.CacheData(monitor);
                    }
                    // A speak message shows the sound-card link is delivering, so the warning flag
                    // is reset and a clearing notification is sent each time.
                    isShowScardWarning = false;
                    eventAggregator.Notify(new NotificationMessage { State = ProcessingState.Clear, IsWarningShow = isShowScardWarning });
                });
            };
            // Every 2000 ms from start, while projecting, this pushes the full summary text once
            // per change in paragraph count. Because dueTime is 0, the first ticks can run before
            // editControl is set; they then fail into the empty catch.
            sendFullText = new Timer(s =>
            {
                try
                {
                    if (!StateBase.IsProjectionScreen) return;

                    var paraCount = editControl.DocumentManager.GetParagraphsCount();
                    if (count != paraCount)
                    {
                        count = paraCount;
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                summaryManager?.SendFullTransformerMessage();
                            }
                            catch
                            {
                            }
                        });
                    }
                }
                catch
                {

                }
            }, null, 0, 2000);
            // Every 5 s, while projecting and not transcribing, this resends the high-frequency
            // paragraph with a null argument. Errors are swallowed at both levels.
            sendHighText = new Timer(s =>
            {
                try
                {
                    if (StateBase.IsProjectionScreen)
                    {
                        if (!StateBase.IsTransforming)
                        {
                            try
                            {
                                summaryManager?.SendHighFrequencyParagraphMessage(null);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {

                }
            }, null, 0, 5 * 1000);

            // Checks connectivity on a task every 5 s. The flag makes a warning go out only when
            // the connection is first lost, and a clearing notification only when it first comes
            // back.
            internetChecked = new Timer(s =>
            {
                try
                {
                    Task.Factory.StartNew(() =>
                    {
                        var message = InternetChecked();
                        if (!string.IsNullOrEmpty(message) && !isShowWarning)
                        {
                            isShowWarning = true;
                            eventAggregator.Notify(new NotificationMessage { Text = message, State = ProcessingState.Clear, IsWarningShow = isShowWarning });
                        }
                        else if (string.IsNullOrEmpty(message) && isShowWarning)
                        {
                            isShowWarning = false;
                            eventAggregator.Notify(new NotificationMessage { State = ProcessingState.Clear, IsWarningShow = isShowWarning });
                        }
                    });
                }
                catch
                {

                }
            }, null, 0, 5 * 1000);

            // Both spans start at zero; duration grows only in states that allow it, while
            // beginSave advances on every tick.
            duration = new TimeSpan();
            beginSave = new TimeSpan();                         //自动保存开始时间
            WordVisible = true;
            // The settings may be null. SetEditContol then chooses PgsSummaryManager,
            // ProcessKeyboard applies the Merge 0 branch, and SaveFile waits 60 s.
            // IncreaseDuration's auto-save check throws instead and only logs.
            settings = SystemSettingsManage.GetSystemSettings();
            // These assignments replace the field initializers, so this instance starts with empty
            // comment lists, an empty Comments collection and an empty mark record.
            commentsList = new List<CommentMessage>();
            commentsAddList = new List<CommentMessage>();
            Comments = new ObservableCollection<CommentMessage>();
            listMarkSpeak = new List<string>();
            collectionMarkSpeak = new ObservableCollection<object>();
        }
        /// <summary>
        /// mq全文请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NrqmProcessor_MessageRecieved(object sender, EventArgs<RequestNoteInfo> e)
        {
            try
            {
                // Replies only when CloudSync was "1" at construction.
                if (!isNewCloudSync) return;
                // The reply echoes the request's ClientTag and carries the summary document's full
                // text as read at this moment.
                NoteInfo noteInfo = new NoteInfo()
                {
                    ClientTag = e.Data.ClientTag,
                    NoteText = editControl.DocumentManager.GetFullTransformerTextNew2()
                };
                nrtmProcessor.Send(noteInfo);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error("MQ全文请求消息处理发送失败！", ex);
            }
        }
        /// <summary>
        /// 计算法官转写时长
        /// </summary>
        /// <param name="mic"></param>
        /// <param name="msg"></param>
        private void CalculateJudgeTransformTime(Microphone mic, SpeakMessage msg)
        {
            Task.Factory.StartNew(() =>
             {
                 try
                 {
                     // Only microphones of Type 1 count. For example, BeginTime 3000 and EndTime
                     // 7500 add 4500. CourtTimeMessage later divides the total by 60, and a null
                     // mic adds nothing.
                     if (mic != null && mic.Type == 1)
                     {
                         var times = msg.EndTime - msg.BeginTime;
                         judgeTransformTime += times;
                     }
                 }
                 catch (Exception ex)
                 {
                     LogManager.SystemLogger.Error(ex);
                 }
             });
        }

        /// <summary>
        /// WebSocket与声卡服务连接关闭处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScwscmProcesser_MessageRecieved(object sender, EventArgs<SoundCardWebSocketCloseMessage> e)
        {
            // Shows the sound-card warning once; the next handled speak message resets the flag
            // and clears it.
            if (!isShowScardWarning)
            {
                isShowScardWarning = true;
                var message = "声卡服务异常，请联系管理员！";
                eventAggregator.Notify(new NotificationMessage { Text = message, State = ProcessingState.Clear, IsWarningShow = isShowScardWarning });
            }
        }

        private void MsmProcesser_MessageRecieved(object sender, EventArgs<MarkSpeakMessage> e)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Each distinct mark string is recorded once. A repeat delivery returns before
                    // anything is added to listMarkSpeak or collectionMarkSpeak.
                    if (listMarkSpeak.Contains(e.Data.Mark))
                    {
                        return;
                    }
                    listMarkSpeak.Add(e.Data.Mark);
                    // The page is read when the message arrives, so it reflects where the
                    // transform mark sits in the document now. The message's begin time is stored
                    // alongside it.
                    var itemLoc = new { item = e.Data.Mark, loc = editControl.DocumentManager.GetPageAtTransformMark(), beginTimeInventor = e.Data.BeginTime };
                    this.collectionMarkSpeak.Add(itemLoc);
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex, "开庭标记信息处理失败！");
                }
            });
        }

        /// <summary>
        /// 处理保存到批注文件成功信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmProcesser_MessageRecieved(object sender, EventArgs<CommentMessage> e)
        {
            Task.Factory.StartNew(() =>
             {
                 try
                 {
                     // The whole incoming comment message is serialized to the log before it is
                     // classified.
                     LogManager.SystemLogger.Error(JsonConvert.SerializeObject(e.Data));
                     // A new comment is queued, and then MarkButtonClick(0) inserts the oldest
                     // queued one. That is this comment only when the queue was empty. A
                     // zero-length comment that is neither deleted nor modified is ignored.
                     if (!e.Data.IsDeleted && e.Data.CommmentLength != 0 && !e.Data.IsModified)
                     {
                         //Comment只有添加以及被删除了3种状态
                         commentsList.Add(e.Data);
                         MarkButtonClick(0);
                         eventAggregator.Notify(new ChangeCommentImageMessage());
                     }
                     else if (e.Data.IsDeleted)
                     {
                         // All four paragraph and font coordinates must match. A match in the
                         // pending list means the comment never reached the document. Otherwise
                         // the comment is removed from the document by its last content and
                         // removed from commentsAddList.
                         bool isOnlyDelete=true;
                         foreach (var item in commentsList)
                         {
                             if (item.StartPara == e.Data.StartPara && item.EndPara == e.Data.EndPara &&
                                 item.StartFont == e.Data.StartFont && item.EndFont == e.Data.EndFont)
                             {
                                 commentsList.Remove(item);
                                 isOnlyDelete = false;
                             }
                         }
                        if(isOnlyDelete)
                        {
                            editControl.DocumentManager.RemoveComment(e.Data.LastContent);
                            commentsAddList.Remove(e.Data);
                        }
                     }
                     else if (e.Data.IsModified)
                     {
                         // Edits use the same matching. A pending comment gets its content
                         // replaced in place; otherwise the document comment found by its last
                         // content gets the new text.
                         bool isOnlyUpdate = true;
                         foreach (var item in commentsList)
                         {
                             if (item.StartPara == e.Data.StartPara && item.EndPara == e.Data.EndPara &&
                                 item.StartFont == e.Data.StartFont && item.EndFont == e.Data.EndFont)
                             {
                                 item.CommentContent = e.Data.CommentContent;
                                 isOnlyUpdate = false;
                             }
                         }
                         if (isOnlyUpdate)
                         {
                             editControl.DocumentManager.UpdateComment(e.Data.LastContent, e.Data.CommentContent);
                         }
                     }
                 }
                 catch (Exception ex)
                 {
                     LogManager.SystemLogger.Error(ex);
                 }
             });
        }
        #region Public
        /// <summary>
        /// Must run after InitDocument, because both manager types are built from
        /// editControl.DocumentManager. Null settings or PGS 1 select PgsSummaryManager. Each call
        /// replaces the manager and adds another PositionChanged handler.
        /// </summary>
        public void SetEditContol(NAudioPlayerControl audioPlayerControl)
        {
            this.audioPlayerControl = audioPlayerControl;
            if (settings == null || settings.PGS == 1)
            {
                LogManager.SystemLogger.Info("PgsSummaryManager Start!");
                summaryManager = new PgsSummaryManager(editControl.DocumentManager, transformContentManager);
                LogManager.SystemLogger.Info("PgsSummaryManager End!");
            }
            else
            {
                LogManager.SystemLogger.Info("SummaryManager Start!");
                summaryManager = new SummaryManager(editControl.DocumentManager, transformContentManager);
                LogManager.SystemLogger.Info("SummaryManager End!");
            }
            // As playback moves, the position is broadcast, then the summary jumps to and
            // highlights the bookmark for that position. Any failure is ignored, so playback
            // continues regardless.
            audioPlayerControl.PositionChanged += (s, e) =>
            {
                try
                {
                    eventAggregator.Notify(new AudioPosMessage { AudioPosition = e.Data });
                    editControl.DocumentManager.GotoMark(e.Data);
                    editControl.DocumentManager.HighlightBookmark(e.Data);
                }
                catch
                {
                }
            };
        }

        public string DurationText
        {
            // TimeSpan.ToString gives hh:mm:ss, for example 3725 counted seconds show as 01:02:05.
            get { return duration.ToString(); }
        }

        public string StateDescription
        {
            get
            {
                return currentState != null ? currentState.Description : string.Empty;
            }
        }

        /// <summary>
        /// Each call counts one second. Court time grows only when the state allows it, but the
        /// auto-save counters always advance. For example, nine calls with no editing key bring
        /// editSeconds to 9 and call SaveFile.
        /// </summary>
        public void IncreaseDuration()
        {
            try
            {
                if (currentState != null && currentState.CanIncreaseDuration)
                {
                    duration = duration.Add(new TimeSpan(0, 0, 1));
                    this.RaisePropertyChanged(x => x.DurationText);
                }
                beginSave = beginSave.Add(new TimeSpan(0, 0, 1));
                Interlocked.Increment(ref editSeconds);                             //自动保存_计数
                // AutoSave 0 enables this. editSeconds is not reset here, so every later call also
                // reaches SaveFile and depends on its isSaved gate to space the saves.
                if (editSeconds > 8 && settings.AutoSave == 0)                      //开启计时之后，大于8秒时进行一次自动保存
                {
                    SaveFile();
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }

        /// <summary>
        /// Reads the number after the last underscore of a bookmark name. For example, BK_61200
        /// gives 61200 and true, while a name without an underscore or with a non-numeric tail such
        /// as BK_x gives 0 and false. A null name throws.
        /// </summary>
        private bool TryParseTimestamp(string name, out int time)
        {
            time = 0;
            if (name.Contains("_"))
            {
                var index = name.LastIndexOf('_');

                if (int.TryParse(name.Substring(index + 1), out time))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region Subscrib_Message
        /// <summary>
        /// Registers the handlers that need the full-text control. It runs on every
        /// InitFullEditControl call, so calling that twice doubles each handler.
        /// </summary>
        private void SubscribFullNoteMessage()
        {
            eventAggregator.Subscribe<SaveFileMessage>(x =>
            {
                try
                {
                    // An empty FilePath saves the summary in place. A path saves it, writes a copy
                    // there, clears marks, transform marks and the summary manager, and then saves
                    // again.
                    var filePath = x.FilePath;
                    if (editControl != null && editControl.IsWordAvailable)
                    {
                        if (string.IsNullOrEmpty(filePath))
                        {
                            LogManager.SystemLogger.Debug("保存Word笔录_Start");
                            editControl.DocumentManager.Save();
                            LogManager.SystemLogger.Debug("保存Word笔录_End");
                        }
                        else
                        {
                            LogManager.SystemLogger.Debug("保存Word笔录_Start");
                            var fileExtention = Path.GetExtension(filePath);

                            // A path without a document extension borrows the open file's
                            // extension. For example, notes becomes notes.docx, and notes.pdf
                            // becomes notes.pdf.docx.
                            if (fileExtention != ".doc" && fileExtention != ".docx" && fileExtention != ".rtf")
                            {
                                var srcFileExtention = Path.GetExtension(editControl.DocumentManager.GetFullName());
                                filePath = filePath + srcFileExtention;
                            }
                            editControl.DocumentManager.Save();
                            editControl.DocumentManager.SaveAs(filePath);
                            //清除标记
                            try
                            {
                                editControl.DocumentManager.ClearMark();
                                editControl.DocumentManager.ClearTransformMark();
                                if (summaryManager != null)
                                {
                                    summaryManager.Clear();
                                }
                            }
                            catch (Exception ex)
                            {
                                LogManager.SystemLogger.Error(ex);
                            }

                            editControl.DocumentManager.Save();
                            LogManager.SystemLogger.Debug("保存Word笔录_End");
                        }
                        // The saved notification is raised only when the document control was
                        // available, whichever save branch ran.
                        eventAggregator.Notify(new SummaryNoteHasSavedMessage(true));
                    }
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex);
                }
                //原始材料
                try
                {
                    LogManager.SystemLogger.Debug("保存原始笔录_Start");
                    // Invoke_Func must be set by the host; it runs the full-text save. If
                    // Invoke_Func is null, the outer catch logs the failure and the summary save
                    // above is unaffected.
                    Invoke_Func.Invoke(() =>
                    {
                        try
                        {
                            LogManager.SystemLogger.Debug("保存原始笔录_Ing");
                            fullEditControl.SaveDocument();
                        }
                        catch (Exception ex)
                        {
                            LogManager.SystemLogger.Error(ex);
                        }
                    });
                    LogManager.SystemLogger.Debug("保存原始笔录_End");
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex);
                }
            });

            eventAggregator.Subscribe<OpenTransformFileMessage>(x =>
            {
                try
                {
                    // A missing file is first created empty, so LoadDocument always has a file to
                    // open; a failure is logged and announced.
                    if (!File.Exists(x.FilePath))
                    {
                        var file = File.Create(x.FilePath);
                        file.Close();
                        file.Dispose();
                    }

                    LogManager.SystemLogger.Debug("加载原始音字转换材料文件：" + x.FilePath);
                    fullEditControl.LoadDocument(x.FilePath);
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex);
                    eventAggregator.Notify(new NotificationMessage { Text = "打开全文笔录失败！" });
                }
            });
            
            eventAggregator.Subscribe<TransformMessage>(x =>
            {
                // Starts or stops transcription and reports the outcome through the optional
                // callback. Without a document control, only the shared flag changes and false is
                // reported.
                bool result = true;
                if (editControl != null)
                {
                    if (x.IsStart)
                    {
                        result = InsertTransform();
                    }
                    else
                    {
                        result = StopTransform();
                    }
                }
                else
                {
                    StateBase.IsTransforming = x.IsStart;
                    LogManager.SystemLogger.Error((x.IsStart ? "插入" : "停止") + "转写失败，word组件未加载");
                    result = false;
                }
                x.CallBack?.Invoke(result);
            });

            eventAggregator.Subscribe<ListenBackMessage>(x =>
            {
                // The operation is recorded before playback. IsWordBookMark plays from the
                // cursor's bookmark time; otherwise the position carried by the message is used.
                DataBuryingManager.AddOperationData(OperationType.ListenBack, OperationArea.Toolbar);

                if (x.IsWordBookMark)
                    ListenBack();
                else
                {
                    ListenBack(x.Position);
                }
            });
            // The hearing opened after this view model was made: its trial names the transcript's bookmarks.
            eventAggregator.Subscribe<TrialMessage>(x => currentTrial = x.Parameter);
            eventAggregator.Subscribe<PlayAudioMessage>(x =>
            {
                // The hearing's audio so far goes into the player for listening back; the notes'
                // bookmarks are indexed by speaker so that the sentence being played is shaded.
                dispatcherService.BeginInvoke(() => audioPlayerControl?.Open(x.Url));
                editControl?.DocumentManager.GetBookMarkDicByMicName();
            });
            eventAggregator.Subscribe<TransMicMessage>(x =>
            {
                try
                {
                    // A null map keeps the languages set before. When projecting, each configured
                    // microphone is sent with its name, state and language as cmic followed by a
                    // JSON array.
                    if (x.MicLanguage != null)
                    {
                        micLanguage = x.MicLanguage;
                    }
                    if (StateBase.IsProjectionScreen && micLanguage != null)
                    {
                        var notityDate = new List<object>();
                        var mics = microphoneManager.GetAvaliavle();
                        foreach (var item in micLanguage)
                        {
                            // A configured microphone that is not currently available makes
                            // FirstOrDefault return null, and the resulting exception skips the
                            // whole send through the empty catch.
                            var notifyData = new { key = item.Key, name = mics.Where(y => y.MicId == item.Key).FirstOrDefault().Name ?? "待定", state = mics.Where(y => y.MicId == item.Key).FirstOrDefault().State, value = item.Value };
                            notityDate.Add(notifyData);
                        }
                        transformContentManager?.SendMessage($"{"cmic"}{JsonConvert.SerializeObject(notityDate)}");
                        LogManager.SystemLogger.Error($"{"cmic"}{JsonConvert.SerializeObject(notityDate)}");
                    }
                }
                catch
                {
                }
            });
            eventAggregator.Subscribe<AbutmentServiceMessage>(M =>
            {
                // Only the first service message sets the reply action and isSend; later ones are
                // ignored while SendReplyMessage is non-null.
                if (SendReplyMessage == null)
                {
                    SendReplyMessage = M.SendReplyMessage;
                    isSend = M.IsSendTimeSpeak;
                }
            });
            eventAggregator.Subscribe<StateChangedMessage>(x =>
            {
                // Each state change updates the menus and the state text, then reports the status
                // on the reply channel before the Closed and Ready branches act.
                currentState = x.State;
                ProcessState();
                SendCourtState(x.State.Status);
                if (x.State.Status == CourtState.Closed)
                {
                    //庭审结束将所有段落的缩进统一,避免识别插入文本导致部分缩进发生变化
                    try
                    {
                        if (editControl != null)
                        {
                            editControl.DocumentManager.ChangeParagraphFormat();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex, "处理文档缩进失败！");
                    }
                    //庭审结束后强制上传文档，防止最后一次停止转写之后的数据丢失
                    eventAggregator.Notify(new UploadFileMessage { IsUpload = true });
                    // Closing the hearing also flushes the monitor's file data after requesting
                    // the forced upload.
                    MonitorService.SendFileData();
                }
                else if (x.State.Status == CourtState.Ready)
                {
                    //有些时候停止失败进入到法庭准备界面
                    ProcessKeyboard(Keys.Escape);
                }
            });
        }
        /// <summary>
        /// Runs once, because InitDocument guards it with isInitWord. The handlers read the
        /// editControl field each time rather than capturing a particular instance.
        /// </summary>
        private void SubscribFileMessage()
        {
            eventAggregator.Subscribe<OpenFileMessage>(x =>
            {
                Task.Factory.StartNew(() =>
               {
                   try
                   {
                       // Read-only is cleared before loading. After loading, any open dialog is
                       // closed and the document is saved. IsClear also removes bookmarks,
                       // ignoring failures there.
                       CheckWordDocument(x.FilePath);
                       editControl.DocumentManager.LoadDocument(x.FilePath);
                       //提示“发现错误，是否尝试恢复”时，点击否，会处于编辑状态，提前保存一次原始笔录
                       editControl.CloseWordDialog();
                       editControl.DocumentManager.Save();
                       if (x.IsClear)
                       {
                           try
                           {
                               editControl.DocumentManager.ClearBookMark();
                           }
                           catch { }
                       }
                   }
                   catch (Exception err)
                   {
                       // A failed load is logged and announced, then the current document process
                       // is killed. If that also fails, LorriroWordUtils.KillWordProcess is
                       // called.
                       var message = "打开文件失败！文件可能已经损坏";
                       LogManager.SystemLogger.Error(err, message);
                       eventAggregator.Notify(new NotificationMessage { Text = message });
                       try
                       {
                           editControl.KillCurrent();
                       }
                       catch (Exception ex)
                       {
                           LogManager.SystemLogger.Error(ex);
                           LorriroWordUtils.KillWordProcess();
                       }
                   }
               });
            });

            eventAggregator.Subscribe<SaveAsHtmlMessage>(x =>
            {
                try
                {
                    // Each of the four outputs runs only when its paths are set. A failure in the
                    // summary HTML or PDF step ends the remaining steps through the outer catch.
                    if (!string.IsNullOrEmpty(x.SummarySourcePath))
                    {
                        editControl.DocumentManager.SaveAsHtml(x.SummarySourcePath);
                    }
                    if (!string.IsNullOrEmpty(x.TransformSourcePath))
                    {
                        // The full-text HTML goes next to TransformSourcePath with its extension
                        // swapped, for example a.rtf becomes a.html. It is written on the
                        // dispatcher thread.
                        var path = Path.ChangeExtension(x.TransformSourcePath, ".html");
                        dispatcherService.BeginInvoke(() =>
                        {
                            try
                            {
                                fullEditControl.SaveDocument(path, DevExpress.XtraRichEdit.DocumentFormat.Html);
                            }
                            catch
                            {
                            }
                        });
                    }
                    if (!string.IsNullOrEmpty(x.SummaryFilePath))
                    {
                        try
                        {
                            editControl.DocumentManager.WordPageSaveAsHtml2(x.SummaryFilePath);
                        }
                        catch
                        {

                        }
                    }
                    if (!string.IsNullOrEmpty(x.WordSourcePath) && !string.IsNullOrEmpty(x.PDfFilePath))
                    {
                        editControl.DocumentManager.SaveAsPDF(x.WordSourcePath, x.PDfFilePath);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex, "word转html异常!");
                }
            });

            eventAggregator.Subscribe<CloseFileMessage>(x =>
            {
                try
                {
                    editControl.DocumentManager.CloseDocument();
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex, "关闭文件失败");
                }
            });

            // Marking from the message reuses the same path as the context-menu Mark item.
            eventAggregator.Subscribe<MarkMessage>(x => Mark());

            eventAggregator.Subscribe<InsertTextMessage>(x =>
            {
                dispatcherService.BeginInvoke(() =>
                {
                    try
                    {
                        var form = editControl.FindForm();
                        // Text is inserted only when the editor's form is the foreground window or
                        // the control is active. Otherwise the call returns silently.
                        if (WindowsHelper.GetForegroundWindow() != form.Handle && !editControl.IsActive()) return;
                        editControl.WordSelectionManager.Select(update: false);
                        // IsHeader selects the transcription insert mode. Hot-word inserts leave
                        // focus where it is, while other inserts activate the control.
                        if (x.IsHeader)
                        {
                            editControl.DocumentManager.InsertText(x.Text, isTransform: true);
                        }
                        else
                        {
                            editControl.DocumentManager.InsertText(x.Text, isTransform: false);
                        }
                        if (!editControl.IsActive() && !x.IsHotWord)
                        {
                            editControl.Activate();
                        }
                    }
                    catch (Exception err)
                    {
                        LogManager.SystemLogger.Error(err, "插入失败");
                        eventAggregator.Notify(new NotificationMessage { Text = "插入失败" });
                    }
                });
            });

            eventAggregator.Subscribe<DoInitializationMessage>(x =>
            {
                try
                {
                    // Hooks the hosting form. Closing disposes the control, activation calls
                    // SaveFile unless minimized, and deactivation calls Select without update
                    // unless minimized.
                    var form = editControl.FindForm();
                    if (form != null)
                    {
                        form.FormClosed += (s, e) =>
                        {
                            editControl.Dispose();
                        };
                        form.Activated += (s, e) =>
                        {
                            //最小化时会发生Word自动激活导致强行显示的问题
                            //上面的问题导致当自动保存时有强制显示
                            if (form.WindowState == FormWindowState.Minimized) return;
                            SaveFile();
                        };
                        form.Deactivate += (s, e) =>
                        {
                            if (form.WindowState == FormWindowState.Minimized) return;
                            editControl.WordSelectionManager.Select(update: false);
                        };
                    }
                }
                catch { }
            });

            eventAggregator.Subscribe<FuzzySearchMessage>(x =>
            {
                // The panel flag is set, the use is recorded, and the view is notified of the
                // property change.
                FuzzySearchVisible = true;
                DataBuryingManager.AddOperationData(OperationType.FuzzySearch, OperationArea.Toolbar);
                RaisePropertyChanged(() => FuzzySearchVisible);
            });

            eventAggregator.Subscribe<ClearDocumentMarkMessage>(x =>
            {
                try
                {
                    // Clears only the transform mark, ignoring any failure.
                    editControl.DocumentManager.ClearTransformMark();
                }
                catch
                {
                }
            });

            eventAggregator.Subscribe<SignMessage>(x =>
            {
                try
                {
                    // With no page list and a positive merge-image height, a watermark is added.
                    // Otherwise the signature pages are inserted, and a failure is announced.
                    if (x.Pages == null && x.MergeImageHeight > 0)
                        editControl.DocumentManager.AddWatermark(x.FileName, x.MergeImageHeight);
                    else
                        editControl.DocumentManager.InsertSignPages(x.FileName, x.Pages);
                }
                catch (Exception e)
                {
                    LogManager.SystemLogger.Error(e);
                    eventAggregator.Notify(new NotificationMessage { Text = "签名失败" });
                }
            });

            eventAggregator.Subscribe<KeyboardHookMessage>(x =>
            {
                // Every hooked key counts toward the statistics total, whatever its modifiers.
                totalKeys++;

                // Only Escape, Delete, Space, Return and Backspace go to the worker. A key already
                // waiting is not queued twice, and these keys restart the auto-save idle count.
                if (x.Key == Keys.Escape || x.Key == Keys.Delete || x.Key == Keys.Space || x.Key == Keys.Return || x.Key == Keys.Back)
                {
                    if (!KeysQueue.Contains(x.Key))
                    {
                        KeysQueue.Enqueue(x.Key);
                        autoResetEvent.Set();
                    }
                    Interlocked.Exchange(ref editSeconds, 0);
                }

                // Alt with the tilde key toggles the summary's visibility, raises the property
                // change and broadcasts the new value.
                if (x.Alt)
                {
                    if (x.Key == Keys.Oemtilde)
                    {
                        WordVisible = !WordVisible;
                        RaisePropertyChanged(() => WordVisible);
                        eventAggregator.Notify(new WordVisibleChangedMessage { IsVisible = this.WordVisible });
                    }
                }

                // Ctrl+S pushes the full summary text through the second send method on a task,
                // ignoring failures.
                if (x.Ctrl)
                {
                    if (x.Key == Keys.S)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                summaryManager?.SendFullTransformerMessage2();
                            }
                            catch
                            {
                            }
                        });
                    }
                }
            });

            eventAggregator.Subscribe<CourtTimeMessage>(x =>
            {
                try
                {
                    // Fills the request in place with total keys, judge time divided by 60, the
                    // duration text through its callback and the summary's transcription count.
                    x.TotalKeys = totalKeys;
                    x.JudgeTransformTime = judgeTransformTime / 60f;  //转成分钟
                    x.CourtTime(DurationText);
                    x.TotalWords = editControl.DocumentManager.GetTransformerCount();
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex);
                }
            });

            eventAggregator.Subscribe<SystemSettingsChangedMessage>(x =>
            {
                try
                {
                    settings = x.Message;

                    // A new manager is built only when the selected kind differs from the current
                    // one. It starts fresh from the document manager rather than inheriting the
                    // old one's state.
                    if (settings.PGS == 1)
                    {
                        if (!(summaryManager is PgsSummaryManager))
                        {
                            summaryManager = new PgsSummaryManager(editControl.DocumentManager, transformContentManager);
                        }
                    }
                    else
                    {
                        if (summaryManager is PgsSummaryManager)
                        {
                            summaryManager = new SummaryManager(editControl.DocumentManager, transformContentManager);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex, "系统设置处理失败！");
                }
            });
            eventAggregator.Subscribe<GetSummaryTextMessage>(x =>
            {
                // Replies with the case number and digest text as JSON only when a callback and a
                // trial exist and the digest is non-empty.
                if (x.GetSummaryText != null && currentTrial != null)
                {
                    var digestText = editControl.DocumentManager.GetDigestText();
                    if (!string.IsNullOrEmpty(digestText))
                    {
                        var json = JsonConvert.SerializeObject(new { caseNo = currentTrial.CaseNo, text = digestText });
                        x.GetSummaryText(json);
                    }
                }
            });
            eventAggregator.Subscribe<LoadDocumentStyleMessage>(x =>
            {
                // Both style messages rerun selection processing, so the style state follows the
                // current selection; nothing happens without a selection manager.
                if (editControl.WordSelectionManager != null)
                {
                    editControl.WordSelectionManager.ProcessSelectionChange();
                }
            });
            eventAggregator.Subscribe<RefreshDocumentStyleMessage>(x =>
            {
                if (editControl.WordSelectionManager != null)
                {
                    editControl.WordSelectionManager.ProcessSelectionChange();
                }
            });
            eventAggregator.Subscribe<GetWordCharacterCountMessage>(x =>
            {
                try
                {
                    if (x != null)
                    {
                        // Count is the summary's transcription count; FullCount is the raw text
                        // length of the full-text control.
                        x.Count = editControl.DocumentManager.GetTransformerCount();
                        x.FullCount = fullEditControl.Document.Text.Length;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex);
                }
            });
            eventAggregator.Subscribe<SpeakMarkMessage>(x =>
            {
                if (x != null)
                {
                    // Hands out the live mark collection itself, so marks recorded later appear in
                    // it, together with the summary's page count.
                    x.OpenMarkList = collectionMarkSpeak;
                    x.WordPagesCount = editControl.DocumentManager.GetPagesCount();
                }
            });
        }
        #endregion

        /// <summary>
        /// Sends the status as a courtState JSON with the case number and the current
        /// StateBase.MessageType as ReqType. After the first send, MessageType becomes 1. Nothing
        /// is sent before SendReplyMessage is set.
        /// </summary>
        private void SendCourtState(CourtState status)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var doContent = new
                    {
                        MsgType = "courtState",
                        CaseNo = currentTrial?.CaseNo,
                        CourtState = status,
                        ReqType = StateBase.MessageType
                    };

                    if (SendReplyMessage != null)
                    {
                        SendReplyMessage.Invoke(JsonConvert.SerializeObject(doContent));
                        StateBase.MessageType = 1;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.ScreenLogger.Error(ex);
                }
            });
        }
        private void DocumentXmlReceived_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Reacts only to IsRequestComment changes while a reply action exists. When the
                // flag is now true, the summary document's XML is sent as a comment reply; when
                // false, nothing is sent.
                if (e.PropertyName== "IsRequestComment" && SendReplyMessage != null)
                {
                    if (Service.Abutment.MessageReceived.IsRequestComment)
                    {
                        var doContent = new
                        {
                            MsgType = "comment",
                            CommentXml = editControl.DocumentManager.GetDocumentXml(),
                            Status = "success"
                        };
                        SendReplyMessage.Invoke(JsonConvert.SerializeObject(doContent));
                    }
                }
            }
            catch (Exception)
            {
                LogManager.SystemLogger.Info("摘要笔录文档xml数据发送失败！");
            }
        }

        /// <summary>
        /// Runs the background save with a throttle. isSaved blocks re-entry until the worker has
        /// saved both documents, posted an upload and slept for the save interval.
        /// </summary>
        private void SaveFile()
        {
            try
            {
                if (isSaved)
                {
                    return;
                }
                isSaved = true;
                Task.Factory.StartNew(() =>
                {
                    bool isXmlSaved = false;
                    // Without a summary manager, the summary is neither snapshotted nor saved. The
                    // full-text control is still saved, and its XML is stored instead.
                    if (summaryManager != null)
                    {
                        try
                        {
                            try
                            {
                                // The summary XML snapshot goes to the memory file first. If that
                                // fails, the full-text control's Open XML bytes are stored as
                                // Base64 further down.
                                var xmlNotesContent = editControl.DocumentManager.GetDocumentXml();
                                TrialNotesManager.SaveMemoryXmlFile(xmlNotesContent);
                                LogManager.SystemLogger.Debug("定时_保存Word笔录 XML");
                                isXmlSaved = true;
                            }
                            catch (Exception ex)
                            {
                                LogManager.SystemLogger.Error(ex);
                            }
                            LogManager.SystemLogger.Debug("定时_保存Word笔录 Start");
                            summaryManager.Save();
                            LogManager.SystemLogger.Debug("定时_保存Word笔录 End");
                            eventAggregator.Notify(new SummaryNoteHasSavedMessage(true));
                        }
                        catch (Exception ex)
                        {
                            LogManager.SystemLogger.Error(ex);
                            // A failure while saving the summary kills the current document
                            // process.
                            editControl.KillCurrent();
                        }
                    }
                    dispatcherService.BeginInvoke(() =>
                    {
                        //原始材料
                        try
                        {
                            LogManager.SystemLogger.Debug("定时_保存原始笔录 Start");
                            fullEditControl.SaveDocument();
                            LogManager.SystemLogger.Debug("定时_保存原始笔录 End");
                            if (!isXmlSaved)
                            {
                                var xmlFullNotesContent = Convert.ToBase64String(fullEditControl.OpenXmlBytes);
                                TrialNotesManager.SaveMemoryXmlFile(xmlFullNotesContent);
                                LogManager.SystemLogger.Debug("定时_保存原始笔录 XML");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.SystemLogger.Error(ex);
                        }

                        // The upload request follows the full-text save and is raised on another
                        // task, so the dispatcher thread does not wait for the handlers.
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                eventAggregator.Notify(new UploadFileMessage());
                            }
                            catch (Exception ex)
                            {
                                LogManager.SystemLogger.Error(ex);
                            }
                        });
                    });

                    // The sleep keeps isSaved true on this worker thread, which spaces the saves.
                    // For example, SaveInterval 5 waits 300000 ms, and 0 or null settings wait 60
                    // s.
                    if (settings?.SaveInterval > 0)
                        Thread.Sleep(settings.SaveInterval * 60 * 1000);
                    else
                        Thread.Sleep(60 * 1000);
                    isSaved = false;
                });
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }

        //根据按建状态改变Word文档右键菜单的显示项
        private void ProcessState()
        {
            // Context-menu items follow the current state. Insert, mark, cancel mark and listen
            // back follow the state's permissions, and stop follows the shared transcription flag.
            // The description is refreshed on the dispatcher.
            if (currentState != null)
            {
                try
                {
                    if (editControl != null)
                    {
                        editControl.DocumentManager.ChangeDocumentTextMenu(TransformMenu, currentState.CanTransform);
                        editControl.DocumentManager.ChangeDocumentTextMenu(StopTransformMenu, StateBase.IsTransforming);
                        editControl.DocumentManager.ChangeDocumentTextMenu(MarkMenu, currentState.CanMark);
                        editControl.DocumentManager.ChangeDocumentTextMenu(CancelMark, currentState.CanMark);
                        editControl.DocumentManager.ChangeDocumentTextMenu(ListenBackMenu, currentState.CanListenBack);
                    }
                }
                catch
                {
                }

                dispatcherService.BeginInvoke(() =>
                {
                    this.RaisePropertyChanged(v => v.StateDescription);
                });
            }
        }
        /// <summary>
        /// 解析麦克风语种
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="text">翻译后的输出数据：中英语种</param>
        /// <returns></returns>
        private bool MicLanguageTryParse(JObject obj, out string text)
        {
            // Expects JSON shaped as result.out_txt. Any missing level or non-string value is
            // logged and returns false with null text.
            try
            {
                text = obj["result"]["out_txt"].Value<string>();
                return true;
            }
            catch (Exception e)
            {
                text = null;
                LogManager.SystemLogger.Error(e, "翻译异常！");
                return false;
            }
        }


        /// <summary>
        /// 按键事件
        /// </summary>
        /// <param name="key"></param>
        private void ProcessKeyboard(Keys key)
        {
            // The branches are independent and run in order, so Delete can trigger both the name
            // merge and the transform-mark check. Escape turns follow mode on and ticks the follow
            // toggle.
            if (key == Keys.Escape)
            {
                try
                {
                    editControl.DocumentManager.IsFolow = true;
                    IsChecked = true;
                    RaisePropertyChanged(() => IsChecked);
                }
                catch { }
            }
            if (settings == null || settings.Merge == 0)
            {
                if (key == Keys.Delete)
                {
                    //合并名字的放在最前面执行，后续处理的需要用到合并后的数据，如果合并处理不干紧，可能会报异常，但不影响功能
                    try
                    {
                        editControl.DocumentManager.CheckMerge();
                    }
                    catch (Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex, "麦名合并失败！");
                    }
                }
            }
            // Space and Return clear any highlighted paragraph; failures are ignored.
            if (key == Keys.Space || key == Keys.Return)
            {
                try
                {
                    editControl.DocumentManager.ClearHighlightParagraph();
                }
                catch
                {
                }
            }
            if (key == Keys.Back || key == Keys.Delete)
            {
                //删除全文已经还原，判断需要在之前
                try
                {
                    editControl.DocumentManager.CheckTransformMark(null);
                }
                catch { }
            }
        }

        public void ShowWord()
        {
            // Only an actual change raises the property and broadcasts it, so repeated calls do
            // nothing.
            if (!WordVisible)
            {
                WordVisible = true;
                RaisePropertyChanged(() => WordVisible);
                eventAggregator.Notify(new WordVisibleChangedMessage { IsVisible = this.WordVisible });
            }
        }

        public void HideWord()
        {
            // The debug lines bracket each step of hiding, so the log shows which step a hang
            // stopped at.
            if (WordVisible)
            {
                WordVisible = false;
                LogManager.SystemLogger.Debug("HideWord_1");
                RaisePropertyChanged(() => WordVisible);
                LogManager.SystemLogger.Debug("HideWord_2");
                eventAggregator.Notify(new WordVisibleChangedMessage { IsVisible = this.WordVisible });
                LogManager.SystemLogger.Debug("HideWord_3");
            }
        }

        /// <summary>
        /// Inserts the pending comment at index into the document after turning follow mode off.
        /// CommentOffset returns an extra start offset and, through SmallFont, an extra length.
        /// </summary>
        public void MarkButtonClick(int index)
        {
            try
            {
                editControl.DocumentManager.IsFolow = false;
                IsChecked = false;
                RaisePropertyChanged(() => IsChecked);
                int BigFont = 0;
                BigFont = editControl.DocumentManager.CommentOffset(commentsList[index].StartPara, commentsList[index].StartFont, out int SmallFont);
                // For example, StartFont 5 with BigFont 2 starts the comment at 7, and
                // CommmentLength 4 with SmallFont 1 covers 5 characters. A bad index is only
                // logged.
                editControl.DocumentManager.AddComment(commentsList[index].StartPara, commentsList[index].StartFont+ BigFont, commentsList[index].CommmentLength + SmallFont, commentsList[index].CommentContent, commentsList[index].CommentPerson);
                crmProcesser.Send(commentsList[index]);
                commentsAddList.Add(commentsList[index]);
                commentsList.RemoveAt(index);
            }
            catch (Exception e) { LogManager.SystemLogger.Error(e); }
        }
        private void MarksChanged()
        {
            // Rebuilds Comments from the first pending comments, at most three. For example, five
            // pending show only the first three, and two pending show both.
            while (Comments.Count > 0)
            {
                Comments.RemoveAt(0);
            }
            if (commentsList.Count > 3)
            {
                for (int i = 0; i < 3; i++)
                {
                    Comments.Add(commentsList[i]);
                }
            }
            else
            {
                foreach (var item in commentsList)
                {
                    Comments.Add(item);
                }
            }
        }

        public void CheckWordDocument(string path)
        {
            // Clears the read-only attribute so the document can be saved in place after loading.
            var fileInfo = new FileInfo(path);

            if (fileInfo.IsReadOnly)
                fileInfo.IsReadOnly = false;
        }

        private string InternetChecked()
        {
            string message = string.Empty;
            string regexpattern = @"(http|https)://(?<domain>[^(:|/]*)";
            var regex = new Regex(regexpattern, RegexOptions.IgnoreCase);
            var matcher = regex.Match(ConfigurationService.ControlCenterURL);
            var controlCenterDomain = matcher.Groups["domain"].Value;
            int Description = 0;
            // The warning text is returned only when InternetGetConnectedState reports no
            // connection; otherwise the result is an empty string.
            var connected = InternetGetConnectedState(Description, 0);
            if (!connected)
                message = "网络异常，请联系管理员！";
            return message;
        }

        /// <summary>
        /// 发送转写消息到诉讼服务器
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="timestamp"></param>
        /// <param name="micName"></param>
        /// <param name="micId"></param>
        private void SendSpeakMessage(string msg, int timestamp, string micName, string micId)
        {
            // Sends only when a reply action exists and the received start message asks for timed
            // speech. The 500 ms sleep delays each send on its worker task.
            if (SendReplyMessage != null &&
                Service.Abutment.MessageReceived.StartMessage != null &&
                Service.Abutment.MessageReceived.StartMessage.IsTimesSpeak)
            {
                var doContent = new
                {
                    MsgType = "speakNotes",
                    CaseNo = currentTrial?.CaseNo,
                    Timestamp = timestamp,
                    SpeakMessage = msg,
                    MicName = micName,
                    MicId = micId
                };
                System.Threading.Thread.Sleep(500);
                SendReplyMessage.Invoke(JsonConvert.SerializeObject(doContent));
            }
        }
        #region Properties
        /// <summary>
        /// Raised by hand through RaisePropertyChanged wherever it changes, and always broadcast as
        /// WordVisibleChangedMessage alongside.
        /// </summary>
        public bool WordVisible { get; set; }
        /// <summary>
        /// 显示模糊搜索面板
        /// </summary>
        public bool FuzzySearchVisible { get; set; }
        /// <summary>
        /// 停止自动滚屏
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// 提审流程向音视频发送信息
        /// </summary>
        public Action<string> SendReplyMessage { get; set; }
        /// <summary>
        /// 批注集合
        /// </summary>
        public ObservableCollection<CommentMessage> Comments { get; set; }
        /// <summary>
        /// A marshaller supplied by the host. The SaveFileMessage handler runs the full-text save
        /// through it, and the handler fails into its catch while it is null.
        /// </summary>
        public Action<Action> Invoke_Func { get; set; }
        /// <summary>
        /// Read once from CloudSync in the constructor; it gates the replies to full-text requests.
        /// </summary>
        private bool isNewCloudSync;
        /// <summary>
        /// Set only by the first AbutmentServiceMessage; it gates forwarding of Pgs 1 speech to the
        /// reply channel.
        /// </summary>
        private bool isSend = false;


        #endregion
        /// <summary>
        /// 初使化全文笔录相关事件
        /// </summary>
        /// <param name="fullEditControl"></param>
        public void InitFullEditControl(RichEditControl fullEditControl)
        {
            // Stores the full-text control, announces both controls, then subscribes the full-note
            // handlers. The editControl in the message is whatever InitDocument has set by then.
            this.fullEditControl = fullEditControl;
            eventAggregator.Notify(new CurrentWordControlChangedMessage { WordControl = editControl, RichEditControl = fullEditControl });
            SubscribFullNoteMessage();
        }
        /// <summary>
        /// 完成笔录初始化
        /// </summary>
        /// <param name="editControl"></param>
        public void InitDocument(WordControl editControl)
        {
            // Wires the document control: availability callback, file-change menu registration,
            // operation tracking, save hook, application start and selection handling. The file
            // subscriptions are added only on the first call.
            this.editControl = editControl;
            editControl.UpdateTransferStatus = UpdateTransferStatus;
            if (this.editControl != null)
            {
                // The availability value is not checked. Any change is treated as final failure
                // and switches the view to the full-text material.
                this.editControl.Func_WordAvialableChanged = (isAvailable) =>
                  {
                      dispatcherService.BeginInvoke(() =>
                      {
                          LogManager.SystemLogger.Error("word拉起失败，不再进行重试");
                          OnWordNotInstall();
                      });
                  };
            }
            editControl.DocumentManager.FileChanged += (s, e) =>
            {
                // On each non-empty file change, the six context-menu handlers are cleared and
                // registered again. The state visibility is then reapplied, the transform mark
                // cleared and the view scrolled to the current position.
                if (!string.IsNullOrEmpty(e.Data))
                {
                    try
                    {
                        editControl.DocumentManager.ClearDocumentCommandButton();
                        editControl.DocumentManager.RegistDocumentTextHandler(TransformMenu, Btn_InsertTransform);
                        editControl.DocumentManager.RegistDocumentTextHandler(StopTransformMenu, Btn_StopTransform);
                        editControl.DocumentManager.RegistDocumentTextHandler(MarkMenu, Mark);
                        editControl.DocumentManager.RegistDocumentTextHandler(CancelMark, MarkCancel);
                        editControl.DocumentManager.RegistDocumentTextHandler(ListenBackMenu, ListenBack);
                        editControl.DocumentManager.RegistDocumentTextHandler(AddToHotwords, AddHotword);
                        ProcessState();
                        editControl.DocumentManager.ClearTransformMark();
                        try
                        {
                            editControl.DocumentManager.ScrollToCurrentPosition();
                        }
                        catch (Exception err)
                        {
                            LogManager.SystemLogger.Error(err, "保存跳转当前位置失败！");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex, "注册菜单项失败");
                    }
                }
            };
            editControl.UserOperation += (s, e) =>
            {
                DataBuryingManager.AddOperationData((OperationType)e.Data.Item1, (OperationArea)e.Data.Item2);
            };
            try
            {
                //执行改写先保存，如果已经关闭就直接返回
                editControl.SaveProcess = id =>
                 {
                     // Ids of zero or less are skipped; positive ids are saved through
                     // WordProcessManager.
                     if (id > 0)
                     {
                         WordProcessManager.Save(id);
                     }
                 };
                //安全方法
                LorriroWordUtils.WaitWordHandle();
                // A handle obtained beforehand is used once and then cleared, so a later call
                // falls back to InitWordApp without a handle.
                if (LorriroWordUtils.Result != null && LorriroWordUtils.Result.WordHandle != null)
                {
                    editControl.InitWordApp(LorriroWordUtils.Result.WordHandle);
                    LorriroWordUtils.Result = null;
                }
                else
                {
                    editControl.InitWordApp();
                }
                // Selecting in the document turns follow mode off and sends the selected paragraph
                // to the screen. Unless Selection is 1, the summary manager also checks the
                // selection.
                editControl.SelectionChanged += (s, e) =>
                {
                    try
                    {
                        editControl.DocumentManager.IsFolow = false;
                        IsChecked = false;
                        RaisePropertyChanged(() => IsChecked);
                    }
                    catch { }
                    Task.Factory.StartNew(() =>
                      {
                          try
                          {
                              summaryManager?.SendHighFrequencyParagraphMessage(e.Data);
                          }
                          catch
                          {
                          }
                      });
                    if (settings?.Selection == 1) return;
                    summaryManager?.CheckSelection(e.Data);
                };
            }
            catch (NotSupportWpsException ex)
            {
                //提示很不完善，但已通知用户
                //如果变更了提示文案，一定要去检查原因，不是组件不支持
                LogManager.SystemLogger.Error(ex, "Word 初始化失败");
                OnWordNotInstall();
            }
            catch (Exception e)
            {
                LogManager.SystemLogger.Error(e, "Word 初始化失败");
                eventAggregator.Notify(new NotificationMessage { Text = "Word 初始化失败" });
            }

            // isInitWord makes the file subscriptions and the load-finished message happen only on
            // the first InitDocument.
            if (!isInitWord)
            {
                isInitWord = true;
                SubscribFileMessage();
                eventAggregator.Notify(new WordLoadFinishMessage());
            }

            //开启文件监控
            editControl.StartWordDogTimer();
            // Added on every InitDocument call, unlike the file subscriptions guarded above.
            eventAggregator.Subscribe<UIAutomationWordRangeMessage>(msg =>
            {
                editControl.DocumentManager.WordRangeSelect(msg.Offset);
            });
        }

        /// <summary>
        /// 通知主窗体组件最终未获取到控件
        /// </summary>
        public void OnWordNotInstall()
        {
            // The summary is marked unavailable at once. After 3 s it is hidden on the dispatcher,
            // so the full-text view takes its place.
            LogManager.SystemLogger.Debug("设置摘要笔录不可用状态");
            eventAggregator.Notify(new SummaryNoteAvialableMessage(false));
            Task.Factory.StartNew(() =>
            {
                LogManager.SystemLogger.Debug("等待3秒自动切换到原始音字转换材料");
                Thread.Sleep(3000);
                LogManager.SystemLogger.Debug("开始切换到全文笔录界面");
                dispatcherService.BeginInvoke(() =>
                {
                    HideWord();
                });
            });
            LogManager.SystemLogger.Debug("完成笔录界面切换");
        }
        public void Folow()
        {
            // Toggles follow mode in the document and mirrors the new value in IsChecked.
            DataBuryingManager.AddOperationData(OperationType.Trackstop, OperationArea.Toolbar);
            editControl.DocumentManager.IsFolow = !editControl.DocumentManager.IsFolow;
            this.IsChecked = editControl.DocumentManager.IsFolow;
            RaisePropertyChanged(() => IsChecked);
        }

        /// <summary>
        /// Places the transform mark at range, or wherever the document manager chooses for null.
        /// Removing the handler before adding it keeps MarkDeleted subscribed exactly once.
        /// </summary>
        private bool InsertTransform(RangeWrapper range)
        {
            try
            {
                DataBuryingManager.AddOperationData(OperationType.StartTransform, OperationArea.Toolbar);
                editControl.DocumentManager.InsertTransformMark(range);
                editControl.DocumentManager.MarkDeleted -= InsertTransform;
                editControl.DocumentManager.MarkDeleted += InsertTransform;
                // The flag is set only after the mark is placed, so a failed insertion leaves
                // transcription off and returns false.
                StateBase.IsTransforming = true;
                editControl.DocumentManager.ChangeDocumentTextMenu(StopTransformMenu, StateBase.IsTransforming);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "插入转写异常");
                eventAggregator.Notify(new NotificationMessage { Text = "插入转写异常" });
                return false;
            }
        }
        private void Btn_InsertTransform()
        {
            InsertTransform();
        }

        private void UpdateTransferStatus()
        {
            // Called back by the control; it reinserts the mark only while transcription is on.
            if (StateBase.IsTransforming)
            {
                InsertTransform();
            }
        }
        private bool InsertTransform()
        {
            return InsertTransform(null);
        }

        private void InsertTransform(object sender, EventArgs<RangeWrapper> args)
        {
            // Restores the transform mark at the deleted mark's range, but only while
            // transcription is on and no transform range remains.
            if (!StateBase.IsTransforming) return;
            try
            {
                if (editControl.DocumentManager.GetTransformRange2() == null)
                {
                    InsertTransform(args.Data);
                }
            }
            catch { }
        }
        private void Btn_StopTransform()
        {
            StopTransform();
        }

        private bool StopTransform()
        {
            try
            {
                DataBuryingManager.AddOperationData(OperationType.StopTransform, OperationArea.Toolbar);
                // The flag is cleared before the mark. If clearing the mark raises MarkDeleted,
                // the handler finds transcription off and returns without putting the mark back.
                StateBase.IsTransforming = false;
                editControl.DocumentManager.ChangeDocumentTextMenu(StopTransformMenu, StateBase.IsTransforming);
                editControl.DocumentManager.ClearTransformMark();
                summaryManager.Clear();
                // After stopping, the high-frequency paragraph is resent with a null argument on a
                // task.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        summaryManager?.SendHighFrequencyParagraphMessage(null);
                    }
                    catch
                    {
                    }
                });
                return true;
            }
            catch (Exception err)
            {
                LogManager.SystemLogger.Error(err);
                eventAggregator.Notify(new NotificationMessage { Text = "停止转写异常" });
                return false;
            }
        }

        private void Mark()
        {
            try
            {
                DataBuryingManager.AddOperationData(OperationType.Mark, OperationArea.Toolbar);
                var message = "当前位置不在转写区域，无法标记";
                // Marks the audio position of the bookmark under the cursor. An empty reply from
                // the document manager means success; the player then gets the mark and all mark
                // times are saved.
                var range = editControl.DocumentManager.GetCurrentBookMark();
                if (range != null)
                {
                    int pos;
                    if (TryParseTimestamp(range.Name, out pos))
                    {
                        message = editControl.DocumentManager.Mark(pos, range);
                        if (string.IsNullOrEmpty(message))
                        {
                            dispatcherService.BeginInvoke(() => audioPlayerControl.Mark(pos));
                            MarksManager.SaveToFile(editControl.DocumentManager.MarkTimes);
                        }
                    }
                }
                // Any message is shown to the user, including the default one when the cursor is
                // not on a timed bookmark.
                if (!string.IsNullOrEmpty(message))
                {
                    eventAggregator.Notify(new NotificationMessage { Text = message });
                }
            }
            catch (Exception err)
            {
                LogManager.SystemLogger.Error(err, "标记异常");
                eventAggregator.Notify(new NotificationMessage { Text = "标记异常" });
            }
        }

        private void MarkCancel()
        {
            try
            {
                DataBuryingManager.AddOperationData(OperationType.CancelMark, OperationArea.Toolbar);
                var message = "当前位置不在转写区域，无法取消标记！";
                // Follows the same steps as Mark. On success the position is removed from the
                // player, and the remaining mark times are saved.
                var range = editControl.DocumentManager.GetCurrentBookMark();
                if (range != null)
                {
                    int pos;
                    if (TryParseTimestamp(range.Name, out pos))
                    {
                        message = editControl.DocumentManager.MarkCancel(pos, range);
                        if (string.IsNullOrEmpty(message))
                        {
                            dispatcherService.BeginInvoke(() => audioPlayerControl.RemoveMark(new List<int> { pos }));
                            MarksManager.SaveToFile(editControl.DocumentManager.MarkTimes);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(message))
                {
                    eventAggregator.Notify(new NotificationMessage { Text = message });
                }
            }
            catch (Exception err)
            {
                LogManager.SystemLogger.Error(err, "取消标记异常");
                eventAggregator.Notify(new NotificationMessage { Text = "取消标记异常" });
            }
        }
        /// <summary>
        /// 由光标反算时间、引用对象
        /// </summary>
        private void ListenBack()
        {
            try
            {
                // Plays from the time in the cursor's bookmark name. Without a timed bookmark,
                // nothing plays and no message appears.
                var range = editControl.DocumentManager.GetCurrentBookMark();
                if (range != null)
                {
                    int pos;
                    if (TryParseTimestamp(range.Name, out pos))
                    {
                        dispatcherService.BeginInvoke(() => audioPlayerControl.Play(pos));
                    }
                }
            }
            catch (Exception err)
            {
                LogManager.SystemLogger.Error(err, "回听异常");
                eventAggregator.Notify(new NotificationMessage { Text = "回听异常" });
            }
        }

        private void ListenBack(int position)
        { 
            try
            {
                // Plays from the given position directly, without reading any bookmark.
                dispatcherService.BeginInvoke(() => audioPlayerControl.Play(position));
            }
            catch (Exception err)
            {
                LogManager.SystemLogger.Error(err, "回听异常");
                eventAggregator.Notify(new NotificationMessage { Text = "回听异常" });
            }
        }

        private void AddHotword()
        {
            // Only a non-empty selection is offered as a hot word.
            string text = editControl.WordSelectionManager.GetSelectionText();
            if (!string.IsNullOrEmpty(text))
            {
                eventAggregator.Notify(new InsertHotWordMessage { InsertHotWord = text });
            }
        }
        private void InsertFullTranformText(string micName, string text, int beginTime)
        {
            try
            {
                // Adds the speaker prefix when the speaker changes. For example, an empty last
                // paragraph gets 待定1： followed by the text, and the same speaker continuing gets
                // only the text.
                if (fullEditControl.Document == null) return;

                micName += "：";
                var lastParagraph = fullEditControl.Document.Paragraphs.Last();
                if (lastParagraph == null) return;

                var lastText = fullEditControl.Document.GetText(lastParagraph.Range);

                if (string.IsNullOrEmpty(lastText))
                {
                    AppendText(micName + text, beginTime);
                }
                else if (!lastText.StartsWith(micName))
                {
                    // A different speaker after a sentence-ending mark or a comma starts a new
                    // line. Without one, a full stop is added first: last text 待定1：好 followed by
                    // 待定2 gives 。, a line break, then 待定2： and the text.
                    if (lastText.EndsWith(@"，") || lastText.EndsWith(@"。") || lastText.EndsWith(@"！") || lastText.EndsWith(@"？"))
                    {
                        AppendText(Environment.NewLine + micName + text, beginTime);
                    }
                    else
                    {
                        AppendText(@"。" + Environment.NewLine + micName + text, beginTime);
                    }
                }
                else
                {
                    AppendText(text, beginTime);
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }
        //没有样式控制放在主线程，性能高
        private void AppendText(string text, int beginTime)
        {
            // Appends at the end of the document, bookmarks the new range with an audio position
            // and colours it, all on the control's thread.
            fullEditControl.BeginInvoke(new MethodInvoker(() =>
            {
                try { 

                // For example, beginTime 1200 with LastAudioSize 60000 gives the bookmark
                // BK_61200, which TryParseTimestamp reads back as 61200.
                var range = fullEditControl.Document.AppendText(text);
                try
                {
                    // The bookmark name adds the audio already recorded to this message's begin
                    // time, so positions stay valid across recordings; a null trial (no hearing
                    // opened yet) skips the bookmark.
                    fullEditControl.Document.CreateBookmark(range, $"BK{"_"}{beginTime + currentTrial.LastAudioSize}");
                }
                catch { }
                var cp = fullEditControl.Document.BeginUpdateCharacters(range);
                // Text appended during transcription is black; text appended otherwise is blue,
                // RGB 1, 115, 199.
                if (StateBase.IsTransforming)
                {
                    cp.ForeColor = Color.Black;
                }
                else
                {
                    cp.ForeColor = Color.FromArgb(1, 115, 199);
                }

                fullEditControl.Document.EndUpdateCharacters(cp);
            }
                catch(Exception err)
                {
                    LogManager.SystemLogger.Error(err);
                }
            }));
        }
    }
}
