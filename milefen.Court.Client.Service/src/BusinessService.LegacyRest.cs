/*
 * Wraps the court backend's REST calls for trials, hot words, login, dossiers and meetings as
 * awaitable methods of BusinessService. Most methods follow one path. Each picks an endpoint from
 * ApiUrlConfiguration and builds a CourtRestService for it and a court id. It runs the request
 * inside Task.Factory.StartNew or TaskEx.Run, stores the response in a local captured by the
 * lambda, and parses it with Json.NET into a JObject, JArray, string or typed entity, either
 * inside the lambda or after the await. Login, logout and dossier calls use LoginHelper and
 * HttpClientHelper instead. Most meeting methods read the court id from
 * ClientGlobalData.Instance().CourtInfo, so that must be filled before they run, while the trial
 * and hot-word methods take it from their arguments.
 */
using milefen.Court.Client.AbutmentService;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.StateEntity;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace milefen.Court.Client.Service
{
    public partial class BusinessService
    {
        #region 系统

        /// <summary>
        /// Fetches the sound card list for a court with getResponseNoParameter and an empty
        /// argument, and parses the body as a JSON array; a body that is not an array makes
        /// JArray.Parse throw, and the await rethrows that to the caller.
        /// </summary>
        public async Task<JArray> SoundCardUrl(string courtId)
        {
            var url = ApiUrlConfiguration.SoundCardUrl;
            CourtRestService service = new CourtRestService(url, courtId);
            string r = null;
            JArray jarr = null;
            // r and jarr are captured by the lambda and written inside the started task; they are
            // read only after the await, when the task has finished, so the method returns the
            // parsed value rather than the initial null.
            Action action = () =>
            {
                r = service.getResponseNoParameter("");
                jarr = JArray.Parse(r);
            };
            // Awaiting the task started by StartNew waits for the request and parse to finish and
            // rethrows any exception thrown inside the action.
            await Task.Factory.StartNew(action);
            return jarr;
        }

        #endregion

        #region 开庭

        /// <summary>
        /// 被监控的断线重连调用，由于开庭采用轮训方式，网络恢复后马上会进入轮训。
        /// </summary>
        /// <param name="courtId"></param>
        /// <returns></returns>
        public async Task<JObject> SearchVoices(string courtId, string sessionId)
        {
            // sessionId is the single argument of getResponseNoParameter, while courtId reaches
            // the request only through the CourtRestService constructor; the response must be a
            // JSON object.
            var url = ApiUrlConfiguration.SearchVoices;
            CourtRestService service = new CourtRestService(url, courtId);
            string r = null;
            JObject obj = null;
            Action action = () =>
            {
                r = service.getResponseNoParameter(sessionId);
                obj = JObject.Parse(r);
            };
            await Task.Factory.StartNew(action);
            return obj;
        }

        /// <summary>
        /// 开始开庭 - 创建案件
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> BeginTrial(string data)
        {
            // data must be JSON object text with a courtId field and a courtCaseMsg field; a
            // missing courtId gives a null token, ToString then throws, and the async method
            // returns a faulted task before any request is sent.
            JObject paramObj = JObject.Parse(data);
            string courtId = paramObj["courtId"].ToString();
            var url = ApiUrlConfiguration.BeginTrialUrl;
            string r = null;
            JObject obj = null;
            Action action = () =>
            {
                // The begin, suspend, recovery and close trial calls build the service with the
                // extra CourtUIDKey and CourtKeyValue arguments, whereas the hot-word calls use
                // the two-argument constructor.
                CourtRestService service = new CourtRestService(url, courtId,ApiUrlConfiguration.CourtUIDKey,ApiUrlConfiguration.CourtKeyValue);
                // Only the courtCaseMsg sub-object becomes the request body; courtId travels
                // through the constructor, not through the body.
                var courtCaseMsgStr = paramObj["courtCaseMsg"].ToJsonString();
                r = service.PostResponse(courtCaseMsgStr);
                obj = JObject.Parse(r);
            };
            await Task.Factory.StartNew(action);
            return obj;
        }

        /// <summary>
        /// 中止开庭
        /// </summary>
        /// <param name="courtId"></param>
        /// <returns></returns>
        public async Task<JObject> SuspendTrial(string courtId)
        {
            var url = ApiUrlConfiguration.SuspendTrialUrl;
            string r = null;
            JObject obj = null;
            Action action = () =>
            {
                CourtRestService service = new CourtRestService(url, courtId,ApiUrlConfiguration.CourtUIDKey,ApiUrlConfiguration.CourtKeyValue);
                // Suspending posts a null body, so the endpoint and the court id given to the
                // constructor are the only inputs.
                r = service.PostResponse(null);
                obj = JObject.Parse(r);
            };
            await Task.Factory.StartNew(action);
            return obj;
        }

        /// <summary>
        /// 恢复开庭
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> RecoveryTrial(string data)
        {
            // Takes the same input shape as BeginTrial, courtId for the service and courtCaseMsg
            // as the posted body, but sends it to RecoveryTrialUrl.
            JObject paramObj = JObject.Parse(data);
            string courtId = paramObj["courtId"].ToString();
            var url = ApiUrlConfiguration.RecoveryTrialUrl;
            string r = null;
            JObject obj = null;
            Action action = () =>
            {
                CourtRestService service = new CourtRestService(url, courtId,ApiUrlConfiguration.CourtUIDKey,ApiUrlConfiguration.CourtKeyValue);
                var courtCaseMsgStr = paramObj["courtCaseMsg"].ToJsonString();
                r = service.PostResponse(courtCaseMsgStr);
                obj = JObject.Parse(r);
            };
            await Task.Factory.StartNew(action);
            return obj;
        }

        /// <summary>
        /// 结束开庭(关闭案件)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> CloseTrial(string data)
        {
            // Only courtId is read from data; the close request posts a null body, so nothing else
            // in data reaches the server.
            JObject paramObj = JObject.Parse(data);
            string courtId = paramObj["courtId"].ToString();
            var url = ApiUrlConfiguration.CloseTrialUrl;
            string r = null;
            JObject obj = null;
            Action action = () =>
            {
                CourtRestService service = new CourtRestService(url, courtId,ApiUrlConfiguration.CourtUIDKey,ApiUrlConfiguration.CourtKeyValue);
                r = service.PostResponse(null);
                obj = JObject.Parse(r);
            };
            await Task.Factory.StartNew(action);
            return obj;
        }

        /// <summary>
        /// Requests hot words for a case. courtCaseMsg is serialised and posted through
        /// PostResponse1 together with courtCaseMsg.courtCaseNo as its second argument. Both nested
        /// fields must exist, otherwise indexing or ToString throws inside the task and the await
        /// rethrows the exception.
        /// </summary>
        public async Task<JObject> HotWordTrial(string data)
        {
            JObject paramObj = JObject.Parse(data);
            string courtId = paramObj["courtId"].ToString();
            var url = ApiUrlConfiguration.HotWordUrl;
            string r = null;
            JObject obj = null;
            Action action = () =>
            {
                CourtRestService service = new CourtRestService(url, courtId);
                var courtCaseMsgStr = paramObj["courtCaseMsg"].ToJsonString();
                var courtCaseNo = paramObj["courtCaseMsg"]["courtCaseNo"].ToString();
                r = service.PostResponse1(courtCaseMsgStr, courtCaseNo);
                obj = JObject.Parse(r);
            };
            await Task.Factory.StartNew(action);
            return obj;
        }

        /// <summary>
        /// mix模式-开始开庭
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> BeginTrialMix(dynamic data)
        {
            // data is dynamic, so CourtId and Param are bound at run time; the mix variants expect
            // an object carrying both, unlike the string versions above, which parse JSON text
            // themselves.
            string courtId = data.CourtId;
            var url = ApiUrlConfiguration.BeginTrialUrl;
            string r = null;
            JObject obj = null;
            Action action = () =>
            {
                CourtRestService service = new CourtRestService(url, courtId,ApiUrlConfiguration.CourtUIDKey,
                    ApiUrlConfiguration.CourtKeyValue);
                // Param is built into a new JObject and serialised as the body, so it plays the
                // role that courtCaseMsg plays in BeginTrial.
                var courtCaseMsgStr = new JObject(data.Param);
                r = service.PostResponse(courtCaseMsgStr.ToJsonString());
                obj = JObject.Parse(r);
            };
            await Task.Factory.StartNew(action);
            
            return obj;
        }

        /// <summary>
        /// mix模式-中止开庭
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> SuspendTrialMix(dynamic data)
        {
            // Sends the same request as SuspendTrial; only the court id is taken from the dynamic
            // argument.
            var url = ApiUrlConfiguration.SuspendTrialUrl;
            string courtId = data.CourtId;
            string r = null;
            JObject obj = null;
            Action action = () =>
            {
                CourtRestService service = new CourtRestService(url, courtId,ApiUrlConfiguration.CourtUIDKey,
                    ApiUrlConfiguration.CourtKeyValue);
                r = service.PostResponse(null);
                obj = JObject.Parse(r);
            };
            await Task.Factory.StartNew(action);
            
            return obj;
        }

        /// <summary>
        /// mix模式-恢复开庭
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> RecoveryTrialMix(dynamic data)
        {
            // Mirrors RecoveryTrial, with the JObject built from Param posted as the body.
            string courtId = data.CourtId;
            var url = ApiUrlConfiguration.RecoveryTrialUrl;
            string r = null;
            JObject obj = null;
            Action action = () =>
            {
                CourtRestService service = new CourtRestService(url, courtId,ApiUrlConfiguration.CourtUIDKey,
                    ApiUrlConfiguration.CourtKeyValue);
                var courtCaseMsgStr = new JObject(data.Param);
                r = service.PostResponse(courtCaseMsgStr.ToJsonString());
                obj = JObject.Parse(r);
            };
            await Task.Factory.StartNew(action);
            
            return obj;
        }

        /// <summary>
        /// mix模式-结束开庭
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> EndTrialMix(dynamic data)
        {
            // Posts a null body to CloseTrialUrl, like CloseTrial, so only CourtId is read from
            // data.
            string courtId = data.CourtId;
            var url = ApiUrlConfiguration.CloseTrialUrl;
            string r = null;
            JObject obj = null;
            Action action = () =>
            {
                CourtRestService service = new CourtRestService(url, courtId,ApiUrlConfiguration.CourtUIDKey,
                    ApiUrlConfiguration.CourtKeyValue);
                r = service.PostResponse(null);
                obj = JObject.Parse(r);
            };
            await Task.Factory.StartNew(action);
            
            return obj;
        }

        /// <summary>
        /// mix模式-下发热词
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> GetHotWords(dynamic data)
        {
            // Follows the same flow as HotWordTrialMix further down: courtCaseNo is read from the
            // JObject built from Param, and that number plus the serialised object go to
            // PostResponse1.
            string courtId = data.CourtId;
            var url = ApiUrlConfiguration.HotWordUrl;
            string r = null;
            JObject obj = null;
            Action action = () =>
            {
                CourtRestService service = new CourtRestService(url, courtId);
                var courtCaseMsgStr = new JObject(data.Param);
                // A Param without courtCaseNo yields a null token here, and ToString throws inside
                // the task.
                var courtCaseNo = courtCaseMsgStr["courtCaseNo"].ToString();
                r = service.PostResponse1(courtCaseMsgStr.ToJsonString(), courtCaseNo);
                obj = JObject.Parse(r);
            };
            await Task.Factory.StartNew(action);
            
            return obj;
        }
        #endregion

        #region 热词

        /// <summary>
        /// 表格热词回盘接口
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> UploadHotwords(string courtId, string caseNo, dynamic data)
        {
            // Posts data, built into a JObject, to UploadHotwords with caseNo as the second
            // PostResponse1 argument; the court id and case number come in as separate parameters
            // rather than from data.
            var url = ApiUrlConfiguration.UploadHotwords;
            string result = null;
            JObject dataResult = null;
            Action action = () =>
            {
                CourtRestService service = new CourtRestService(url, courtId);
                var content = new JObject(data).ToString();
                result = service.PostResponse1(content, caseNo);
                // JToken.Parse reads the response text and ToObject converts the token to the
                // declared JObject result.
                dataResult = JToken.Parse(result).ToObject<JObject>();

            };
            await Task.Factory.StartNew(action);
            return dataResult;
        }

        /// <summary>
        /// 根据法院查询卡帝案件ID
        /// </summary>
        /// <param name="courtId"></param>
        /// <returns></returns>
        public async Task<string> GetKDCaseNo(string courtId)
        {
            // Returns the raw response text without parsing; null is passed as the case number, so
            // the endpoint and the court id in the constructor are the only inputs.
            var url = ApiUrlConfiguration.GetKDCaseNo;
            string result = null;
            Action action = () =>
            {
                CourtRestService service = new CourtRestService(url, courtId);
                result = service.GetResponseByCaseNo(null);
            };
            await Task.Factory.StartNew(action);
            return result;
        }

        /// <summary>
        /// 根据法院查询通达未易案件ID
        /// </summary>
        /// <param name="courtId"></param>
        /// <returns></returns>
        public async Task<JObject> GetTDWYCaseNo(string courtId)
        {
            // Sends the same request shape as GetKDCaseNo, but to GetTDWYCaseInfo, and parses the
            // body into a JObject inside the task.
            var url = ApiUrlConfiguration.GetTDWYCaseInfo;
            JObject objResult = null;
            Action action = () =>
            {
                CourtRestService service = new CourtRestService(url, courtId);
                var result = service.GetResponseByCaseNo(null);
                objResult = JToken.Parse(result).ToObject<JObject>();
            };
            await Task.Factory.StartNew(action);
            return objResult;
        }

        /// <summary>
        /// 强制热词
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task SyncForceHotWords(dynamic data)
        {
            // The returned task completes when the post finishes but carries no result, so callers
            // learn only whether an exception occurred.
            var url = ApiUrlConfiguration.ForceHotWords;
            Action action = () =>
            {
                // CourtId is read inside the lambda, so a failed dynamic lookup faults the task
                // instead of throwing before it starts; the whole data object, CourtId included,
                // is posted as the body and the response is discarded.
                string courtId = data.CourtId;
                CourtRestService service = new CourtRestService(url, courtId);
                var content = new JObject(data).ToString();
                service.PostResponse(content);
            };
            await Task.Factory.StartNew(action);
        }

        /// <summary>
        /// 添加热词
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task SyncHotWords(dynamic data)
        {
            // Identical to SyncForceHotWords except that it posts to the AddHotWordUrl endpoint.
            var url = ApiUrlConfiguration.AddHotWordUrl;
            Action action = () =>
            {
                string courtId = data.CourtId;
                CourtRestService service = new CourtRestService(url, courtId);
                var content = new JObject(data).ToString();
                service.PostResponse(content);
            };
            await Task.Factory.StartNew(action);
        }

        /// <summary>
        /// mix模式下发热词
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> HotWordTrialMix(dynamic data) 
        {
            // Same request as GetHotWords above, except that the court id is read inside the task
            // here, so a binding failure surfaces at the await.
            var url = ApiUrlConfiguration.HotWordUrl;
            string r = null;
            JObject obj = null;
            Action action = () =>
            {
                string courtId = data.CourtId;
                CourtRestService service = new CourtRestService(url, courtId);
                var courtCaseMsgStr = new JObject(data.Param);
                var courtCaseNo = courtCaseMsgStr["courtCaseNo"].ToString();
                r = service.PostResponse1(courtCaseMsgStr.ToJsonString(), courtCaseNo);
                obj = JObject.Parse(r);
            };
            await Task.Factory.StartNew(action);
            
            return obj;
        }
        
        /// <summary>
        /// 默认热词接口
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<string> SearchDefaultHotWord(dynamic data)    
        {
            // Posts to the same HotWordUrl as HotWordTrialMix but returns the response as text
            // instead of parsing it, so a body that is not JSON does not fail here.
            var url = ApiUrlConfiguration.HotWordUrl;
            string r = null;
            Action action = () =>
            {
                string courtId = data.CourtId;
                CourtRestService service = new CourtRestService(url, courtId);
                var courtCaseMsgStr = new JObject(data.Param);
                var courtCaseNo = courtCaseMsgStr["courtCaseNo"].ToString();
                r = service.PostResponse1(courtCaseMsgStr.ToJsonString(), courtCaseNo).ToString();
            };
            await Task.Factory.StartNew(action);
           
            return r;
        }

        #endregion

        #region 用户登录

        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        public async Task<LoginResultInfo> Login(string userName, string password, int timeOut = 2000, int status = 0)
        {

            // Runs LoginHelper.Login inside TaskEx.Run, passes timeOut (default 2000) and status
            // (default 0) through unchanged, and returns its result as the task result.
            return await TaskEx.Run(() =>
            {
                return LoginHelper.Login(userName, password, timeOut, status);
            });
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<bool> LogOut(string token)
        {
            // Same pattern for logout: the boolean from LoginHelper.LogOut is returned as is.
            return await TaskEx.Run(() =>
            {
                return LoginHelper.LogOut(token);
            });
        }
        #endregion     

        #region  卷宗

        /// <summary>
        /// 附件上传
        /// </summary>
        /// <param name="caseInfoId"></param>
        /// <param name="files"></param>
        /// <returns></returns>
        public async Task<DossierUploadResultInfo> UploadDossier(string caseInfoId, string[] files)
        {
            // The form carries a fixed action of API_ADD_FILE, the case id and the file list; the
            // same files array is also handed to SendPostFileRequest.
            var url = ApiUrlConfiguration.UploadDossier;
            IDictionary<string, string> formParams = new Dictionary<string, string>();
            formParams.Add("action", "API_ADD_FILE");
            formParams.Add("caseInfoId", caseInfoId);
            // Paths are joined with commas, for example {"a.pdf","b.pdf"} becomes "a.pdf,b.pdf"; a
            // null files array makes string.Join throw before any request is sent.
            formParams.Add("files", string.Join(",", files));
            string result = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                result = HttpClient.HttpClientHelper.SendPostFileRequest(url, formParams, files);
            });
            // The response is parsed after the await and mapped onto DossierUploadResultInfo by
            // Json.NET property-name matching.
            return JToken.Parse(result).ToObject<DossierUploadResultInfo>();
        }

        /// <summary>
        /// 附件分页查询
        /// </summary>
        /// <param name="caseInfoId"></param>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<DossierMaterialInfo> QueryDossierByPagation(string caseInfoId,int pageNumber,int pageSize)
        {
            // Query fields are appCode API_FILE_PAGINATION, the case id, and the page values as
            // decimal text; for example pageNumber 2 and pageSize 20 are sent as "2" and "20" to
            // SendReuqestGet.
            var url = ApiUrlConfiguration.GetDossierByPaginate;
            IDictionary<string, string> formParams = new Dictionary<string, string>();
            formParams.Add("appCode", "API_FILE_PAGINATION");            
            formParams.Add("caseInfoId", caseInfoId);
            formParams.Add("pageNumber", pageNumber.ToString());
            formParams.Add("pageSize", pageSize.ToString());
            // Unlike UploadDossier, the helper's return value becomes the task result directly, so
            // no captured variable is needed.
            var result = await TaskEx.Run(()=> 
            {                
               return HttpClient.HttpClientHelper.SendReuqestGet(url, formParams);
            });            
            return JToken.Parse(result).ToObject<DossierMaterialInfo>();
        }

        public async Task<JObject> QueryCaseByNo(string caseNo)
        {
            // Checks a case number through GetDossierCaseByNo with appCode API_CASENO_ISEXIST and
            // returns the parsed JSON object unchanged.
            var url = ApiUrlConfiguration.GetDossierCaseByNo;
            IDictionary<string, string> formParams = new Dictionary<string, string>();
            formParams.Add("appCode", "API_CASENO_ISEXIST");
            formParams.Add("caseNo", caseNo);            
            string result = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                result = HttpClient.HttpClientHelper.SendReuqestGet(url, formParams);
            });
            return JToken.Parse(result).ToObject<JObject>();
        }

        #endregion

        #region 会议

        public async Task<string> EndTrial(string caseInfoId,string meetingID)
        {
            // Posts an empty JSON object to a path built from meetingID; for example "m1" gives
            // /api/v1/socket/closed/m1. The court id comes from ClientGlobalData, so CourtInfo
            // must be set first.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService("/api/v1/socket/closed/" + meetingID, ClientGlobalData.Instance().CourtInfo.CourtId);
            string content = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                content = crs.PostResponse(new Newtonsoft.Json.Linq.JObject().ToString());
            });
            // Returns the raw response text of the close request without parsing it.
            return content;
        }
         
        public async Task<JObject> QueryMeetReport(string topicId)
        {
            // Reads the report for topicId from UploadReport using the global court id, and parses
            // the response into a JObject inside the task.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.UploadReport, ClientGlobalData.Instance().CourtInfo.CourtId);
            string str = string.Empty;
            JObject jobj = null;
            await Task.Factory.StartNew(() =>
            {
                str = crs.getResponseNoParameter(topicId);
                jobj = JToken.Parse(str).ToObject<JObject>();
            });
            return jobj;
        }

        /// <summary>
        /// 共享文件
        /// </summary>
        /// <param name="meetId"></param>
        /// <returns></returns>
        public async Task<ScreenShareMessage> QueryMeetShare(string meetId)
        {            
            // The share state is deserialised into ScreenShareMessage inside the task, so
            // malformed JSON faults the task and is rethrown at the await.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.GetAllScreenInfo, ClientGlobalData.Instance().CourtInfo.CourtId);
            string r = string.Empty;
            ScreenShareMessage state = null;      

            await Task.Factory.StartNew(() =>
            {
                r = crs.getResponseNoParameter(meetId);
                state = JToken.Parse(r).ToObject<ScreenShareMessage>();
            });

            return state;
        }

        public async Task<bool> StartMeetShare(string base64, string page, string fileName, string topicId,string jzId)
        {
            // The body holds the base64 file content, topic id, file name, page count (passed on
            // as the given string) and jzId.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.StartMeetShare, ClientGlobalData.Instance().CourtInfo.CourtId);
            Newtonsoft.Json.Linq.JObject jobj = new Newtonsoft.Json.Linq.JObject();
            jobj.Add("fileContent", base64);
            jobj.Add("topicID", topicId);
            jobj.Add("fileName", fileName);
            jobj.Add("pageCount", page);
            jobj.Add("jzId", jzId);//收藏服务下有带入jzId的接口， 直播伴访需将其转为收藏服务的值
            string r = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                r = crs.PostResponse(jobj.ToString());
            });
            // Success is reported only when the post returns null or an empty string; any
            // non-empty response body makes this false.
            return string.IsNullOrEmpty(r);
        }

        /// <summary>
        /// 取消会议共享
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CancelMeetShare()
        {
            // Posts an empty string body; as in StartMeetShare, true means the response was null
            // or empty.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.CancelMeetShare, ClientGlobalData.Instance().CourtInfo.CourtId);
            string r = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                r = crs.PostResponse("");
            });
            return string.IsNullOrEmpty(r);
        }

        /// <summary>
        /// 进入会议平台
        /// </summary>
        /// <param name="courtId"></param>
        /// <returns></returns>
        public async Task<UpdateMeetInfoMessage> GetFirstLoginMeetInfo(string courtId)
        {
            // Unlike most meeting calls, the court id is a parameter here, and ClientGlobalData is
            // not read.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.GetPatchMeetingId, courtId);            
            string r = string.Empty;
            UpdateMeetInfoMessage state = null;

            await Task.Factory.StartNew(() =>
            {
                r = crs.getResponseNoParameter("");
                // Parsing into UpdateMeetInfoMessage happens inside the task, so a parse failure
                // is rethrown at the await.
                state = JToken.Parse(r).ToObject<UpdateMeetInfoMessage>();
            });
            return state;
        }
                     
        /// <summary>
        /// 获取会议号
        /// </summary>
        /// <returns></returns>
        public async Task<string> QueryTopicInfo(string topicId)
        {
            // Returns the topic info response as raw text; QueryTopicInfoState below calls the
            // same endpoint and extracts one field.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.GetTopicInfo, ClientGlobalData.Instance().CourtInfo.CourtId);
            string r = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                r = crs.getResponseNoParameter(topicId);                
            });
            return r;
        }

        public async Task<int> QueryTopicInfoState(string topicId)
        {
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.GetTopicInfo, ClientGlobalData.Instance().CourtInfo.CourtId);
            string r = string.Empty;
            int state = 0;
            await Task.Factory.StartNew(() =>
            {
                r = crs.getResponseNoParameter(topicId);
                // The response is mapped onto SearchMeetingTopicInfo and only data.temporaryState
                // is kept; a response without data makes this line throw, which surfaces at the
                // await instead of returning 0.
                var result = JToken.Parse(r).ToObject<SearchMeetingTopicInfo>();
                state= result.data.temporaryState;
            });
            return state;
        }

        /// <summary>
        /// Being async void, the method returns to its caller at the first await while the post
        /// continues, and callers have no task to await for completion.
        /// </summary>
        public async void SetMeetLoginInfo(string courtId,string meetingId, string userId)
        {
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.SetLoginInfo, courtId);            
            await Task.Factory.StartNew(() =>
            {
                var jobj = new Newtonsoft.Json.Linq.JObject();
                // Registers the login with meetingStateCode fixed to "01", together with userId
                // and meetingId; the response is discarded.
                jobj.Add("meetingStateCode", "01");
                jobj.Add("userId", userId);
                jobj.Add("meetingId", meetingId);
                crs.PostResponse(jobj.ToString()); 
            });           
        }

        /// <summary>
        /// 查询会议详情
        /// </summary>
        /// <param name="meetingId"></param>
        /// <returns></returns>
        public async Task<JObject> QueryMeetInfo(string meetingId)
        {
            // Parsing happens after the await, and the body must be a JSON object.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.GetMeetInfo, ClientGlobalData.Instance().CourtInfo.CourtId);
            string r = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                r = crs.getResponseNoParameter(meetingId);
            });            
            return JObject.Parse(r);
        }

        /// <summary>
        /// 查询转写结果
        /// </summary>
        /// <param name="topicId">会议ID</param>
        /// <param name="type">0 伴访 1 直播 2 结束直播</param>
        /// <returns></returns>
        public async Task<JObject> QueryMeetTransfrom(string topicId,int type)
        {
            // type is sent as the trsType string, for example 1 becomes "1", alongside topicId;
            // this PostResponse overload takes a dictionary of fields rather than a JSON string.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.GetTransfromResult, ClientGlobalData.Instance().CourtInfo.CourtId);
            string r = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                r = crs.PostResponse(new System.Collections.Generic.Dictionary<string, string>() { { "topicId", topicId }, { "trsType", type.ToString() } });
            });
            return JObject.Parse(r);
        }

        public async Task<JObject> QuerySignInfo(string meetingId)
        {
            // Fetches the sign-in list for meetingId and parses it as a JSON object after the
            // await.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.GetSignList, ClientGlobalData.Instance().CourtInfo.CourtId);
            string r = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                r = crs.getResponseNoParameter(meetingId);
            });
            return JObject.Parse(r);
        }

        public async Task<bool> VotingLink(string courtId,string userId,string voteId)
        {
            // Posts userId and voteId as fields using the court id parameter; true means the
            // response was null or empty, the same convention as StartMeetShare.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.VotingLink, courtId);
            string r = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                r = crs.PostResponse(new System.Collections.Generic.Dictionary<string, string>() { { "userId", userId }, { "voteId", voteId } });
            });
            return string.IsNullOrEmpty(r);
        }

        /// <summary>
        /// 查询投票结果
        /// </summary>
        /// <param name="topicId"></param>
        /// <returns></returns>
        public async Task<JObject> QueryVoteResult(string topicId)
        {
            // Posts topicId as the single field and parses the result as a JSON object after the
            // await.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.VoteResult, ClientGlobalData.Instance().CourtInfo.CourtId);
            string r = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                r = crs.PostResponse(new System.Collections.Generic.Dictionary<string, string>() { { "topicId", topicId } });
            });
            return JObject.Parse(r);
        }

        /// <summary>
        /// 查询法条
        /// </summary>
        /// <returns></returns>
        public async Task<object> QueryLegal(string text,int start,int end)
        {
            // Uses PostGatewayResponse with text plus start and end as strings, for example 0 and
            // 10 become "0" and "10"; the value returned is a JObject even though the declared
            // type is object.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.GetLaw, ClientGlobalData.Instance().CourtInfo.CourtId);
            string r = string.Empty;
            await Task.Factory.StartNew(() =>
            {                
                r = crs.PostGatewayResponse(new System.Collections.Generic.Dictionary<string, string>() { { "text", text }, { "start", start.ToString() }, { "end", end.ToString() } });
            });
            return JObject.Parse(r);
        }

        /// <summary>
        /// 查询法条
        /// </summary>
        /// <returns></returns>
        public async Task<JArray> QueryLegal(string text)
        {
            // This overload uses the NewLegalRetrieval endpoint and PostNewLegalResponse, sends
            // only the text field and expects a JSON array back.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.NewLegalRetrieval, ClientGlobalData.Instance().CourtInfo.CourtId);
            string r = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                r = crs.PostNewLegalResponse(new System.Collections.Generic.Dictionary<string, string>() { { "text", text } });
            });
            return JToken.Parse(r).ToObject<JArray>();
        }

        public async Task<JObject> QuerySignatureResult(string topicId,string userId)
        {
            // Posts topicId and userId and parses the signature result as a JSON object after the
            // await.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.GetSignatureResult, ClientGlobalData.Instance().CourtInfo.CourtId);
            string r = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                r = crs.PostResponse(new System.Collections.Generic.Dictionary<string, string>() { { "topicId", topicId }, { "userId", userId } });
            });
            return JObject.Parse(r);
        }

        public async Task<List<string>> QuerySignatureResultHistoryList(string meetingId, string userId)
        {
            // Posts meetingId and userId and deserialises the response, which must be a JSON
            // array, into a list of strings.
            CourtRestService crs = new milefen.Court.Client.AbutmentService.CourtRestService(ApiUrlConfiguration.GetSignatureResultHistory, ClientGlobalData.Instance().CourtInfo.CourtId);
            string r = string.Empty;
            await Task.Factory.StartNew(() =>
            {
                r = crs.PostResponse(new System.Collections.Generic.Dictionary<string, string>() { { "meetingId", meetingId }, { "userId", userId } });
            });
            return JToken.Parse(r).ToObject<List<string>>();
        }


        #endregion


    }
}
