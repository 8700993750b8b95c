/*
 * Calls a remote server's HTTP endpoints for trial-mix hot words, a default hot-word search, user
 * login and logout, and re-storing a case's dossier files. Every request URL is the shared field
 * url with a relative path appended directly, so url must end with a separator for the paths to
 * join. Payloads are serialized to JSON with Newtonsoft and sent through HttpHelper, and response
 * bodies are read through ReadFromRespone with a label per call. The hot-word methods run inside
 * TryDoAsync, while login, logout and re-store catch their own exceptions and report failure
 * through their result objects.
 */
using milefen.Court.Client.AbutmentService;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Threading.Tasks;
using System.Web;

namespace milefen.Court.Client.Service
{
    public partial class BusinessService
    {
        #region 热词
        /// <summary>
        /// 获取试庭热词
        /// </summary>
        /// <param name="courtId">法院ID</param>
        /// <returns></returns>
        public async Task<JObject> GetHotWordTrialMix(string courtId)
        {
            return await TryDoAsync(async () =>
            {
                var requestUrl = url + "trialMix/hotWord";
                // The court id is wrapped under a Data key, so courtId "12" is posted as
                // {"Data":{"courtId":"12"}}; the object overload below posts whatever shape the
                // caller builds.
                var data = new
                {
                    Data = new
                    {
                        courtId = courtId
                    }
                };
                HttpWebResponse response = await HttpHelper.CreatePostHttpResponse(requestUrl, JsonConvert.SerializeObject(data), null, true);
                // The body is parsed as a JSON object, so a body that is not a JSON object makes
                // JObject.Parse throw inside the TryDoAsync delegate.
                string result = this.ReadFromRespone(response, true, "HotWordTrialMix");

                return JObject.Parse(result);

            });

        }

        /// <summary>
        /// 同步关键词词库
        /// </summary>
        /// <param name="data">请求数据</param>
        /// <returns></returns>
        public async Task SyncForceHotWordsTrialMix(object data)
        {
            await TryDoAsync(async () =>
            {
                try
                {
                    var requestUrl = this.url + "trialMix/forceHotWord";
                    // Only the request's success matters here, so the body is never read.
                    var forceHotWord = await HttpHelper.CreatePostHttpResponse(requestUrl, JsonConvert.SerializeObject(data), null, true);
                    // Closing the response releases the underlying connection; without it,
                    // repeated syncs can hold connections open.
                    forceHotWord.Close();
                }
                catch (WebException webEx)
                {
                    // An HTTP error status surfaces as a WebException that still carries the
                    // server's response, and its body is turned into the exception's ExMessage. If
                    // that body is not JSON, JObject.Parse throws a JsonReaderException instead of
                    // the business exception.
                    string response = ReadFromRespone((HttpWebResponse)webEx.Response, true, "SyncForceHotWords");
                    var bussinessEx = new BussinessServiceRequestException
                    {
                        ExMessage = JObject.Parse(response)
                    };
                    throw bussinessEx;
                }
            });
        }

        /// <summary>
        /// 同步热词词库
        /// </summary>
        /// <param name="data">请求数据</param>
        /// <returns></returns>
        public async Task SyncHotWordsTrialMix(object data) 
        {
            await TryDoAsync(async () =>
            {
                try
                {
                // Same flow as the forced sync above, differing only in the endpoint path and the
                // log label.
                var requestUrl = url + "trialMix/updateHotWord";
                    var forceHotWord = await HttpHelper.CreatePostHttpResponse(requestUrl, JsonConvert.SerializeObject(data), null, true);
                    forceHotWord.Close();
                }
                catch (WebException webEx)
                {
                    string response = ReadFromRespone((HttpWebResponse)webEx.Response, true, "SyncHotWords");
                    var bussinessEx = new BussinessServiceRequestException
                    {
                        ExMessage = JObject.Parse(response)
                    };
                    throw bussinessEx;
                }
            });
        }

        /// <summary>
        /// 获取试庭热词
        /// </summary>
        /// <param name="data">请求数据</param>
        /// <returns></returns>
        public async Task<JObject> GetHotWordTrialMix(object data)
        {
            return await TryDoAsync(async () =>
            {
                var requestUrl = url + "trialMix/hotWord";
                // The caller's object is serialized as-is, so it must already have the structure
                // the endpoint expects, such as the Data wrapper used by the string overload.
                HttpWebResponse response = await HttpHelper.CreatePostHttpResponse(requestUrl, JsonConvert.SerializeObject(data), null, true);
                string result = this.ReadFromRespone(response, true, "HotWordTrialMix");
                return JObject.Parse(result);
            });
        }
        #endregion


        /// <summary>
        /// 搜索新增热词
        /// </summary>
        /// <param name="data">请求数据</param>
        /// <returns></returns>
        public async Task<string> SearchDefaultHotWordTrailMix(object data)
        {
            return await TryDoAsync(async () =>
            {
                var requestUrl = url + "trialMix/dsrHotWord";
                var dsrHotWord = await HttpHelper.CreatePostHttpResponse(requestUrl, JsonConvert.SerializeObject(data), null, true);
                var result = this.ReadFromRespone(dsrHotWord, true, "SearchDefaultHotWord");
                // The raw response text is returned unparsed, so callers handle its JSON
                // themselves.
                return result;
            }
             );
        }
        

        /// <summary>
		/// 用户登录
		/// </summary>
		/// <param name="userName">用户名</param>
		/// <param name="password"></param>
		/// <param name="timeOut"></param>
		/// <param name="status"></param>
		/// <returns></returns>
		public async Task<LoginResultInfo> Login(string userName, string password, int timeOut, int status)
        {
            var requestUrl = url + "users/login";
            // The timeout is sent as a string even though callers pass an int, so 30 becomes "30"
            // in the payload.
            LoginParamarInfo loginParamar = new LoginParamarInfo
            {
                userName = userName,
                passWord = password,
                status = status,
                timeOut = timeOut.ToString(),
            };
            // Result starts true and is cleared on any failure; a refusal also carries the server's error.
            var loginResult = new LoginResultInfo()
            {
                Result = true
            };
            var param = JsonConvert.SerializeObject(loginParamar);
            try
            {
                HttpWebResponse response = await HttpHelper.CreatePostHttpResponse(requestUrl, param, null, true);
                string result = ReadFromRespone(response, true, "Login");
                // A successful response body is deserialized straight into the Token model.
                loginResult.Token = JsonConvert.DeserializeObject<Token>(result);
            }
            catch (WebException webEx)
            {
                // The as cast yields null when the failure carried no HTTP response, for example a
                // connection error rather than an error status.
                string result = this.ReadFromRespone(webEx.Response as HttpWebResponse, true, "Login");
                // A refused login's body is read as a LoginError and stored on the result, so
                // callers can show the server's reason.
                var loginError = JsonConvert.DeserializeObject<LoginError>(result);
                loginResult.Result = false;
                loginResult.Error = loginError;
            }
            catch (Exception ex)
            {
                // Any other exception also marks failure, but it leaves Error unset.
                loginResult.Result = false;
            }


            return loginResult;
        }
        /// <summary>
        /// 用户退出
        /// </summary>
        /// <param name="token">登录者Token</param>
        /// <returns></returns>
        public async Task<bool> Logout(string token)
        {
            bool isSuccess = false;
            try
            {
                // The token is passed as a query parameter of a GET request and is inserted
                // exactly as given.
                var requestUrl = string.Format("{0}users/logout?token={1}", this.url, token);
                var result = await HttpHelper.CreateGetHttpResponse(requestUrl);
                var responseString = this.ReadFromRespone(result, true, "LogOut");

            }
            catch (Exception ex)
            {
                var exp = ex;
            }

            return true;
        }
        /// <summary>
        /// 补传档案
        /// </summary>
        /// <returns></returns>
        public async Task<DossierUploadResultInfo> ReStoreDossier(string caseInfoId, string[] files)
        {
            // The case id becomes a path segment, and the file name array is sent as the JSON body
            // of a PUT.
            var requestUrl = string.Format("{0}cases/{1}/macReadyToStore", this.url, caseInfoId);
            DossierUploadResultInfo reStoreResult = new DossierUploadResultInfo();
            string responseString;
            try
            {
                responseString = await this.HttpPut(requestUrl, JsonConvert.SerializeObject(files));
            }
            catch (WebException webEx)
            {
                // An error status from the server makes the response body the source of the
                // failure details.
                responseString = this.ReadFromRespone((HttpWebResponse)webEx.Response, true, "Login");
                reStoreResult.Result = false;
                try
                {
                    // The error body is read dynamically, and its message property is kept as
                    // text. For example, {"message":["a.pdf"]} stores the JSON text of that array
                    // in FailedFileNameString.
                    dynamic error = JObject.Parse(responseString);
                    var errormessage = error.message;
                    var list = errormessage.ToString();
                    reStoreResult.FailedFileNameString = list;
                }
                catch (JsonReaderException jsonEx)
                {
                    var exp = jsonEx;
                }
            }
            catch (Exception ex)
            {
                var exp = ex;
            }
            // Only the WebException path sets any fields, so a successful PUT or another exception
            // returns the result object as it was constructed.
            return reStoreResult;
        }
    }
}
