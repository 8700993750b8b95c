/*
 * Keeps a case's personal-name or place-name hot words in memory, loads them from event messages
 * and pushes edits back to the server. The constructor subscribes to PersonalityConfigViewMessage,
 * and CollectionHotWords rebuilds HotWords from the category that EnumType selects. Add, Change
 * and Remove first edit HotWords in place. They then call SyncHotWordsService, which fetches the
 * server's full word record and sends it back with only the current category replaced. Callers
 * listen to CollectionChanged to refresh after each rebuild or edit.
 */
using DevExpress.Mvvm;
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.MQ;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json.Linq;
using System.Reflection;

namespace milefen.Court.Client.Views
{
    public class ForeverPersonalityConfigViewModel : ViewModelBase
    {

        #region 属性
        /// <summary>
        /// Each of these three properties resolves its service again on every access;
        /// EventAggregator may be null, and the constructor checks for that.
        /// </summary>
        public IEventAggregator EventAggregator { get { return GetService<IEventAggregator>(); } }
        public IMessageBoxService MessageBoxService { get { return GetService<IMessageBoxService>(); } }
        public IDispatcherService DispatcherService { get { return GetService<IDispatcherService>(); } }

        public string WordText
        {
            get;
            set;
        }
        /// <summary>
        /// Picks the category the view model works on: PersonName reads and writes the person-name
        /// fields, and everything else reads the place-name fields. SyncHotWordsService sends only
        /// for PersonName or PlaceName.
        /// </summary>
        public EnumHelper.HotwordsEunmType EnumType { get; set; }

        /// <summary>
        /// The in-memory word list that every edit method and SyncHotWordsService work on. Entries
        /// carry IsAuto to tell automatic words from manually entered ones.
        /// </summary>
        public List<HotWordSplit> HotWords { get; set; }
        #endregion
        #region 事件
        /// <summary>
        /// Raised with HotWords as the sender and null event args, after a rebuild and at the end
        /// of every Add, Change and Remove.
        /// </summary>
        public event EventHandler CollectionChanged;
        public delegate Task AddTotalHotWordsToServiceEvent();
        public AddTotalHotWordsToServiceEvent AddTotalHotWordsToService;
        #endregion
        #region 字段
        private static string RegexStr = "^[\\u4e00-\\u9fa5]+$";
        /// <summary>
        /// These identifiers are captured once at construction from configuration and the current
        /// thread principal, and later requests reuse them.
        /// </summary>
        private string courtId;
        private string appId;
        private string caseInfoId;
        private string caseNo;
        private BusinessService busiService = null;
        private HotWordsMessageProcessor hwmProcessor;
        /// <summary>
        /// The lock object is static, so rebuilds in all instances of this view model are
        /// serialised, not just rebuilds within one instance.
        /// </summary>
        private static readonly object objLock = new object();
        /// <summary>
        /// Sent as the hot-word text whenever the combined text would otherwise be empty, so a
        /// request never carries an empty word list.
        /// </summary>
        private const string milefen = "示例公司";
        #endregion

        #region 构造函数
        public ForeverPersonalityConfigViewModel()
        {
            busiService = new BusinessService();
            courtId = ConfigurationService.CourtId;
            appId = ConfigurationService.AppId;
            caseInfoId = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseInfoId;
            caseNo = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseNo;
            // HotWords is created only inside this branch, so the members that enumerate it rely
            // on the event aggregator being available.
            if (EventAggregator != null)
            {
                HotWords = new List<HotWordSplit>();//词汇列表
                EventAggregator.Subscribe<PersonalityConfigViewMessage>((msg) =>
                {
                    CollectionHotWords(msg.AllHotwords);
                });
                EventAggregator.Subscribe<TurnFoePersonalityConfigViewMessage>((msg) =>
                {
                });
            }
        }
        /// <summary>
        /// 收集热词整理为热词集合用于后续使用
        /// </summary>
        /// <param name="allHotWords">包含热词及重要词汇的实体</param>
        private void CollectionHotWords(HotWordInfo allHotWords)
        {
            // The lock keeps concurrent message deliveries from interleaving the Clear and
            // AddRange on HotWords.
            lock (objLock)
            {
                try
                {
                    List<HotWordSplit> hws = new List<HotWordSplit>();
                    // Manual words keep duplicates, but auto words are de-duplicated with
                    // Distinct. For example, PersonName "Zhang,Li" and PersonNameAuto "Li,Li,Wang"
                    // give Zhang, Li, Li (auto), Wang (auto).
                    if (EnumType == EnumHelper.HotwordsEunmType.PersonName)
                    {
                        if (!string.IsNullOrEmpty(allHotWords.PersonName))
                        {
                            if (allHotWords.PersonName.Length > 0)
                            {
                                string[] personHots = allHotWords.PersonName.Split(',');
                                foreach (string item in personHots)
                                {
                                    hws.Add(new HotWordSplit { Hotword = item });
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(allHotWords.PersonNameAuto))
                        {
                            if (allHotWords.PersonNameAuto.Length > 0)
                            {
                                string[] personHotsAuto = allHotWords.PersonNameAuto.Split(',').Distinct().ToArray();
                                foreach (string itemauto in personHotsAuto)
                                {
                                    hws.Add(new HotWordSplit { Hotword = itemauto, IsAuto = true });
                                }
                            }
                        }

                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(allHotWords.PlaceName))
                        {
                            if (allHotWords.PlaceName.Length > 0)
                            {
                                string[] placeHots = allHotWords.PlaceName.Split(',');
                                foreach (string item in placeHots)
                                {
                                    hws.Add(new HotWordSplit { Hotword = item });
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(allHotWords.PlaceNameAuto))
                        {
                            if (allHotWords.PlaceNameAuto.Length > 0)
                            {
                                string[] placeHotsAuto = allHotWords.PlaceNameAuto.Split(',').Distinct().ToArray();
                                foreach (string itemauto in placeHotsAuto)
                                {
                                    hws.Add(new HotWordSplit { Hotword = itemauto, IsAuto = true });
                                }
                            }
                        }
                    }
                    // HotWords is replaced only when the message produced at least one entry; an
                    // all-empty message leaves the old list and raises no event.
                    if (hws.Count > 0)
                    {
                        HotWords.Clear();
                        // Splitting on commas yields empty entries for text such as "a,,b" or a
                        // trailing comma, and this filter drops them.
                        HotWords.AddRange(hws.Where(item => !string.IsNullOrEmpty(item.Hotword)).ToList());
                        CollectionChanged?.Invoke(HotWords, null);
                        hws.Clear();
                    }
                }
                catch (Exception e)
                {
                    // A null HotWordInfo or any other failure is only logged, and HotWords keeps
                    // its previous contents.
                    LogManager.SystemLogger.Error(e, "编辑热词失败！");
                }
            }
        }
        
        /// <summary>
        /// 插入热词
        /// </summary>
        public void InsertHotWord(string hotword)
        {
            EventAggregator.Notify(new InsertTextMessage()
            {
                Text = hotword,
                IsHeader = false
            });
        }
        /// <summary>
        /// 获取热词文本
        /// </summary>
        public string getHotTextOfStr()
        {
            string hotwords = "";
            foreach (HotWordSplit hw in HotWords)
            {
                if (hotwords.Length > 0)
                    hotwords += ",";
                hotwords += hw.ToString();
            }
            // The returned text is string.Join over the HotWordSplit objects themselves, so its
            // content depends on HotWordSplit.ToString.
            return string.Join(",", HotWords);
        }
        /// <summary>
        /// 获取已经添加的热词
        /// （已弃）
        /// </summary>
        private void LoadHotWord()
        {
            string HotWordMix = HotWordManager.GetHotText();
            if (HotWordMix.Length > 0)
            {
                string[] arrayHotWordMix = HotWordMix.Split(',');
                foreach (string hotword in arrayHotWordMix)
                {
                }
            }
        }
        /// <summary>
        /// 同步个性化词汇数据到控制中心
        /// </summary>
        private async Task SyncHotWordsService()
        {
            try
            {
                // When GetHotwordsFromService returns null (no court id configured), nothing is
                // sent.
                dynamic reSearch = await GetHotwordsFromService();
                if (reSearch != null)
                {
                    // This local client points at the control-center URL and hides the field of
                    // the same name. GetHotwordsFromService still uses the field's default client.
                    BusinessService busiService = new BusinessService(ConfigurationService.ControlCenterURL);
                    // object.Equals compares the boxed IsAuto flag with a literal. For example, A
                    // (manual), B (auto) and C (manual) give hwsNormal "A,C" and hwsAuto "B".
                    string hwsNormal = string.Join(",", HotWords.Where(item => object.Equals(false, item.IsAuto)).Select(item => item.Hotword).ToList());
                    string hwsAuto = string.Join(",", HotWords.Where(item => object.Equals(true, item.IsAuto)).Select(item => item.Hotword).ToList());

                    // The server stores all categories in one record. Only this category's two
                    // fields come from HotWords, and the rest are copied back from reSearch so
                    // they are not overwritten.
                    if (EnumType == EnumHelper.HotwordsEunmType.PersonName)
                    {
                        //业务层
                        var par = new
                        {
                            caseId = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseInfoId,
                            courtId = ConfigurationService.CourtId,
                            caseNo = caseNo,
                            caseCode = ConfigurationService.CourtCode,
                            dsrHotword = reSearch.dsrHotword,
                            foeHotword = reSearch.foeHotword,
                            tmyHotword = reSearch.tmyHotword,
                            personName = hwsNormal,
                            personNameAuto = hwsAuto,
                            placeName = reSearch.placeName,
                            placeNameAuto = reSearch.placeNameAuto,
                            othersNameAuto = reSearch.othersNameAuto
                        };
                        await busiService.SyncHotWordsTrialMix(par);

                    }
                    else if (EnumType == EnumHelper.HotwordsEunmType.PlaceName)
                    {
                        var par = new
                        {
                            caseId = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseInfoId,
                            courtId = ConfigurationService.CourtId,
                            caseNo = caseNo,
                            caseCode = ConfigurationService.CourtCode,
                            dsrHotword = reSearch.dsrHotword,
                            foeHotword = reSearch.foeHotword,
                            tmyHotword = reSearch.tmyHotword,
                            personName = reSearch.personName,
                            personNameAuto = reSearch.personNameAuto,
                            placeName = hwsNormal,
                            placeNameAuto = hwsAuto,
                            othersNameAuto = reSearch.othersNameAuto
                        };
                        await busiService.SyncHotWordsTrialMix(par);

                    }

                    busiService = null;
                    hwsNormal = null;
                    hwsAuto = null;
                }
                reSearch = null;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 添加热词 添加到服务
        /// </summary>
        public async Task AddWordTextService()
        {
            string hotServiceText = "";
            string hotServiceTextAll = "";
            //查询服务端热词
            try
            {
                var helper = new
                {
                    appId = ConfigurationService.AppId,
                    caseId = caseInfoId,
                    courtId = ConfigurationService.CourtId,
                    type = "update"
                };
                // If this lookup fails, hotServiceText stays empty and the merge below uses only
                // the local words.
                hotServiceText = await busiService.SearchDefaultHotWordTrailMix(helper);
            }
            catch
            {
            }
            string currentHotText = getHotTextOfStr();

            // Local words come first and server words are appended. For example, local "A,B" and
            // server "C" give "A,B,C". When both are empty, the constant fallback is sent instead.
            if (!string.IsNullOrEmpty(currentHotText))
                hotServiceTextAll = string.IsNullOrEmpty(hotServiceText) ? currentHotText : (currentHotText + "," + hotServiceText);
            else
                hotServiceTextAll = string.IsNullOrEmpty(hotServiceText) ? currentHotText : hotServiceText;

            var par = new
            {
                appId = appId,
                caseId = caseInfoId,
                courtId = courtId,
                hotWords = string.IsNullOrEmpty(hotServiceTextAll) ? milefen : hotServiceTextAll,
                type = "update"
            };
            try
            {
                JObject re = await busiService.GetHotWordTrialMix(par);
                // An error is reported only when the response has a non-empty "error" property;
                // its "message" field is shown to the user as a notification.
                if (re.Property("error") != null && re.Property("error").Value.ToString() != "")
                {
                    var errorObj = re["error"].Value<JToken>();
                    string message = errorObj["message"].Value<string>();
                    EventAggregator.Notify(new NotificationMessage() { Text = message });
                    errorObj = null;
                    message = null;
                }
                re = null;
            }
            catch
            {
            }
            // The local file receives only the local words, not the merged text, and it is written
            // whether or not the request succeeded.
            HotWordManager.SaveToFile(currentHotText);
        }
        /// <summary>
        /// 添加热词 添加到服务
        /// </summary>
        public async Task AddAllWordTextService(string sHotWords)
        {
            // Unlike AddWordTextService, this sends the caller's text as-is without querying the
            // server first, and it uses the control-center client.
            string hotText = sHotWords;
            try
            {
                BusinessService busiService = new BusinessService(ConfigurationService.ControlCenterURL);
                var par = new
                {
                    appId = ConfigurationService.AppId,
                    caseId = caseInfoId,
                    courtId = ConfigurationService.CourtId,
                    hotWords = string.IsNullOrEmpty(hotText) ? milefen : hotText,
                    type = "update"
                };
                JObject re = await busiService.GetHotWordTrialMix(par);
                if (re.Property("error") != null && re.Property("error").Value.ToString() != "")
                {
                    var errorObj = re["error"].Value<JToken>();
                    string message = errorObj["message"].Value<string>();
                    EventAggregator.Notify(new NotificationMessage() { Text = message });
                    errorObj = null;
                    message = null;
                }
                re = null;
                // The words broadcast here are read from HotWords, not from sHotWords, so the two
                // can differ if the caller passed other text.
                SendHotWords(); 
                busiService = null;
                par = null;
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "热词添加失败！");
            } 
            
            // The file is saved even after a logged failure, so it reflects what the caller asked
            // for rather than what the server accepted.
            HotWordManager.SaveToFile(hotText);
        }
        /// <summary>
        /// 发送更新后的热词集合
        /// </summary> 
        public void SendHotWords()
        {
            try
            {
                // The words are copied into a new list before sending. Nothing is sent when no
                // message processor is set, because of the null-conditional call.
                var words = HotWords.Select(item => item.Hotword).ToList();
                hwmProcessor?.Send(new HotWordsMessage
                {
                    HotWords = words
                });
            }
            catch (Exception E)
            {
                LogManager.SystemLogger.Error(E, "热词集合发送失败！");
            }
        }
        public async Task AddHotWordsTotalToService()
        {
        }
        /// <summary>
        /// 辅助方法，将数组值用“,”分割
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model"></param>
        private string JoinData<T>(T model)
        {
            // Reflects over the model's public properties, skips null values and joins the rest
            // with commas. For example, properties "x", null and 3 give "x,3". Reflection does not
            // guarantee property order.
            return string.Join(",", model.GetType().GetProperties().Where(item => item.GetValue(model, null) != null).Select(item => item.GetValue(model, null)).ToList());
        }
        /// <summary>
        /// 检查热词可用性
        /// </summary>
        /// <param name="isAdd">是否添加操作</param>
        public string CheckHotWord(string hotText, bool isAdd, string oldHotText)
        {
            string msg = string.Empty;
            // Checks run in order and the first match wins. Blank input and the input-box
            // placeholder text count as empty.
            if (string.IsNullOrWhiteSpace(hotText) || hotText.Trim().Equals("请输入个性化词汇"))
            {
                msg = "热词不能为空，请重新输入!";
            }
            else if (isAdd && HotWords.Count >= 100)
            {
                // The limit applies only to additions; edits may pass even when the list already
                // holds 100 words.
                msg = "热词超过上限100个!";
            }
            else if (HotWords.Where(item => item.Hotword.Equals(hotText)).FirstOrDefault() != null && hotText != oldHotText)
            {
                msg = hotText + " 已经存在！";
            }
            else if (hotText.Length > 20)
            {
                // Over-long words set msg to null rather than a message. Add treats null as "warn
                // but continue". A valid word returns string.Empty.
                msg = null;
            }
            if (!string.IsNullOrEmpty(msg))
            {
                EventAggregator.Notify(new NotificationMessage
                {
                    Text = msg
                });
            }
            // Only a non-empty message triggers a notification, so the null length case notifies
            // nothing here.
            return msg;
        }
        /// <summary>
        /// 移除词汇
        /// </summary>
        /// <param name="hotword">待移除热词</param>
        public async Task Remove(string hotword)
        {
            //查找热词集合
            var par = HotWords.Where(item => item.Hotword.Equals(hotword)).FirstOrDefault();
            // The position is recorded before removal so the catch block can put the word back
            // where it was.
            int index = HotWords.IndexOf(par);
            try
            {
                if (par != null)
                {
                    HotWords.Remove(par);
                }
                // SyncHotWordsService catches its own exceptions, so the restore path below runs
                // only for failures outside it.
                await SyncHotWordsService();
                await AddHotWordsTotalToService();
            }
            catch (Exception E)
            {
                EventAggregator.Notify(new NotificationMessage { Text = "删除热词失败！" });
                LogManager.SystemLogger.Error(E, "热词集合发送失败！");
                HotWords.Insert(index, par);
            }
            CollectionChanged?.Invoke(HotWords, null);
        }
        /// <summary>
        /// 编辑词汇
        /// </summary>
        /// <param name="oldValue">历史热词</param>
        /// <param name="newValue">新热词</param>
        public async Task Change(string oldValue, string newValue)
        {
            // The word is edited in place by reference. The list order stays the same and the old
            // value is restored if the sync throws.
            var par = HotWords.Where(item => item.Hotword.Equals(oldValue)).FirstOrDefault();
            try
            {
                if (par != null)
                {
                    par.Hotword = newValue;
                }
                await SyncHotWordsService();
                await AddHotWordsTotalToService();
            }
            catch (Exception E)
            {
                EventAggregator.Notify(new NotificationMessage { Text = "编辑热词失败！" });
                LogManager.SystemLogger.Error(E, "编辑热词失败！");
                par.Hotword = oldValue;
            }
            CollectionChanged?.Invoke(HotWords, null);
        }
        /// <summary>
        /// 添加热词
        /// </summary>
        /// <param name="hotword">待添加热词</param>
        public async Task Add(string hotword)
        {
            try
            {
                // Here a null result means the word is longer than 20 characters. A warning is
                // shown, but since IsNullOrEmpty(null) is true the word is still added.
                string result = CheckHotWord(hotword, true, null);
                if (result == null)
                {
                    EventAggregator.Notify(new NotificationMessage { Text = "热词超出20个，该热词效果无效！" });
                }
                if (!string.IsNullOrEmpty(result))
                    return;
                // This repeats the duplicate check, so a word already present is not added twice,
                // but the sync still runs.
                if (HotWords.Where(item => item.Hotword.Equals(hotword)).FirstOrDefault() == null)
                    HotWords.Add(new HotWordSplit { Hotword = hotword });
                await SyncHotWordsService();
                await AddHotWordsTotalToService();
            }
            catch (Exception E)
            {
                EventAggregator.Notify(new NotificationMessage { Text = "添加热词失败！" });
                LogManager.SystemLogger.Error(E, "添加热词失败！");
            }
            CollectionChanged?.Invoke(HotWords, null);
        }

        /// <summary>
        /// The hearing's word record on the server (as PersonalityConfigViewModel asks for it); it
        /// feeds SyncHotWordsService, which sends nothing when it is null (no court id).
        /// </summary>
        private async Task<JObject> GetHotwordsFromService()
        {
            JObject   reSearch = null;
            // TrialInfo may be absent when the principal is not a LoginPrincipal; then the case id
            // and case number are sent as null.
            var trial = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo;
            // Uses the default BusinessService field, not the control-center client that
            // SyncHotWordsService creates for sending.
            if (!string.IsNullOrEmpty(ConfigurationService.CourtId))
                reSearch = await busiService.GetHotWordTrialMix(new { caseInfoId = trial?.CaseInfoId, caseNo = trial?.CaseNo, courtCode = ConfigurationService.CourtCode, courtId });
            return reSearch;
        }
        #endregion
    }
}
