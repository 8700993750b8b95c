using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Upload;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
 
namespace milefen.Court.Client.Service
{
   [Export]
    public partial class BusinessService
    {
        /// <summary>
        /// 获得BusinessService的静态实例
        /// </summary>
        private static BusinessService _instance;
        /// <summary>
        /// Only the first call creates the instance, so the url passed on later calls is ignored
        /// and every caller shares the first one's base address.
        /// </summary>
        public static BusinessService GetService(string url)
        {
            if (_instance == null)
            {
                _instance = new BusinessService(url);
            }
            return _instance;
        }
        private string url;
        /// <summary>
        /// 创建一个访问庭审业务的服务访问类
        /// </summary>
        public BusinessService()
        {
            // The configured control-centre address takes precedence, and the "URL" app setting is
            // used only when that address is null or empty.
            url = ConfigurationService.ControlCenterURL;
            if (string.IsNullOrEmpty(url))
                url = ConfigurationManager.AppSettings["URL"];
        }
        /// <summary>
        /// 创建一个访问庭审业务的服务访问类
        /// </summary>
        public BusinessService(string url)
        {
            this.url = url;
        }
        /// <summary>
        /// Retries excute until it succeeds or the attempts run out. With time = 3 it makes up to
        /// three attempts, waiting 3 s after each failure. A time of 0 or less still makes one
        /// attempt. When func_checkEx returns false for an exception, the retries stop and
        /// default(T) is returned with no exception.
        /// </summary>
        public async Task<T> TryDoAsync<T>(Func<Task<T>> excute, int time = 3, Func<Exception, bool> func_checkEx = null)
        {
            T t = default(T);
            await Task.Run(async () =>
            {
                do
                {
                    // The counter drops before each attempt, so the last failure arrives with time
                    // <= 0 and is rethrown instead of waited on.
                    time--;
                    try
                    {
                        t = await excute();
                    }
                    catch (Exception e)
                    {
                        if (func_checkEx == null)
                        {
                            if (time <= 0)
                            {
                                 
                                LogManager.BusinessLogger.Info("（服务调用异常）: " + e.Message + "（准备重试）");
                                throw(e);
                            }
                            else
                            {
                                // Waiting 3 s per failed attempt means three failing attempts cost
                                // about 6 s of delay before the exception surfaces.
                                await Task.Delay(3000);
                                continue;
                            }
                        }
                        else
                        {
                            if (func_checkEx(e))
                            {
                                if (time <= 0)
                                {
                                    LogManager.BusinessLogger.Info("（服务调用异常）: " + e.Message + "（准备重试）");
                                    throw (e);
                                }
                                else
                                {
                                    await Task.Delay(3000);
                                    continue;
                                }
                            }
                            else
                            {
                                // A rejected exception is swallowed here, so callers get null or 0
                                // and have to treat that as failure.
                                t = default(T);
                                LogManager.BusinessLogger.Info("（服务调用异常，被确认为可以放弃重试）: " + e.Message);
                                break;
                            }
                        }
                    }
                    // Reached only after a successful attempt and ends the loop, so excute never
                    // runs again once it has returned.
                    break;
                } while (time > 0);
            });
            return t;
        }
        /// <summary>
        /// 通用的调用
        /// </summary>
        /// <param name="time">如果服务调用异常，重试的次数，小于1不重试</param>
        public async Task TryDoAsync(Func<Task> excute, int time = 3)
        {
            await Task.Run(async () =>
            {
                do
                {
                    time--;
                    try
                    {
                        await excute();
                    }
                    catch (Exception e)
                    {
                        if (time <= 0)
                        {
                            LogManager.BusinessLogger.Info("（服务调用异常）: " + e.Message + "（准备重试）");
                            throw (e);
                        }
                        else
                        {
                            await Task.Delay(3000);
                            continue;
                        }
                    }
                    break;
                } while (time > 0);
            });
        }
        /// <summary>
        /// Synchronous version that blocks the calling thread for 500 ms between attempts. With
        /// time = 3 it adds at most 1 s of sleeping. It never logs.
        /// </summary>
        public T TryDo<T>(Func<T> excute, int time = 3)
        {
            T t = default(T);
            do
            {
                time--;
                try
                {
                    t = excute();
                }
                catch (Exception e)
                {
                    if (time <= 0)
                    {
                        throw (e);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(500);
                        continue;
                    }
                }
                break;
            } while (time > 0);
            return t;
        }
        /// <summary>
        /// 开庭：根据案号获取案件信息
        /// </summary>
        /// <param name="caseNo">案号</param>
        public async Task<JObject> QueryCase(string caseNo)
        {
            string resultUrl = url + "caseInfo/caseNo/" + caseNo;
            // The request is sent and the response obtained on the caller's thread. Only reading
            // the body is moved to the thread pool. The same pattern applies to the other methods
            // here.
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse2(resultUrl, null, null, null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse, true, "QueryCase"));
            // The cast assumes the body is a JSON object. An array body makes it throw
            // InvalidCastException, and an empty body makes it return null.
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        /// <summary>
        /// 开庭：根据案由、案件简称、案件类型、案件审理阶段、当事人等获取获取案件信息
        /// </summary>
        public async Task<JObject> QueryMergeCase(object data)
        {
            string resultUrl = url + "caseInfo/merge";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(resultUrl, JsonConvert.SerializeObject(data), null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        public async Task<JObject> BeginCasesTrial(Object data)
        {
            string resultUrl = url + "caseInfo/toTrial";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(resultUrl, JsonConvert.SerializeObject(data), null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        public async Task<String> EndTrial(Object data)
        {
            string resultUrl = url + "caseInfo/endTrial";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(resultUrl, JsonConvert.SerializeObject(data), null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return resultdata;
        }

        public async Task<JObject> AddScheduling(string userName, int trialNum,string caseName)
        {
            // The three values go into the query string unescaped, so they must not contain '&',
            // '=' or '#'.
            string resultUrl = url + "scheduling?userName=" + userName + "&serialNumber=" + trialNum + "&appName=" + caseName + "";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse2(resultUrl, "",null,null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse, true, "AddScheduling"));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        /// <summary>
        ///登录
        /// </summary>
        public JObject Login(Object data)
        {
            string loginUrl = url + "sup/user/login";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse2(loginUrl, JsonConvert.SerializeObject(data), null,null);
            string resultdata = ReadFromRespone(webresponse, true, "Login");
            // JObject.Parse throws when the body is empty or is not a JSON object. Unlike the
            // casting pattern, it never returns null.
            return JObject.Parse(resultdata);
        }


        /// <summary>
        /// 删除指定TOKEN
        /// </summary>
        public JObject Logout(string token)
        {
            string loginUrl = url + "sup/user/logout";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse2(loginUrl, "", null,token);
            string resultdata = ReadFromRespone(webresponse, true, "Logout");
            return JObject.Parse(resultdata);
        }


        /// <summary>
        /// 删除指定账号的TOKEN
        /// </summary>
        public JObject LogoutCurrent(Object data)
        {
            string loginUrl = url + "sup/user/logoutbyaccount";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse2(loginUrl, JsonConvert.SerializeObject(data),null,null);
            string resultdata = ReadFromRespone(webresponse, true, "LogoutCurrent");
            return JObject.Parse(resultdata);
        }


        #region 活页笔录

        /// <summary>
        /// 根据中央法院ID获取案件集合
        /// 条件：案件结束时间为空，在开庭时间当日且在当前时间前1小时内的记录
        /// </summary>
        public async Task<JObject> QueryCaseList(Object data)
        {
            string resultUrl = url + "caseInfo/leaflet";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(resultUrl, JsonConvert.SerializeObject(data), null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        /// <summary>
        /// 改变话筒角色
        /// </summary>
        /// <param name="data">传输对象</param>
        public async Task<JObject> MicRoleControl(object data)
        {
            string resultUrl = url + "caseInfo/micRoleControl";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(resultUrl, JsonConvert.SerializeObject(data), null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }
        #endregion

        #region 互联网开庭
        ///<summary>
        ///传出互联网ID
        ///</summary>
        ///<param name="data">传输对象</param>
        public async Task<JObject> UploadHYCourtId(Object data)
        {

            string resultUrl = url + "caseInfo/interingct";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(resultUrl, JsonConvert.SerializeObject(data), null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }
        #endregion
        #region 电子卷宗
        /// <summary>
        /// 全国电子卷宗上传服务接口。
        /// </summary>
        /// <param name="caseNumber">案号</param>
        public async Task QuerykdTdh(string caseNumber)
        {
            await Task.Run(() =>
            {
                //调用接口获取数据
                string resultUrl = url + "caseInfo/cjArchive/tdh";
                // The case number is spliced into the JSON text, so a quote or backslash in it
                // would produce invalid JSON.
                string param = "{\"kdh\":\"" + caseNumber + "\"}";
                HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(resultUrl, param, null);
                string kdhresult = ReadFromRespone(webresponse, true, "QuerykdTdh");
                // An empty or null reply counts as a failed lookup and is reported through the
                // exception below.
                if (!(kdhresult == null || kdhresult.Length == 0))
                {
                    Newtonsoft.Json.Linq.JObject json = JObject.Parse(kdhresult);
                    // A missing "code" property throws NullReferenceException here instead of
                    // BusinessServiceException.
                    string code = json.Property("code").Value.ToString();
                    if (code == "0")
                    {
                        // "content" arrives as a JSON string holding an object, so it is parsed a
                        // second time.
                        Newtonsoft.Json.Linq.JObject content = JObject.Parse(json.Property("content").Value.ToString());
                        string tdh = content.Property("tdh").Value.ToString();
                        string filenumber = content.Property("fileNumber").Value.ToString();
                        string tbpath = content.Property("tbPath").Value.ToString();
                        string filepath = content.Property("filepath").Value.ToString();

                        // These values are stored globally before the download and the image step
                        // run, so they stay set even if those steps throw.
                        DataCenter.Instance.CaseNoForKDT = tdh;
                        DataCenter.Instance.KDTArchive.ArchiveType = "MS";
                        LogManager.BusinessLogger.Info("准备上传电子卷宗：地铁号" + tdh);
                        DownloadZip(tdh, filenumber);
                        if (filepath != null && filepath.Length > 0)
                        {
                            // The first 10 characters of tdh are taken as the court id. tdh must
                            // be at least 26 characters long, or this and the Substring(22, 4)
                            // below throw ArgumentOutOfRangeException.
                            string courtid = tdh.Substring(0, 10);
                            string ajxh = "";
                            // Example: a 31-character tdh with caseNumber "...12345" gives ajxh =
                            // "12345", and the key passed on is 10 + 4 + 5 = 19 characters. For
                            // other lengths, caseNumber must be at least 18 characters long, and
                            // exactly 18 gives an empty ajxh.
                            if (tdh.Length == 31)
                            {
                                ajxh = caseNumber.Substring(caseNumber.Length - 5);
                            }
                            else
                            {
                                ajxh = caseNumber.Substring(18);
                            }
                            string sfajh = tdh.Substring(22, 4);
                            string pqfnPath = pqfnUpload.Instance.AnalysisImageFile(filepath, courtid + sfajh + ajxh, courtid);
                            LogManager.BusinessLogger.Debug("从服务器下载庭审笔录图片到本地, " + filepath + "-->" + pqfnPath);
                        }
                    }
                    else
                    {
                        // A non-"0" code is passed through together with the server's message. A
                        // missing "message" property throws NullReferenceException instead.
                        throw new BusinessServiceException(Enums.OpStatusType.业务异常.ToString(), code, json.Property("message").Value.ToString());
                    }
                }
                else
                {
                    LogManager.BusinessLogger.Debug("通过案件号查询地铁号失败：案号" + caseNumber);
                    throw new BusinessServiceException(Enums.OpStatusType.业务异常.ToString(), Enums.OpStatusType.电子卷宗下载失败.ToString(), "通过案件号查询地铁号失败！");
                }
            });
        }
        /// <summary>
        /// dzjz保存卷宗中内容服务接口。
        /// </summary>
        /// <param name="kdtCaseUploadVo">卷宗案件信息接口</param>
        public async Task<JObject> saveContent(string kdtCaseUploadVo)
        {
            string resultUrl = url + "upload/archiveImport";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(resultUrl, kdtCaseUploadVo, null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }
        #endregion
        #region 笔录、录音
        /// <summary>
        /// 上传笔录
        /// </summary>
        public async Task<string> uploadNotes(Dictionary<string, string> data, string[] files)
        {
            string resultUrl = url + "caseInfo/notes/uploads";
            // This overload sends data and files as a multipart post and returns the body text
            // directly, without a separate read step.
            string resultdata = await Task.Run(() => HttpHelper.CreatePostHttpResponse(resultUrl, data, files));
            return resultdata;
        }

        /// <summary>
        /// 根据案件ID获取笔录列表
        /// </summary>
        /// <param name="data">案件ID</param>
        public async Task<JObject> QueryNotes(Object data)
        {
            string resultUrl = url + "caseInfo/notesList";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(resultUrl, JsonConvert.SerializeObject(data), null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        #endregion

        #region 上传庭审资料

        /// <summary>
        /// 从文书系统加载下载户
        /// </summary>
        public async Task<string> LoadFromWenshu(string caseInfoId)
        {
            string resultUrl = string.Format("{0}caseInfo/new/case/cyber-trial?caseInfoId={1}", url, caseInfoId);
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse(resultUrl);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return resultdata;
        }
        public async Task<string> PatchTest(string caseInfoId)
        {
            string patchUrl = url + "common/patchtest";
            // The body carries the current token from DataCenter, and is built at call time.
            string data = JsonConvert.SerializeObject(new { courtId = DataCenter.Instance.CauseId, caseInfoId = caseInfoId, token = Client.DataCenter.Instance.CurrentToken });
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(patchUrl, data,null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return resultdata;
        }

        /// <summary>
        /// 版本升级信息.
        /// </summary>
        public async Task<JObject> PatchResult(string caseInfoId)
        {
            string patchUrl = url + "common/version?jsonp=1";
            // caseInfoId is sent as the raw body, not serialized, so the caller supplies the exact
            // payload text.
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(patchUrl, caseInfoId, null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return JObject.Parse(resultdata);
        }
        public async Task<string> PatchTestAuto(string caseInfoId)
        {
            string patchUrl = url + "common/version";
            string data = JsonConvert.SerializeObject(new { courtId = DataCenter.Instance.CauseId, caseInfoId = caseInfoId });
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(patchUrl, data, null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return resultdata;
        }
        /// <summary>
        /// 根据案件获取临时版本
        /// </summary>
        public async Task<JObject> QueryCaseUrl(int jzId)
        {
            string patchUrl = url + "simpleCase/caseInfo/updateUrl?jzId=" + jzId;
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse(patchUrl);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return JObject.Parse(resultdata);
        }


        /// <summary>
        /// 根据案件上传文件
        /// </summary>
        public async Task<JObject> UploadFiles(string caseInfoId, string[] files)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            string resultUrl = url + "caseInfo/uploads/" + caseInfoId;
            // The form dictionary is empty, so only the files and the id in the path identify the
            // upload.
            string resultdata = await Task.Run(() => HttpHelper.CreatePostHttpResponse(resultUrl, data, files));

            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        /// <summary>
        /// 根据案件上传日志文件(日志文件ｚｉｐ包上传)
        /// </summary>
        public async Task<JObject> UploadLogs(Dictionary<string, string> data, string[] files)
        {
            string resultUrl = url + "upload/daily/log";
            string resultdata = await Task.Run(() => HttpHelper.CreatePostHttpResponse(resultUrl, data, files));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        /// <summary>
        /// 上传音频文件
        /// </summary>
        public async Task<JObject> UploadAudios(Object data)
        {
            string resultUrl = url + "caseInfo/notes/upload";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(resultUrl, JsonConvert.SerializeObject(data), null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        /// <summary>
        /// 法官向卷宗中添加资料
        /// </summary>
        public async Task<string> UploadUserFiles(Dictionary<string, string> data, IList<string> files)
        {
            string resultUrl = url + "caseInfo/files/uploads";
            // files must not be null, because ToArray is called on it before the request.
            string resultdata = await Task.Run(() => HttpHelper.CreatePostHttpResponse(resultUrl, data, files.ToArray()));
            return resultdata;
        }

        /// <summary>
        /// 分页加载卷宗资料
        /// </summary>
        public async Task<JObject> QuerydossierMaterial(string caseInfoId, int pageNumber, int pageSize)
        {
            string resultUrl = url + "caseInfo/materialPage";
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("caseInfoId", caseInfoId);
            data.Add("pageNumber", pageNumber.ToString());
            data.Add("pageSize", pageSize.ToString());
            // All three paging values travel as strings, and pageNumber is passed through
            // unchanged, so its base (0 or 1) is whatever the server expects.
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse(resultUrl, data);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }
        #endregion

        #region 材料流转
        /// <summary>
        /// 获取文件是否可以下载
        /// </summary>
        public async Task<bool> CaseDownloadState(string caseInfoId)
        {
            string resultUrl = string.Format("{0}material/cases/{1}/state", url, caseInfoId);
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse(resultUrl);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            JObject obj = (JObject)JsonConvert.DeserializeObject(resultdata);
            // Only "1" or "true" (any letter case) counts as downloadable, and any other content
            // gives false. A missing "content" property throws NullReferenceException.
            return (obj["content"].ToString() == "1" || obj["content"].ToString().Equals("true", StringComparison.OrdinalIgnoreCase));
        }
        #endregion

        #region 庭审卷宗
        public JArray QueryCaseTreeById(string caseInfoId )
        {
            string resultUrl = url + "dossierMaterial/queryCaseTreeById/" + caseInfoId;
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse2(resultUrl,null,null,null);
            string resultdata = ReadFromRespone(webresponse, true, "QueryCaseTreeById");
            // The tree endpoint returns a top-level JSON array, which is why this one parses with
            // JArray.
            return JArray.Parse(resultdata);
        }

        public async Task<JObject> QueryCaseTreeByIdForMeeting(string topicId, string serviceUrl = "")
        {
            // A non-empty serviceUrl replaces the shared base address permanently, so every later
            // call on this instance, through GetService too, goes to that server.
            if (serviceUrl != "") url = serviceUrl;
            string resultUrl = url + "caseInfo/metting/tree?topicId=" + topicId;
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse2(resultUrl, null, null, null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse, true, "QueryCaseTreeByIdForMeeting"));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        public async Task<JObject> QueryLocalTreeByTopicIdForMeeting(string topicId, string serviceUrl = "")
        {
            // Same permanent base-address replacement as QueryCaseTreeByIdForMeeting.
            if (serviceUrl != "") url = serviceUrl;
            string resultUrl = url + "dossierMaterial/slbgTree/" + topicId;
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse2(resultUrl, null, null, null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse, true, "QueryLocalTreeByTopicIdForMeeting"));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        public async Task<JObject> QuerySycTreeByTopicIdForMeeting(string topicId, string serviceUrl = "")
        {
            // Same permanent base-address replacement as QueryCaseTreeByIdForMeeting.
            if (serviceUrl != "") url = serviceUrl;
            string resultUrl = url + "dossierMaterial/sycTree/" + topicId;
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse2(resultUrl, null, null, null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse, true, "QuerySycTreeByTopicIdForMeeting"));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }
        public JObject QueryCasePPTByIdForMeeting(string topicId, string serviceUrl = "")
        {
            // Same permanent base-address replacement, and this one runs fully synchronously.
            if (serviceUrl != "") url = serviceUrl;
            string resultUrl = url + "dossierMaterial/querySlbgInfo?topicId=" + topicId;
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse2(resultUrl, null, null, null);
            string resultdata = ReadFromRespone(webresponse, true, "QueryCasePPTByIdForMeeting");
            return JObject.Parse(resultdata);
        }

        /// <summary>
        /// 删除庭审文件
        /// </summary>
        public async Task<string> DeletedossierMaterial(string materialIds)
        {
            string resultUrl = url + "dossierMaterial";
            // materialIds is passed unchanged as the DELETE payload, so its format has to match
            // what the server parses.
            string resultdata = await Task.Run(() => HttpHelper.CreateDeleteResponse(resultUrl, materialIds, null));
            return resultdata;
        }

        /// <summary>
        /// 删除大屏端庭审文件
        /// </summary>
        public async Task<string> DeletedossierMaterialForScreen(string materialIds)
        {
            // This differs from DeletedossierMaterial only in the endpoint path used for the
            // screen side.
            string resultUrl = url + "dossierMaterial2";
            string resultdata = await Task.Run(() => HttpHelper.CreateDeleteResponse(resultUrl, materialIds, null));
            return resultdata;
        }
        #endregion

        #region 入场/退场
        /// <summary>
        /// 迁移管理 入场，退场
        /// </summary>
        public async Task<JObject> PatchStatusMaterial(string caseInfoId)
        {
            string patchUrl = url + "casePeople/status";
            string data = JsonConvert.SerializeObject(new { caseInfoId = caseInfoId });
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(patchUrl, data, null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }
        #endregion

        #region 话筒设置

        /// <summary>话筒设置，获取话筒信息.</summary>
        public async Task<JArray> GetMicrPhoneInfo(string courtId)
        {
            string resultUrl = url + "mic";
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("courtId", courtId);
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse(resultUrl, param);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            //这里获取的是JObject, 实际上通信时返回的是一个Array. 
            JObject result = (JObject)JsonConvert.DeserializeObject(resultdata);
            // The "as" cast yields null when "content" is missing or is not an array, so callers
            // must check for null.
            return result["content"] as JArray;
        }


        /// <summary>话筒设置，重命名话筒.</summary>
        public void RenameMicName(string micId, string newName)
        {
        }
        #endregion

        /// <summary>
        /// Returns normally when the server answers. Otherwise it throws RalraTecException with
        /// a status that tells DNS failure, connection failure and server error apart.
        /// </summary>
        public void TestServerConnect()
        {
            try
            {
                // "mic/1" works only as a reachability probe, and its reply is read and then
                // discarded.
                string resultUrl = url  + "mic/1" ;
                HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse2(resultUrl, null, null, null);
                string resultdata = ReadFromRespone(webresponse, true, "TestServerConnect");
                // A RalraTecException thrown from the WebException handler is not caught by
                // the general handler below, because sibling catch clauses do not catch each
                // other's exceptions.
                return;
            }
            catch (WebException ex)
            {
                switch (ex.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                        throw new RalraTecException("DNS解析失败，检查网络状态并重启客户端", Enums.OpStatusType.DNS解析失败, ex);
                    // A timeout and a failed connection are reported with the same message and
                    // status as the default case.
                    case WebExceptionStatus.Timeout:
                        throw new RalraTecException("服务连接异常，检查网络状态并重启客户端", Enums.OpStatusType.服务连接异常, ex);
                    case WebExceptionStatus.ConnectFailure:
                        throw new RalraTecException("服务连接异常，检查网络状态并重启客户端", Enums.OpStatusType.服务连接异常, ex);
                    case WebExceptionStatus.ProtocolError://远程服务器错误，远程服务器返回错误: (500) 内部服务器错误。
                        // A protocol error still carries the server's response, and its body is
                        // read only so it can be logged before the user-facing exception.
                        string sr = ReadFromRespone(ex.Response as HttpWebResponse, true, "TestServerConnect");
                        LogManager.SystemLogger.Debug("WebException:" + sr);
                        throw new RalraTecException("后台服务异常，请联系本院技术人员或将此信息拍照发至‘示例法院技术支持’公众号", Enums.OpStatusType.后台服务异常, ex);
                    default: 
                        throw new RalraTecException("服务连接异常，检查网络状态并重启客户端", Enums.OpStatusType.服务连接异常, ex);
                }
            }
            catch (Exception ex)
            { 
                // Anything that is not a WebException, such as a parse or null failure, is
                // reported with the unknown-system-error status.
                throw new RalraTecException("服务连接异常，检查网络状态并重启客户端", Enums.OpStatusType.未知系统异常, ex);
            }
        }

        /// <summary>
         /// 同步请求方式接口（部分方法兼容接口）
         /// </summary>
        public JArray GetMicrPhoneInfo2(string courtId)
        {
            // The trailing slash is part of the path. Unlike GetMicrPhoneInfo, this endpoint
            // returns a bare array and not a wrapper with "content".
            string resultUrl = url + "mic/courtId/" + courtId + "/";
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse2(resultUrl, null, null, null);
            string resultdata = ReadFromRespone(webresponse, true, "GetMicrPhoneInfo2");
            return JArray.Parse(resultdata);
        }


        public JArray GetMicrPhoneInfo3(string courtId)
        {
            // Same shape as GetMicrPhoneInfo2 but a different path. Both expect a top-level array
            // and throw if the body is anything else.
            string resultUrl = url + "mic/" + courtId + "/";
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse2(resultUrl, null, null, null);
            string resultdata = ReadFromRespone(webresponse, true, "GetMicrPhoneInfo3");
            return JArray.Parse(resultdata);
        }

        /// <summary>
        /// 修改话筒信息.
        /// </summary>
        public async Task<string> PutMicrPhoneInfo(string courtId, IEnumerable<Entity.Microphone> data)
        {
            string resultUrl = url + "mic?courtId=" + courtId;
            // This is the only request here with an explicit timeout, set to 5 in HttpHelper's own
            // units. The whole collection is sent as one JSON array.
            HttpWebResponse webresponse = HttpHelper.CreatePutHttpResponseWithTimeout(resultUrl, JsonConvert.SerializeObject(data), 5);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return resultdata;
        }
    }
}
