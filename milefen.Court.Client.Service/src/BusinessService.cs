/*
 * Wraps the court-hearing backend's HTTP API. Each method appends a relative path to one base
 * address, sends the request through HttpHelper, and turns the reply text into a JObject, a JArray
 * or a raw string. The base address comes from the constructor argument, or, for the parameterless
 * constructor, from ConfigurationService with an AppSettings fallback; it is the only instance
 * state the request methods read. The synchronous methods read the body through ReadFromRespone
 * with a method-name label. Several async methods send the request on the calling thread and move
 * only the body read onto the thread pool, while the upload and delete methods run the whole
 * helper call there.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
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
        /// Creates the shared instance lazily on the first call. After that the url argument is
        /// ignored, so a later call with a different address still returns the instance bound to
        /// the first address.
        /// </summary>
        public static BusinessService GetService(string url)
        {
            if (_instance == null)
            {
                _instance = new BusinessService(url);
            }
            return _instance;
        }
        /// <summary>
        /// Endpoint paths are joined to this by plain string concatenation, so it must end with a
        /// path separator for the joined addresses to be valid.
        /// </summary>
        private string url;
        /// <summary>
        /// 创建一个访问庭审业务的服务访问类
        /// </summary>
        public BusinessService()
        {
            // Prefers the control-center address and reads the URL app setting only when that is
            // null or empty; if both are missing, the field stays null or empty.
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
        /// time is the number of attempts. With the default 3: attempt one leaves time at 2, fails
        /// and sleeps; attempt two leaves 1, fails and sleeps; attempt three leaves 0 and its
        /// failure is thrown, giving three calls and two 500 ms pauses.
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
                    // time is decremented before each attempt, so this throws on the last allowed
                    // attempt; with time at 0 or below, the first failure already throws.
                    if (time <= 0)
                    {
                        throw (e);
                    }
                    else
                    {
                        // In a do-while, continue jumps to the while test, so the loop ends only
                        // when time reaches zero, and that case has already been handled by the
                        // throw above.
                        System.Threading.Thread.Sleep(500);
                        continue;
                    }
                }
                // Reached only after a successful call, leaving the loop with that call's result.
                break;
            } while (time > 0);
            return t;
        }

        /// <summary>
        ///登录
        /// </summary>
        public JObject Login(Object data)
        {
            // The request is sent synchronously with the data object serialized to JSON as the
            // body; the reply must be a JSON object, or JObject.Parse throws.
            string loginUrl = url + "sup/user/login";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse2(loginUrl, JsonConvert.SerializeObject(data), null,null);
            string resultdata = ReadFromRespone(webresponse, true, "Login");
            return JObject.Parse(resultdata);
        }




        /// <summary>
        /// 删除指定账号的TOKEN
        /// </summary>
        public JObject LogoutCurrent(Object data)
        {
            // Same flow as Login, against the logout-by-account endpoint.
            string loginUrl = url + "sup/user/logoutbyaccount";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse2(loginUrl, JsonConvert.SerializeObject(data),null,null);
            string resultdata = ReadFromRespone(webresponse, true, "LogoutCurrent");
            return JObject.Parse(resultdata);
        }


        #region 活页笔录

        #endregion

        #region 互联网开庭
        #endregion
        #region 电子卷宗
        /// <summary>
        /// dzjz保存卷宗中内容服务接口。
        /// </summary>
        /// <param name="kdtCaseUploadVo">卷宗案件信息接口</param>
        public async Task<JObject> saveContent(string kdtCaseUploadVo)
        {
            string resultUrl = url + "upload/archiveImport";
            // The request is made on the calling thread before the first await, and only reading
            // the body moves to the thread pool. The upload string is posted as given, without
            // serialization.
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(resultUrl, kdtCaseUploadVo, null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            // DeserializeObject without a type returns a JToken, so this cast throws
            // InvalidCastException when the reply is an array or a scalar.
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
            // The whole multipart upload runs on the thread pool, and the helper's string reply is
            // returned unparsed.
            return await Task.Run(() => HttpHelper.CreatePostHttpResponse(resultUrl, data, files));
        }

        /// <summary>
        /// 根据案件ID获取笔录列表
        /// </summary>
        /// <param name="data">案件ID</param>
        public async Task<JObject> QueryNotes(Object data)
        {
            string resultUrl = url + "caseInfo/notesList";
            // data is serialized to JSON for the body; the reply is cast to JObject as in
            // saveContent.
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(resultUrl, JsonConvert.SerializeObject(data), null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        #endregion

        #region 上传庭审资料

        public async Task<string> PatchTest(string caseInfoId)
        {
            string patchUrl = url + "common/patchtest";
            // Reads the court id and token from the shared DataCenter instance at call time, so
            // both must be set before this is called.
            string data = JsonConvert.SerializeObject(new { courtId = DataCenter.Instance.CauseId, caseInfoId = caseInfoId, token = Client.DataCenter.Instance.CurrentToken });
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(patchUrl, data,null);
            return await Task.Run(() => ReadFromRespone(webresponse));
        }

        /// <summary>
        /// 版本升级信息.
        /// </summary>
        public async Task<JObject> PatchResult(string caseInfoId)
        {
            // Unlike PatchTestAuto, which uses the same path, this sends the caseInfoId string
            // verbatim as the body and adds a jsonp=1 query parameter.
            string patchUrl = url + "common/version?jsonp=1";
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(patchUrl, caseInfoId, null);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return JObject.Parse(resultdata);
        }
        public async Task<string> PatchTestAuto(string caseInfoId)
        {
            string patchUrl = url + "common/version";
            // Same body shape as PatchTest, but without the token.
            string data = JsonConvert.SerializeObject(new { courtId = DataCenter.Instance.CauseId, caseInfoId = caseInfoId });
            HttpWebResponse webresponse = HttpHelper.CreatePostHttpResponse(patchUrl, data, null);
            return await Task.Run(() => ReadFromRespone(webresponse));
        }


        /// <summary>
        /// 根据案件上传文件
        /// </summary>
        public async Task<JObject> UploadFiles(string caseInfoId, string[] files)
        {
            // An empty form-field dictionary; the case is identified only by the id in the path.
            Dictionary<string, string> data = new Dictionary<string, string>();
            string resultUrl = url + "caseInfo/uploads/" + caseInfoId;
            string resultdata = await Task.Run(() => HttpHelper.CreatePostHttpResponse(resultUrl, data, files));

            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }

        /// <summary>
        /// 根据案件上传日志文件(日志文件ｚｉｐ包上传)
        /// </summary>
        public async Task<JObject> UploadLogs(Dictionary<string, string> data, string[] files)
        {
            string resultUrl = url + "upload/daily/log";
            // Sent as a multipart form with the given fields and files; the string reply is cast
            // to JObject, so a non-object reply throws.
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
            // files.ToArray runs inside the task, so a null list surfaces as ArgumentNullException
            // when the task is awaited.
            return await Task.Run(() => HttpHelper.CreatePostHttpResponse(resultUrl, data, files.ToArray()));
        }

        /// <summary>
        /// 分页加载卷宗资料
        /// </summary>
        public async Task<JObject> QuerydossierMaterial(string caseInfoId, int pageNumber, int pageSize)
        {
            string resultUrl = url + "caseInfo/materialPage";
            // The case id and paging values travel as query fields through the GET helper, with
            // each number converted to text.
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("caseInfoId", caseInfoId);
            data.Add("pageNumber", pageNumber.ToString());
            data.Add("pageSize", pageSize.ToString());
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse(resultUrl, data);
            string resultdata = await Task.Run(() => ReadFromRespone(webresponse));
            return (JObject)JsonConvert.DeserializeObject(resultdata);
        }
        #endregion

        #region 材料流转
        #endregion

        #region 庭审卷宗
        public JArray QueryCaseTreeById(string caseInfoId )
        {
            // caseInfoId is appended to the path; the reply must be a JSON array, or JArray.Parse
            // throws.
            string resultUrl = url + "dossierMaterial/queryCaseTreeById/" + caseInfoId;
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse2(resultUrl,null,null,null);
            string resultdata = ReadFromRespone(webresponse, true, "QueryCaseTreeById");
            return JArray.Parse(resultdata);
        }

        public JObject QueryCasePPTByIdForMeeting(string topicId, string serviceUrl = "")
        {
            // Same per-call base address, and this one runs fully synchronously.
            string url = serviceUrl != "" ? serviceUrl : this.url;
            // Only an exact empty string falls back to the field; the local url shadows the field
            // for the rest of the method. topicId is appended to the query string as given.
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
            // materialIds is passed to the delete helper as given, and the reply string is
            // returned unparsed.
            return await Task.Run(() => HttpHelper.CreateDeleteResponse(resultUrl, materialIds, null));
        }

        /// <summary>
        /// 删除大屏端庭审文件
        /// </summary>
        public async Task<string> DeletedossierMaterialForScreen(string materialIds)
        {
            // Differs from DeletedossierMaterial only in the endpoint path.
            string resultUrl = url + "dossierMaterial2";
            return await Task.Run(() => HttpHelper.CreateDeleteResponse(resultUrl, materialIds, null));
        }
        #endregion

        #region 入场/退场
        #endregion

        #region 话筒设置

        #endregion

        /// <summary>
        /// Returns normally when the server answers. Otherwise it throws RalraTecException with
        /// a status that tells DNS failure, connection failure and server error apart.
        /// </summary>
        public void TestServerConnect()
        {
            try
            {
                // Any successful reply from the mic/1 endpoint counts as reachable; the body is
                // read but not used.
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
                // Maps transport failures to client statuses: name resolution becomes DNS failure,
                // while timeout, connect failure and any unlisted status share the
                // connection-failure status and message.
                switch (ex.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                        throw new RalraTecException("DNS解析失败，检查网络状态并重启客户端", Enums.OpStatusType.DNS解析失败, ex);
                    case WebExceptionStatus.Timeout:
                        throw new RalraTecException("服务连接异常，检查网络状态并重启客户端", Enums.OpStatusType.服务连接异常, ex);
                    case WebExceptionStatus.ConnectFailure:
                        throw new RalraTecException("服务连接异常，检查网络状态并重启客户端", Enums.OpStatusType.服务连接异常, ex);
                    case WebExceptionStatus.ProtocolError://远程服务器错误，远程服务器返回错误: (500) 内部服务器错误。
                        // For HTTP error replies, the error body is read and logged at debug level
                        // before throwing, so the server's own message stays in the log.
                        string sr = ReadFromRespone(ex.Response as HttpWebResponse, true, "TestServerConnect");
                        LogManager.SystemLogger.Debug("WebException:" + sr);
                        throw new RalraTecException("后台服务异常，请联系本院技术人员或将此信息拍照发至‘示例法院技术支持’公众号", Enums.OpStatusType.后台服务异常, ex);
                    default: 
                        throw new RalraTecException("服务连接异常，检查网络状态并重启客户端", Enums.OpStatusType.服务连接异常, ex);
                }
            }
            catch (Exception ex)
            { 
                // Anything that is not a WebException, including non-web failures while reading
                // the body, gets the unknown-system-error status, although its message matches the
                // connection-failure one.
                throw new RalraTecException("服务连接异常，检查网络状态并重启客户端", Enums.OpStatusType.未知系统异常, ex);
            }
        }

        /// <summary>
         /// 同步请求方式接口（部分方法兼容接口）
         /// </summary>
        public JArray GetMicrPhoneInfo2(string courtId)
        {
            // Looks up microphones by court under the mic/courtId/ path; GetMicrPhoneInfo3 uses
            // mic/{courtId}/ instead. Both expect a JSON array reply.
            string resultUrl = url + "mic/courtId/" + courtId + "/";
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse2(resultUrl, null, null, null);
            string resultdata = ReadFromRespone(webresponse, true, "GetMicrPhoneInfo2");
            return JArray.Parse(resultdata);
        }


        public JArray GetMicrPhoneInfo3(string courtId)
        {
            // Same synchronous GET-and-parse flow as GetMicrPhoneInfo2, differing only in the path
            // shape.
            string resultUrl = url + "mic/" + courtId + "/";
            HttpWebResponse webresponse = HttpHelper.CreateGetHttpResponse2(resultUrl, null, null, null);
            string resultdata = ReadFromRespone(webresponse, true, "GetMicrPhoneInfo3");
            return JArray.Parse(resultdata);
        }

    }
}
