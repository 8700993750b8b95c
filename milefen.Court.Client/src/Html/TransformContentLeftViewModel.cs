/*
 * Takes transcription messages from the message queue, adds a speaker name and an optional
 * translation, and republishes them as events for TransformContentLeftView. It also relays audio
 * position, player opening and settings messages from the event aggregator. The queue processor is
 * registered for the court id at once if that id is already set, and otherwise when
 * CourtIdInitMessage arrives. Incoming text is handled on a background task, so MessageRevieved is
 * raised off the UI thread. InsertText and ListenBack send the view's requests back out through
 * the aggregator.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using milefen.Court.Client.Service;
using milefen.Court.Client.Events;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Core;
using milefen.Court.Client.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
namespace milefen.Court.Client.Html
{
    [POCOViewModel]
    public class TransformContentLeftViewModel : ViewModelBase
    {
        readonly IMessageService messageConsumer;
        readonly IMicrophoneManager microphoneManager;
        readonly IEventAggregator eventAggregator;

        SpeakMessageProcessor smProcesser;
        TrialInfoObject currentTrial;
        Dictionary<string, string> micLanguage;
        BusinessService businessService;
        /// <summary>
        /// Read once at construction; when true, queue messages are dropped before any processing.
        /// </summary>
        bool isBigScreen = ScreenResolutionHelper.CheckScreenResolutionHelper();
        /// <summary>
        /// 获取后台转换的内容
        /// </summary>
        public EventHandler<EventArgs<Tuple<string, SpeakMessage>>> MessageRevieved;

        /// <summary>
        /// 获取音频播放秒数，以得到当前播放片段
        /// </summary>
        public EventHandler<EventArgs<int>> AudioPositionChanged;
        /// <summary>
        /// 打开播放器时显示内容
        /// </summary>
        public EventHandler ShowPlayAudio;

        /// <summary>
        /// Every subscription is made here, once per instance.
        /// </summary>
        public TransformContentLeftViewModel()
        {
            {
                this.messageConsumer = this.GetService<IMessageService>();
                this.microphoneManager = this.GetService<IMicrophoneManager>();
                this.eventAggregator = this.GetService<IEventAggregator>();
                this.businessService=new BusinessService();
                this.currentTrial = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo;
                this.smProcesser = new SpeakMessageProcessor();
                // Registers smProcesser for SpeakMessage on the queue of the given court id.
                Action<string> Func_MQInit = x =>
                {
                    messageConsumer.RegisterProcesser<SpeakMessage>(x, smProcesser);
                };


                // A court id that is already known registers at once; otherwise registration waits
                // for CourtIdInitMessage.
                if (ConfigurationService.IsInitCourtId)
                {
                    Func_MQInit(ConfigurationService.CourtId);
                }
                else
                {
                    this.eventAggregator.Subscribe<CourtIdInitMessage>(x =>
                    {
                        Func_MQInit(x.CourtId);
                    });
                }
               

                smProcesser.MessageRecieved += (s, e) =>
                {
                    if (isBigScreen)
                        return;
                    Task.Factory.StartNew
                   (
                       () =>
                       {
                           // Messages with Pgs 0 are dropped here, so the view only receives other
                           // values.
                           if (e.Data.Pgs == 0)//不处理整段
                               return;

                           // The speaker name is the matching available microphone's Name, or 待定
                           // plus its Seq when that name is empty, or 待定 alone when no microphone
                           // matches.
                           var m = microphoneManager.GetAvaliavle().Where(x => x.MicId == e.Data.MicroId).FirstOrDefault();//动态诉讼角色  
                           var smName = m == null ? "待定" : string.IsNullOrEmpty(m.Name) ? "待定" + m.Seq : m.Name;


                           try
                           {
                               //从驱动器相应的话筒获取语言类型
                               if (this.micLanguage != null)
                               {
                                   // micLanguage maps microphone id to a language name; with no
                                   // entry the pair is default, its Value is null, and the text
                                   // passes through unchanged.
                                   var lang = this.micLanguage.Where(y => y.Key == m.MicId).FirstOrDefault();
                                   if (lang.Value == MicLanguageType.uygur.ToString())
                                   {
                                       var sp = new { Text = e.Data.Text, Language = "ugcn" };
                                       string result = businessService.TransMicLanguage(sp);

                                       // Keeps the first segment between bracket characters, so a
                                       // result of [abc]def yields abc.
                                       result = result.Split(new char[2] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
                                       e.Data.Text = result;

                                   }
                                   else if(lang.Value == MicLanguageType.english.ToString()) //2016-12-13 日常使用需求，目前用户要求针对同传翻译
                                   {
                                       var sp = new { Text = e.Data.Text, Language = "encn" };
                                       string result = businessService.TransMicLanguage(sp);
                                       result = result.Split(new char[2] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
                                       //判断result开始字符是否为“.”，如果是替换成“。”
                                       if (result.Length>0 && result[0]=='.')
                                       {
                                          result = "。" +result.Substring(1);
                                       }
                                       e.Data.Text = result;
                                   }
                               }
                           }
                           catch
                           {
                           }
                           // Raised whether or not translation succeeded; any exception above
                           // leaves the text as it was received.
                           this.MessageRevieved?.Invoke(this, new EventArgs<Tuple<string, SpeakMessage>>()
                           {
                               Data = new Tuple<string, SpeakMessage>(smName, e.Data)
                           });

                       }
                   );
                };



                //获取音频播放秒数，并传送至左边editControl测定
                this.eventAggregator.Subscribe<AudioPosMessage>(x =>
                {       
                    // Forwards the playback position in seconds, which the view uses to shade the
                    // matching bookmarks.
                    this.AudioPositionChanged?.Invoke(this, new EventArgs<int>
                    {
                        Data = x.AudioPosition
                    });
                });

                //打开播放器时显示内容
                this.eventAggregator.Subscribe<PlayAudioMessage>(x =>
                {
                    // Only opening the player triggers the bookmark rebuild in the view.
                    if (x.IsOpen)
                    {
                        this.ShowPlayAudio?.Invoke(this, new EventArgs());
                    }
                });

                this.eventAggregator.Subscribe<TransMicMessage>(x =>
                {
                    try
                    {
                        // A null map keeps the previous one.
                        if (x.MicLanguage != null)
                        {
                            this.micLanguage = x.MicLanguage;
                        }
                    }
                    catch { }
                });

                //获取系统设置消息
                this.eventAggregator.Subscribe<SystemSettingsChangedMessage>(x =>
                {
                    try
                    {
                        // Copy type 0 enables the left-click menu in the view.
                        this.IsMouseCopy = x.Message.CopyType == 0;
                    } catch(Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex, "系统设置处理失败！");
                    }
                });
            }
        }
        //插入文本内容
        public void InsertText(string text)
        {
            // Sent as body text, not a header, to whatever subscribes to InsertTextMessage.
            this.eventAggregator.Notify<InsertTextMessage>(new InsertTextMessage
            {
                IsHeader = false,
                Text = text
            });
        }

        //插入回听信息
        public void ListenBack(int position)
        {
            // The position is the seconds value the view parsed from a bookmark name.
            this.eventAggregator.Notify(new LearningListenBackMassage
            {
                Position = position,
            });
        }
        //支持鼠标复制
        public bool IsMouseCopy { get; set; }
    }
}
