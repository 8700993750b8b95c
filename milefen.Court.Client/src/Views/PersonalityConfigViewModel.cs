/*
 * Keeps the case's list of hot words in step with the servers. The list can be changed from the
 * settings view, from keyboard shortcuts and from imported text files. On DoInitializationMessage
 * it fetches the case's words from the service and republishes them, and its own
 * PersonalityConfigViewMessage handler then fills HotWords and uploads the joined list. Each edit
 * path (Add followed by SaveHotWords, Remove, Change, ToFoeHotword) changes HotWords, reports the
 * index through CollectionChanged, stores the normal and foe words with SyncHotWordsService, and
 * uploads the joined list with AddHotWordsTotalToService. ForceHotWords is a separate set that
 * SyncForceHotWordsService keeps in step and posts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using System.Reflection;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Events;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service.Local;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service;
using System.IO;
using milefen.Court.Client.Service.MQ;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// The service properties below resolve their services through DevExpress MVVM's GetService,
    /// which yields null when nothing is registered; the constructor checks for that case with the
    /// event aggregator.
    /// </summary>
    [POCOViewModel]
    public class PersonalityConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// These court, app and case identifiers go into the server requests. caseInfoId and caseNo
        /// are read from the logged-in principal and are read again on each
        /// DoInitializationMessage.
        /// </summary>
        private string courtId;
        private string appId;
        private string caseInfoId;
        private string caseNo;
        /// <summary>
        /// Sent as the data field in place of an empty word string, so an update request never
        /// carries empty data.
        /// </summary>
        private const string milefen = "示例公司";
        /// <summary>
        /// Read only by SendHotWords, which sends nothing while this is null.
        /// </summary>
        private HotWordsMessageProcessor hwmProcessor;
        /// <summary>
        /// Holds the extra words from the latest PatchResultMessage; AddAllWordTextService appends
        /// them to every later upload.
        /// </summary>
        private string patchResultHotWord;
        /// <summary>
        /// Tells the view how HotWords changed: the operation and the affected index, with -1 for
        /// Init, which means the whole list was loaded. Add and Change pass the current position,
        /// while Remove and BringToFront pass the position before the move.
        /// </summary>
        public Action<milefen.Court.Client.Service.Entity.ListOperation, int> CollectionChanged;

        /// <summary>
        /// 热词转为误报热词回调函数原型委托
        /// </summary>
        /// <param name="sCaption"></param>
        public delegate void TmyConvertToFoeEvent(string sCaption);

        /// <summary>
        /// 添加热词给服务端回调函数原型委托
        /// </summary>
        public delegate Task AddTotalHotWordsToServiceEvent();

        public TmyConvertToFoeEvent TmyConvFoe;
        public AddTotalHotWordsToServiceEvent AddTotalHotWordsToService;

        /// <summary>
        /// Default-address service used by AddWordTextService. GetHotwordsFromService replaces it
        /// on each call, while the other sync methods build their own instance for the control
        /// center address.
        /// </summary>
        BusinessService busiService = null;
        public PersonalityConfigViewModel()
        {
            busiService = new BusinessService();
            this.courtId = ConfigurationService.CourtId;
            this.appId = ConfigurationService.AppId;
            // If the principal is not a LoginPrincipal, the null-conditional chain leaves
            // caseInfoId and caseNo null until a DoInitializationMessage refreshes them.
            this.caseInfoId = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseInfoId;
            this.caseNo = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseNo;
            // All subscriptions are made only when an event aggregator is available, and so is the
            // creation of the HotWords list; without an aggregator HotWords stays null.
            if (EventAggregator != null)
            {
                this.EventAggregator.Subscribe<milefen.Court.Client.Messages.InsertHotWordMessage>(s =>
                {
                    // Runs on the dispatcher so that the list change and CollectionChanged happen
                    // on the UI thread. Add may accept only part of the words before SaveHotWords
                    // stores them, and any exception becomes one generic notice.
                    DispatcherService.BeginInvoke(async () =>
                    {
                        try
                        {
                            this.Add(s.InsertHotWord);
                            await this.SaveHotWords();
                        }
                        catch
                        {
                            EventAggregator.Notify(new NotificationMessage { Text = "添加热词失败" });
                        }
                    });
                });
                //对应的热词快捷键
                EventAggregator.Subscribe<milefen.Court.Client.Messages.KeyboardHookMessage>(s =>
                {
                    // Key codes 112 to 135 map to list positions 0 to 23. For example, code 114
                    // inserts the third word, and a code past the end of the list does nothing.
                    int i = (int)s.Key;
                    if (i >= 112 && i <= 135)
                    {
                        //快捷键操作
                        int index = (int)s.Key - 112;
                        if (index < this.HotWords.Count)
                        {
                            EventAggregator.Notify(new milefen.Court.Client.Messages.InsertTextMessage()
                            {
                                Text = this.HotWords[index].Hotword,
                                IsHeader = false
                            });

                            // The force-word sync starts on the thread pool and is not awaited, so
                            // the key handler returns at once and a failing request is not
                            // reported here.
                            Task.Factory.StartNew(async() =>
                            {
                                await SyncForceHotWordsService(this.HotWords[index].Hotword, 1, "");
                            });
                        }
                    }
                });
                this.HotWords = new List<HotWordSplit>();
                this.EventAggregator.Subscribe<milefen.Court.Client.Messages.PersonalityConfigViewMessage>(async msg =>
                {
                    // Both strings are split on commas and appended to HotWords without clearing
                    // it. For example, TmyHotword "a,b" and FoeHotword "c" add a, b and a
                    // foe-flagged c, in that order.
                    var AllHotwords = msg.AllHotwords;
                    if (!string.IsNullOrEmpty(AllHotwords.TmyHotword) && AllHotwords.TmyHotword.Length > 0)
                    {
                        var HotwordsArray = AllHotwords.TmyHotword.Split(',');
                        foreach (var item in HotwordsArray)
                            this.HotWords.Add(new HotWordSplit { Hotword = item });
                    }
                    if (!string.IsNullOrEmpty(AllHotwords.FoeHotword) && AllHotwords.FoeHotword.Length > 0)
                    {
                        var HotwordsArray = AllHotwords.FoeHotword.Split(',');
                        foreach (var item in HotwordsArray)
                            this.HotWords.Add(new HotWordSplit { Hotword = item, IsFoeHotword = true });
                    }
                    //添加集合均在UI线程，故使用集合CollectionChanged可行
                    if (this.HotWords.Any())
                        CollectionChanged?.Invoke(ListOperation.Init, -1);
                    // Uploaded once the case's words are in the list, not the empty list before them.
                    await AddHotWordsTotalToService();
                });
                // The hearing is loaded: its case, whose hot words go to this list and the vocabularies.
                this.EventAggregator.Subscribe<milefen.Court.Client.Messages.DoInitializationMessage>(async msg =>
                {
                    // The identifiers are read again before the query because
                    // GetHotwordsFromService sends them.
                    this.caseInfoId = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseInfoId;
                    this.caseNo = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseNo;
                    var words = await GetHotwordsFromService();
                    // Null comes back when there is no court id or the request failed; in that
                    // case nothing is published.
                    if (words == null)
                        return;
                    var info = words.ToObject<HotWordInfo>();
                    // The normal words are taken from the response's hotword property after
                    // deserialising. The same info object then goes to this class's own handler
                    // and to ForPersonalityConfigViewMessage subscribers.
                    info.TmyHotword = (string)words["hotword"];
                    EventAggregator.Notify(new milefen.Court.Client.Messages.PersonalityConfigViewMessage { AllHotwords = info });
                    EventAggregator.Notify(new milefen.Court.Client.Messages.ForPersonalityConfigViewMessage { AllHotwords = info });
                });
                this.EventAggregator.Subscribe<milefen.Court.Client.Messages.PatchResultMessage>(async msg =>
                {
                    // Thread.Sleep blocks the thread delivering the message for five seconds. Only
                    // then are the patch words stored and the full list uploaded with them.
                    Thread.Sleep(5000);
                    this.patchResultHotWord = msg.PatchResultHotWord;
                    await AddHotWordsTotalToService();
                });
            }
        }
        /// <summary>
        /// Publishes the word for insertion into the text with IsHotWord set; unlike the keyboard
        /// shortcut, it leaves ForceHotWords untouched.
        /// </summary>
        public void InsertHotWord(string hotword)
        {
            EventAggregator.Notify(new milefen.Court.Client.Messages.InsertTextMessage()
            {
                Text = hotword,
                IsHeader = false,
                IsHotWord = true
            });
        }
        /// <summary>
        /// Joins every entry, normal and foe alike, in list order: entries a and a foe-flagged b
        /// give "a,b".
        /// </summary>
        public string getHotTextOfStr()
        {
            return String.Join(",", HotWords.Select(item => item.Hotword).ToList());
        }
        /// <summary>
        /// Joins the force set in its current order, which is insertion order with replaced words
        /// moved to the end.
        /// </summary>
        public string getForeceHotTextOfStr()
        {
            return String.Join(",", ForceHotWords);
        }
        public IEventAggregator EventAggregator { get { return this.GetService<IEventAggregator>(); } }
        public IMessageBoxService MessageBoxService { get { return this.GetService<IMessageBoxService>(); } }
        public IDispatcherService DispatcherService { get { return this.GetService<IDispatcherService>(); } }
        public String WordText { get; set; }
        public List<HotWordSplit> HotWords { get; set; }
        public ObservableCollection<string> ForceHotWords = new ObservableCollection<string>();
        /// <summary>
        /// Merges the edited list with the server's default words, uploads the result through the
        /// default-address service, then writes the edited words to the local file.
        /// </summary>
        public async Task AddWordTextService()
        {
            string HotWordsInService = string.Empty,
                   HotWordExceptService = string.Empty;
            // A failing default-word query is swallowed and leaves HotWordsInService empty.
            try
            {
                var requestDefaultHotWord = new
                {
                    appId = ConfigurationService.AppId,
                    caseInfoId = caseInfoId,
                    courtId = ConfigurationService.CourtId,
                    cmd = "update"
                };
                HotWordsInService = await busiService.SearchDefaultHotWordTrailMix(requestDefaultHotWord);
            }
            catch
            {
            }
            // Edited words come first: edited "a,b" with server "c" gives "a,b,c", edited empty
            // with server "c" gives "c", and both empty gives an empty string.
            var EditHotText = this.getHotTextOfStr();//编辑后的热词
            if (!string.IsNullOrEmpty(EditHotText))
                HotWordExceptService = string.IsNullOrEmpty(HotWordsInService) ? EditHotText : EditHotText + "," + HotWordsInService;
            else
                HotWordExceptService = string.IsNullOrEmpty(HotWordsInService) ? EditHotText : HotWordsInService;
            // An empty merged string is replaced by the milefen constant.
            var request = new
            {
                appId = this.appId,
                caseInfoId = this.caseInfoId,
                courtId = this.courtId,
                data = String.IsNullOrEmpty(HotWordExceptService) ? milefen : HotWordExceptService,
                cmd = "update"
            };
            try
            {
                var result = await busiService.GetHotWordTrialMix(request);

                // An error property with a non-empty value is shown as its message; an exception
                // from the request is swallowed.
                if (result.Property("error") != null && result.Property("error").Value.ToString() != "")
                {
                    var error = result["error"].Value<JToken>();
                    var msg = error["message"].Value<string>();
                    EventAggregator.Notify(new NotificationMessage { Text = msg });
                }
            }
            catch
            {
            }
            // The file gets only the edited words, not the merged string, whether or not the
            // upload worked.
            HotWordManager.SaveToFile(EditHotText);
        }
        /// <summary>
        /// 添加集合内容集中补偿于Server端
        /// </summary>
        /// <param name="sHotWords">添加到server热词集合补偿</param>
        /// <returns></returns>
        public async Task AddAllWordTextService(string sHotWords)
        {
            // Patch words are appended when present: sHotWords "a,b" with patch "c" gives "a,b,c".
            string HotText = (string.IsNullOrEmpty(this.patchResultHotWord) == false) ? (sHotWords = sHotWords + "," + this.patchResultHotWord) : sHotWords;
            try
            {
                // This call uses the control center address rather than the shared default-address
                // instance.
                BusinessService busiService = new BusinessService(ConfigurationService.ControlCenterURL);
                var request = new
                {
                    appId = ConfigurationService.AppId,
                    caseInfoId = this.caseInfoId,
                    courtId = ConfigurationService.CourtId,
                    data = String.IsNullOrEmpty(HotText) ? milefen : HotText,
                    cmd = "update"
                };
                var result = await busiService.GetHotWordTrialMix(request);

                if (result.Property("error") != null && result.Property("error").Value.ToString() != "")
                {
                    var error = result["error"].Value<JToken>();
                    var msg = error["message"].Value<string>();
                    EventAggregator.Notify(new NotificationMessage { Text = msg });
                }
                //将热词发送至Service端
                this.SendHotWords();
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "热词添加失败！");
            }
            // The file gets the combined text even when the upload failed.
            HotWordManager.SaveToFile(HotText);
        }
        /// <summary>
        /// 发送热词到预报警服务器
        /// </summary>
        public void SendHotWords()
        {
            try
            {
                // Sends every word, including foe-flagged ones; failures are logged, not thrown.
                var HotWord = HotWords.Select(item => item.Hotword).ToList();
                if (hwmProcessor != null)
                    hwmProcessor.Send(new HotWordsMessage { HotWords = HotWord });
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "热词集合发送失败！");
            }
        }
        /// <summary>
        /// 全集热词上传
        /// </summary>
        /// <returns></returns>
        public async Task AddHotWordsTotalToService()
        {
            // Called after every edit and whenever new case words arrive.
            await AddAllWordTextService(getHotTextOfStr());
        }

        /// <summary>
        /// Joins the non-null values of the public properties of the model's runtime type with
        /// commas, in the order reflection returns them.
        /// </summary>
        private string JoinData<T>(T model) => string.Join(",", model.GetType().GetProperties()
                                                          .Where(item => item.GetValue(model, null) != null)
                                                          .Select(item => item.GetValue(model, null)).ToList());
        /// <summary>
        /// 热词格式正则表达式
        /// </summary>
        private static string RegexStr = @"^[\u4e00-\u9fa5]+$";

        /// <summary>
        /// Returns an empty string when the word is accepted; otherwise it returns the message,
        /// which it has also shown. Checks stop at the first failure: blank or placeholder text,
        /// then, for additions only, a list already holding 100 words, then a duplicate. A word
        /// equal to oldHotText is not a duplicate, so renaming a word to its own text passes.
        /// </summary>
        public string CheckHotWord(string hotText, bool isAdd, string oldHotText)
        {
            string ErrMsg = string.Empty;
            if (string.IsNullOrWhiteSpace(hotText)
                || hotText.Trim().Equals("请输入个性化词汇"))
            {
                ErrMsg = "热词不能为空，请重新输入!";
            }
            else if (isAdd && HotWords.Count >= 100)
            {
                ErrMsg = "热词超过上限100个!";
            }
            //增加修改热词列表中已有热词的重复性判断
            else if (HotWords.Where(item => item.Hotword.Equals(hotText)).FirstOrDefault() != null
                && hotText != oldHotText)
            {
                ErrMsg = hotText + " 已经存在！";
            }
            if (!string.IsNullOrEmpty(ErrMsg))
                EventAggregator.Notify(new NotificationMessage { Text = ErrMsg });
            return ErrMsg;
        }
        /// <summary>
        /// 决定是要添加误报热词吗
        /// </summary>
        /// <param name="forcehot"></param>
        /// <param name="oldforcehot"></param>
        private async Task SyncForceHotWordsService(string forcehot, int oprate, string oldforcehot)
        {
            bool RepeatHotWord = false;
            //0表示为减少，1表示新增，2表示上下级联动更新
            if (oprate == 0)
            {
                if (ForceHotWords.Contains(forcehot))
                {
                    //说明本来就存在于有效误报热词集中的
                    ForceHotWords.Remove(forcehot);
                    RepeatHotWord = true;
                }
            }
            else if(oprate == 1)
            {
                if (!ForceHotWords.Contains(forcehot))
                {
                    ForceHotWords.Add(forcehot);
                    RepeatHotWord = true;
                }
            }
            else if(oprate == 2)
            {
                if (ForceHotWords.Contains(oldforcehot))
                {
                    ForceHotWords.Remove(oldforcehot);
                    // Removing and then adding puts the replacement at the end of the set, not at
                    // the old position.
                    ForceHotWords.Add(forcehot);
                    RepeatHotWord = true;
                }
            }

            if (RepeatHotWord)
            {
                BusinessService busiService = new BusinessService(ConfigurationService.ControlCenterURL);
                string foecehotword = this.getForeceHotTextOfStr();
                var requestforeceHotWord = new
                {
                    caseInfoId = caseInfoId,
                    data = string.IsNullOrEmpty(foecehotword) ? "" :foecehotword
                };
                await busiService.SyncForceHotWordsTrialMix(requestforeceHotWord);
            }
        }
        /// <summary>
        /// 同步客户端误报热词到控制中心、个性化热词服务
        /// </summary>
        private async Task SyncHotWordsService()
        {
            BusinessService busiService = new BusinessService(ConfigurationService.ControlCenterURL);

            string HotText_Trm = string.Join(",", HotWords.Where(item => object.Equals(false, item.IsFoeHotword))
                                                      .Select(item => item.Hotword).ToList());
            string HotFoeText_Trm = string.Join(",", HotWords.Where(item => object.Equals(true, item.IsFoeHotword))
                                                          .Select(item => item.Hotword).ToList());
            dynamic model_user = await GetHotwordsFromService();
            // When the read returns null, nothing is stored; callers still go on to upload the
            // joined list.
            if (model_user != null)
            {
                var requestUpdate = new
                {
                    caseInfoId = this.caseInfoId,
                    courtId = this.courtId,
                    caseNo = this.caseNo,
                    courtCode = ConfigurationService.CourtCode,
                    hotword = HotText_Trm,
                    foeHotword = HotFoeText_Trm,
                    dsrHotword = model_user.dsrHotword,
                    personName = model_user.personName,
                    personNameAuto = model_user.personNameAuto,
                    placeName = model_user.placeName,
                    placeNameAuto = model_user.placeNameAuto,
                    othersNameAuto = model_user.othersNameAuto
                };
                await busiService.SyncHotWordsTrialMix(requestUpdate);
            }
        }
        /// <summary>
        /// 同步误报热词到控制中心
        /// </summary>
        private async Task SyncFoeHotWordsService()
        {
            // Sends only the court id and the foe words, joined in list order.
            BusinessService busiService = new BusinessService(ConfigurationService.ControlCenterURL);
            var FoeList = this.HotWords.Where(item => object.Equals(true, item.IsFoeHotword)).Select(item => item.Hotword).ToList();
            string foeHotText = string.Join(",", FoeList);
            var requestFoeHotWord = new
            {
                courtId = ConfigurationService.CourtId,
                foeHotword = string.IsNullOrEmpty(foeHotText) ? "" : foeHotText
            };
            await busiService.SyncHotWordsTrialMix(requestFoeHotWord);
        }
        /// <summary>
        /// 获取服务端个性化热词内容集合
        /// </summary>
        /// <returns></returns>
        private async Task<JObject> GetHotwordsFromService()
        {
            JObject result = null;
            // No request is made without a court id. Both that case and a failing request, which
            // is logged, return null.
            if (!string.IsNullOrEmpty(ConfigurationService.CourtId))
            {
                // Replaces the shared busiService field, so AddWordTextService then uses this
                // instance.
                busiService = new BusinessService();
                //使用最新的个性化热词查询Service
                var request = new
                {
                    caseInfoId = this.caseInfoId,
                    caseNo = this.caseNo,
                    courtCode = ConfigurationService.CourtCode,
                    courtId = this.courtId
                };
                try
                {
                    result = await busiService.GetHotWordTrialMix(request);
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex);
                }
            }
            return result;
        }
        /// <summary>
        /// 导入个性化热词
        /// </summary>
        /// <returns></returns>
        public async Task Import()
        {
            // Each distinct non-empty line becomes words: the lines are joined with spaces and Add
            // splits on spaces again, so a line holding "a b" adds two words. Add stops at the
            // 100-word limit, and the saved list holds whatever was accepted.
            OpenFileDialog ofDialog = new OpenFileDialog();
            ofDialog.Title = "请选择文件";
            ofDialog.Filter = "文本文件|*txt";
            ofDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (ofDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    var words = ReadText(ofDialog.FileName);
                    if (words.Count > 0)
                    {
                        Add(String.Join(" ", words));
                        await SaveHotWords();
                    }
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(String.Format("导入热词异常 {0}", ex));
                }
            }
        }
        /// <summary>
        /// Trims lines, drops blank ones and removes repeats while keeping the first occurrence.
        /// For lines " a ", "", "a", "b" it returns a and b. Text is decoded with Encoding.Default;
        /// a read failure is logged and the lines gathered so far are returned.
        /// </summary>
        private List<string> ReadText(string path)
        {
            List<string> lines = new List<string>();
            string line = String.Empty;
            try
            {
                using (FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    using (StreamReader s = new StreamReader(path, Encoding.Default))
                    {
                        while ((line = s.ReadLine()) != null)
                        {
                            line = line.Trim();
                            if (!String.IsNullOrEmpty(line))
                                lines.Add(line);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(String.Format("读取导入热词文件失败 {0}", ex));
            }
            return lines.Distinct().ToList();
        }
        /// <summary>
        /// The split lists are stored before the joined upload. An exception in the first step
        /// skips the second and reaches the caller.
        /// </summary>
        public async Task SaveHotWords()
        {
            await SyncHotWordsService();
            await AddHotWordsTotalToService();
        }
        /// <summary>
        /// Splits on single spaces and drops empty pieces and repeats. Each piece that passes
        /// CheckHotWord is added, with Add and its new index reported. Only the local list changes,
        /// so callers follow with SaveHotWords.
        /// </summary>
        public void Add(string hotword)
        {
            try
            {
                //埋点
                DataBuryingManager.AddOperationData(OperationType.HotWords, OperationArea.SettingUI);
                //用空格分开插入的词语
                IEnumerable<string> distinctHotWords = hotword.Split(' ').Distinct();
                List<string> hotWords = distinctHotWords.Where(item => !string.IsNullOrEmpty(item)).ToList();
                foreach (var iHotword in hotWords)
                {
                    var ErrMsg = CheckHotWord(iHotword, true, null);
                    // The limit is recognised by the digits in its message; once it is hit, no
                    // later word is tried. Other rejected words are skipped after their message is
                    // shown.
                    if (ErrMsg.Contains("100"))
                        break;
                    if (string.IsNullOrEmpty(ErrMsg))
                    {
                        // Repeats the duplicate test before adding, so an existing word is never
                        // added twice.
                        if (HotWords.Where(item => item.Hotword.Equals(iHotword)).FirstOrDefault() == null)
                        {
                            HotWords.Add(new HotWordSplit() { Hotword = iHotword });
                            CollectionChanged?.Invoke(ListOperation.Add, HotWords.Count - 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EventAggregator.Notify(new NotificationMessage { Text = "添加热词失败！" });
                LogManager.SystemLogger.Error(ex, "添加热词失败！");
            }
        }
        /// <summary>
        /// Moves the entry to index 0 and reports its old index. Only the local list changes; no
        /// server call is made.
        /// </summary>
        public void BringToFront(string hotword)
        {
            try
            {
                if (string.IsNullOrEmpty(hotword))
                    return;
                var s = HotWords.Where(item => item.Hotword.Equals(hotword)).FirstOrDefault();
                if (s != null)
                {
                    var oldIndex = HotWords.IndexOf(s);
                    HotWords.RemoveAt(oldIndex);
                    HotWords.Insert(0, s);
                    CollectionChanged?.Invoke(ListOperation.BringToFront, oldIndex);
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
                EventAggregator.Notify(new NotificationMessage { Text = "置顶热词失败" });
            }
        }
        /// <summary>
        /// Removes the first matching entry, reports its old index and stores the split lists. With
        /// isConverted false the joined list is uploaded; with true a
        /// TurnFoePersonalityConfigViewMessage is published instead. The word is then dropped from
        /// ForceHotWords if it is there. An unknown word does nothing.
        /// </summary>
        public async Task Remove(string hotword, bool isConverted = false)
        {
            var s = HotWords.Where(item => item.Hotword.Equals(hotword)).FirstOrDefault();
            try
            {
                if(s != null)
                {
                    var index = HotWords.IndexOf(s);
                    HotWords.Remove(s);
                    CollectionChanged?.Invoke(ListOperation.Remove, index);
                    await SyncHotWordsService();
                    if (!isConverted)
                        await AddHotWordsTotalToService();
                    else
                        EventAggregator.Notify(new milefen.Court.Client.Messages.TurnFoePersonalityConfigViewMessage()
                        {
                            TurnFoeHotWord = hotword
                        });

                    //如果是一般维护时则进行相应的操作
                    if (ForceHotWords.Contains(hotword))
                        await SyncForceHotWordsService(hotword, 0, "");
                }
            }
            catch (Exception ex)
            {
                EventAggregator.Notify(new NotificationMessage { Text = "删除热词失败！" });
                LogManager.SystemLogger.Error(ex, "热词集合发送失败！");
            }
        }
        /// <summary>
        /// Renames the first matching entry in place, keeping its position and foe flag, without
        /// calling CheckHotWord. The sync and upload run even when oldValue is not found. A word
        /// held in the force set is replaced there through operation 2.
        /// </summary>
        public async Task Change(string oldValue, string newValue)
        {
            var s = HotWords.Where(item => item.Hotword.Equals(oldValue)).FirstOrDefault();
            try
            {
                if(s != null)
                {
                    s.Hotword = newValue;
                    CollectionChanged?.Invoke(ListOperation.Change, HotWords.IndexOf(s));
                }
                await SyncHotWordsService();
                await AddHotWordsTotalToService();
                //如果是一般维护时则进行相应的操作
                if(ForceHotWords.Contains(oldValue))
                    await SyncForceHotWordsService(newValue, 2, oldValue);
            }
            catch (Exception ex)
            {
                EventAggregator.Notify(new NotificationMessage { Text = "编辑热词失败！" });
                LogManager.SystemLogger.Error(ex, "编辑热词失败！");
            }
        }
        /// <summary>
        /// 转为误报热词
        /// </summary>
        /// <param name="hotword"></param>
        public async void ToFoeHotword(string hotword)
        {
            try
            {
                var s = HotWords.Where(item => item.Hotword.Equals(hotword) && !item.IsFoeHotword).FirstOrDefault();
                if(s != null)
                {
                    s.IsFoeHotword = true;
                    CollectionChanged?.Invoke(ListOperation.ToFoeHotword, HotWords.IndexOf(s));
                    await SyncHotWordsService();
                    await AddHotWordsTotalToService();
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
                EventAggregator.Notify(new NotificationMessage { Text = "转为长期热词失败" });
            }
        }
    }
}
