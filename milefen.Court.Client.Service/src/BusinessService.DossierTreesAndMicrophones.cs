/*
 * These members of the partial BusinessService class call a backend over HTTP for meeting dossier
 * trees, material deletion and sync, per-court microphone settings, and sound-card and voice-key
 * lookups. Each call appends a path and query to a base address, which is usually the instance's
 * url field, and sends it through HttpHelper. It reads the body with ReadFromRespone, passing a
 * label for that call, and parses the result into a JObject or JArray where structured data is
 * returned. Failures are handled in different ways: the two delete calls return null, the rename
 * call logs, the microphone list maps network errors to RalraTecException, and the other calls let
 * exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Management;
using milefen.Court.Client.AbutmentService;
using System.Web;
using System.Threading;
using System.ComponentModel.Composition;
using System.Diagnostics;
using Newtonsoft.Json.Converters;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// 业务处理
    /// </summary>
    public partial class BusinessService
    {
        #region 法庭大脑 
        /// <summary>
        /// 通过会议Id获取DossierTreeEntry
        /// </summary>
        /// <param name="topicId"></param>
        /// <returns></returns>
        public async Task<JObject> QueryCaseTreeByIdForMeeting(string topicId, string serviceUrl)
        {
            // A non-empty serviceUrl is the base address of this call alone; the shared url field,
            // which every other call on this instance uses, stays. An empty string uses the field.
            // A null serviceUrl is not equal to "", so the address has no base.
            string url = serviceUrl != "" ? serviceUrl : this.url;

            // Only this query sends the screen's session id as a token; the two tree queries below
            // use a plain GET with no token.
            var sessionId = ScreenConfigService.SessionId;
            var serviceUri = url + "topic/queryTopicInfo?topicId=" + topicId;

            var webResponse = await HttpHelper.CreateGetHttpResponseWithToken(serviceUri, sessionId);

            //解析body
            var responseBody = ReadFromRespone(webResponse, true, "QueryCaseTreeByIdForMeeting");
            // If the body is not a JSON object, JObject.Parse throws, and that exception reaches
            // the caller.
            return JObject.Parse(responseBody);
        }


        /// <summary>
        /// 根据会议Id获取卷宗模板树
        /// </summary>
        /// <param name="topicId"></param>
        /// <returns></returns>
        public async Task<JObject> QueryLocalTreeByTopicIdForMeeting(string topicId, string serviceUrl)
        {
            // The base is chosen the same way as in QueryCaseTreeByIdForMeeting: an empty
            // serviceUrl falls back to the instance url.
            string url = serviceUrl != "" ? serviceUrl : this.url;
            var serviceUri = url + "dossierMaterial/queryLocalFileTree?topicId=" + topicId;
            var webResponse = await HttpHelper.CreateGetHttpResponse(serviceUri);

            //解析body
            var responseBody = ReadFromRespone(webResponse, true, "QueryLocalTreeByTopicIdForMeeting");
            return JObject.Parse(responseBody);
        }

        /// <summary>
        /// 根据会议Id获取载体卷宗树
        /// </summary>
        /// <param name="topicId"></param>
        /// <returns></returns>
        public async Task<JObject> QuerySycTreeByTopicIdForMeeting(string topicId, string serviceUrl)
        {
            string url = serviceUrl != "" ? serviceUrl : this.url;
            // This query matches QueryLocalTreeByTopicIdForMeeting except that it uses the
            // querySycFileTree path.
            var serviceUri = url + "dossierMaterial/querySycFileTree?topicId=" + topicId;
            var webResponse = await HttpHelper.CreateGetHttpResponse(serviceUri);

            //解析body
            var responseBody = ReadFromRespone(webResponse, true, "QuerySycTreeByTopicIdForMeeting");
            return JObject.Parse(responseBody);
        }

        /// <summary>
        /// 根据材料的Id列表批量批量删除材料
        /// </summary>
        /// <param name="materialIds"></param>
        /// <returns></returns>
        public async Task<string> DeledossierMaterial(string materialIds)
        {
            string responseBody = null;
            try
            {
                // materialIds is inserted as given as a single path segment, so the caller must
                // join the ids in the form the server expects.
                var serviceUrl = this.url + "dossierMaterial/" + materialIds;
                var webResponse = await HttpHelper.CreateDeleteHttpResponse(serviceUrl);

                //解析body
                responseBody = ReadFromRespone(webResponse, true, "DeletedossierMaterial");
            }
            catch (Exception)
            {
                // Any failure, whether in the request or in reading the body, gives null, so
                // callers must treat null as failure; the exception details are not kept.
                responseBody = null;
            }
            return responseBody;
        }

        /// <summary>
        /// 根据材料的Id列表批量批量删除材料(中间件)
        /// </summary>
        /// <param name="materialIds"></param>
        /// <returns></returns>
        public async Task<string> DeledossierMaterialForScreen(string materialIds)
        {
            string responseBody = null;
            try
            {
                // This call matches DeledossierMaterial except for the deleteTempFile path
                // segment.
                var serviceUrl = this.url + "dossierMaterial/deleteTempFile/" + materialIds;
                var webResponse = await HttpHelper.CreateDeleteHttpResponse(serviceUrl);

                //解析body
                responseBody = ReadFromRespone(webResponse, true, "DeletedossierMaterialForScreen");
            }
            catch (Exception)
            {
                responseBody = null;
            }
            return responseBody;
        }


        /// <summary>
        /// 材料同步
        /// </summary>
        /// <param name="caseInfoId">案件Id</param>
        /// <returns></returns>
        public async Task<JObject> PatchStatusMaterial(string caseInfoId)
        {
            var serviceUrl = this.url + "dossierMaterial/patchStatus/" + caseInfoId;
            // The POST body is empty; the case id in the path alone selects which materials are
            // synced.
            var webResponse = await HttpHelper.CreatePostHttpResponse(serviceUrl, "");

            var responseBody = ReadFromRespone(webResponse, true, "PatchStatusMaterial");

            return JObject.Parse(responseBody);
        }
        #endregion

        #region 声卡idc
        /// <summary>
        /// 获取麦克风设备列表信息
        /// </summary>
        /// <param name="courtId">法院Id</param>
        /// <returns>设备列表</returns>
        public async Task<JArray> GetMicrPhoneInfo(string courtId)
        {
            // All of the exception mapping happens inside the delegate, so TryDoAsync receives
            // only RalraTecException from it.
            return await TryDoAsync(async () =>
            {
                try
                {
                    var serviceUrl = url + "mic/" + courtId;
                    var webResponse = await HttpHelper.CreateGetHttpResponse(serviceUrl);

                    //解析body
                    var responseBody = ReadFromRespone(webResponse, true, "GetMicrPhoneInfo");
                    return JArray.Parse(responseBody);
                }
                catch (WebException wex)
                {
                    // The status is mapped as follows: NameResolutionFailure gives the DNS error;
                    // Timeout, ConnectFailure and any status not listed give the connection error;
                    // ProtocolError, where the server answered with an error status, gives the
                    // backend error.
                    switch (wex.Status)
                    {
                        case WebExceptionStatus.NameResolutionFailure:
                            throw new RalraTecException("DNS解析失败，请联系本院技术人员或将此信息拍照发至‘云帆运维助手’公众号", OpStatusType.DNS解析失败, wex);
                        case WebExceptionStatus.Timeout:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, wex);
                        case WebExceptionStatus.ConnectFailure:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, wex);
                        case WebExceptionStatus.ProtocolError:
                            // A protocol error means a response exists, so its body is read and
                            // logged at debug level before the exception is thrown.
                            var responseBody = ReadFromRespone(wex.Response as HttpWebResponse, true, "GetMicrPhoneInfo");
                            LogManager.SystemLogger.Debug("WebException:" + responseBody);
                            throw new RalraTecException("后台服务异常，请联系本院技术人员或将此信息拍照发至‘云帆运维助手’公众号", OpStatusType.后台服务异常, wex);
                        default:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, wex);
                    }
                }
                catch (Exception ex)
                {
                    // This catch does not handle the RalraTecException thrown by the cases
                    // above, because a catch clause only covers exceptions from its own try block.
                    // Any other failure, including a body that is not a JSON array, becomes an
                    // unknown-error exception.
                    throw new RalraTecException("系统出现未知异常，请联系本院技术人员或将此信息拍照发至‘云帆运维助手’公众号", OpStatusType.未知系统异常, ex);
                }
            }, 3);
        }


        /// <summary>
        /// 插入/更新院的麦克风配置接口
        /// </summary>
        /// <param name="courtId">法院Id</param>
        /// <param name="data">设备列表</param>
        /// <returns>响应数据</returns>
        public async Task<string> PutMicrPhoneInfo(string courtId, IEnumerable<Microphone> data)
        {
            var serviceUrl = url + "mic/batch/" + courtId;
            // The whole collection is serialized with JsonConvert into the PUT body, and the raw
            // response text is returned without parsing.
            var webResponse = await HttpHelper.CreatePutHttpResponse(serviceUrl, JsonConvert.SerializeObject(data));

            //解析body
            return ReadFromRespone(webResponse, true, "PutMicrPhoneInfo");
        }

        /// <summary>
        /// 修改麦克风位置
        /// </summary>
        /// <param name="micId"></param>
        /// <param name="newName"></param>
        public async void RenameMicName(string micId, string newName)
        {
            // This method is async void, so callers cannot await it or observe its exceptions. For
            // that reason every failure is caught and logged here rather than escaping the method.
            try
            {
                var serviceUrl = url + "mic/rename";
                // The anonymous object serializes to an object with the properties micId and name,
                // which take their names from its members.
                var webResponse = await HttpHelper.CreatePostHttpResponse(serviceUrl, JsonConvert.SerializeObject(new
                {
                    micId = micId,
                    name = newName
                }));

                //解析body
                var responseBody = ReadFromRespone(webResponse, true, "RenameMicName");
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }

        #endregion

        #region 政务声纹采集服务

        /// <summary>
        /// 获取声卡地址
        /// </summary>
        /// <param name="courtId"></param>
        /// <returns></returns>
        public async Task<JArray> SoundCardUrl(string courtId)
        {
            var serviceUrl = url + "soundCardUrl/" + courtId;
            var webResponse = await HttpHelper.CreateGetHttpResponse(serviceUrl);
            //解析body
            var responseBody = ReadFromRespone(webResponse, true, "SoundCardUrl");
            // The body must be a JSON array; any other shape makes JArray.Parse throw to the
            // caller.
            return JArray.Parse(responseBody);
        }


        /// <summary>
        /// 根据法院和会议编号查询密钥组等信息
        /// </summary>
        /// <param name="courtId"></param>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public async Task<JObject> SearchVoices(string courtId, string sessionId)
        {
            // The sessionId here is the caller's argument, not ScreenConfigService.SessionId. For
            // example, courtId "c1" and sessionId "s9" give url +
            // "voices/search?courtId=c1&sessionId=s9".
            var serviceUrl = url + "voices/search?courtId=" + courtId + "&sessionId=" + sessionId;
            var webResponse = await HttpHelper.CreateGetHttpResponse(serviceUrl);
            //解析body
            var responseBody = ReadFromRespone(webResponse, true, "SearchVoices");
            // The parsed object is returned as is; a body that is not a JSON object makes
            // JObject.Parse throw.
            return JObject.Parse(responseBody);
        }

        #endregion
    }
}
