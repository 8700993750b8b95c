/*
 * Wraps the backend's trial endpoints: begin, suspend, recover, end and hot-word, plus the panel
 * ("Mix") begin and suspend. Each method adds a path to the shared url prefix and sends the body
 * through HttpHelper by POST or PUT. It then reads the reply with ReadFromRespone, logged under
 * the method's name, and parses it into a JObject. The plain methods take a ready JSON string and
 * let any failure reach the caller unchanged. The panel methods serialize an object themselves,
 * run inside TryDoAsync, and turn network and server failures into RalraTecException with an
 * OpStatusType and a user-facing message.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Enums;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace milefen.Court.Client.Service
{
    public partial class BusinessService
    {

        /// <summary>
        /// 庭审开始。
        /// </summary>
        /// <param name="data">请求参数传正在审理的koook数据, 全均衡下只传courtId、trialroomId、trialId三个字段</param>
        /// <returns></returns>
        public async Task<JObject> BeginTrial(string data)
        {
            // data is sent as it is, so the caller must already have serialized it; if the reply
            // is not valid JSON, JObject.Parse throws and nothing in this method catches it.
            string beginTrialUrl = url + "trial/begin";
            var response = await HttpHelper.CreatePostHttpResponse(beginTrialUrl, data);
            string result = this.ReadFromRespone(response, writeToLog: true, funcName: "BeginTrial");
            return JObject.Parse(result);
        }



        /// <summary>
        /// 暂话庭审
        /// </summary>
        /// <param name="courtId"></param>
        /// <returns></returns>
        public async Task<JObject> SuspendTrial(string courtId)
        {
            string suspendTrialUrl=url+"trial/suspend";
            // The courtId string itself becomes the PUT body; nothing here wraps it in a JSON
            // object.
            var response = await HttpHelper.CreatePutHttpResponse(suspendTrialUrl,courtId);
            string result = this.ReadFromRespone(response, writeToLog: true, funcName: "SuspendTrial");
            return JObject.Parse(result);
        }


        /// <summary>
        /// 恢复庭审
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> RecoveryTrial(string data)
        {
            string recoveryTrialUrl= url + "trial/recovery";
            // Recovery uses PUT like suspend, while begin and end use POST.
            var response = await HttpHelper.CreatePutHttpResponse(recoveryTrialUrl, data);
            string result = this.ReadFromRespone(response, writeToLog: true, funcName: "RecoveryTrial");
            return JObject.Parse(result);
        }


        /// <summary>
        /// 庭审结束。
        /// </summary>
        /// <param name="data">请求参数</param>
        /// <returns></returns>
        public async Task<JObject> CloseTrial(string data)
        {
             // Same send, read and parse steps as BeginTrial, aimed at trial/end; errors are not
             // translated here either.
             string closeTrialUrl = url + "trial/end";
             var response = await HttpHelper.CreatePostHttpResponse(closeTrialUrl, data);
             string result = this.ReadFromRespone(response, writeToLog: true, funcName: "CloseTrial");
             return JObject.Parse(result);
        }


        public async Task<JObject> HotWordTrial(string data)
        {
            // Posts the caller's JSON unchanged to trial/hotWord and parses the reply the same way
            // as the other plain calls.
            string hotWordTrialUrl = url + "trial/hotWord";
            var response = await HttpHelper.CreatePostHttpResponse(hotWordTrialUrl, data);
            string result = this.ReadFromRespone(response, writeToLog:true, funcName: "HotWordTrial");
            return JObject.Parse(result);
        }



        /// <summary>
        /// 庭审开始(合议庭)。
        /// </summary>
        /// <param name="data">请求参数</param>
        /// <returns></returns>
        public async Task<JObject> BeginTrialMix(object data)
        {
            // This is the panel-hearing start call. Up to three attempts are made through
            // TryDoAsync, and every failure is rethrown as RalraTecException.
            return await TryDoAsync(async () =>
            {
                try
                {
                    string beginTrialUrl = url + "trialMix/begin";
                    // Unlike the plain calls, the body is built here from any object via
                    // JsonConvert, so callers pass a model or anonymous object rather than a JSON
                    // string.
                    var response = await HttpHelper.CreatePostHttpResponse(beginTrialUrl, JsonConvert.SerializeObject(data));
                    string result = this.ReadFromRespone(response, writeToLog: true, funcName: "BeginTrialMix");
                    return JObject.Parse(result);
                }
                catch (WebException ex)
                {
                    // Each failure kind picks a message and a status; Timeout, ConnectFailure and
                    // any unlisted status all map to 服务连接异常.
                    switch (ex.Status)
                    {
                        case WebExceptionStatus.NameResolutionFailure:
                            throw new RalraTecException("DNS解析失败，请联系本院技术人员或将此信息拍照发至‘示例服务中心’公众号", OpStatusType.DNS解析失败, ex);
                        case WebExceptionStatus.Timeout:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, ex);
                        case WebExceptionStatus.ConnectFailure:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, ex);
                        case WebExceptionStatus.ProtocolError:
                            // ProtocolError means the server answered with an error status, so its
                            // body is read and logged to choose the category. The 未配置 test runs
                            // first: a body such as 声卡未配置 contains both markers and becomes
                            // 声卡配置异常, not 声卡连接异常.
                            var re = this.ReadFromRespone(ex.Response as HttpWebResponse, writeToLog: true, funcName: "BeginTrialMix");
                            LogManager.SystemLogger.Debug("WebException:" + re);
                            if (re.Contains("未配置"))
                            {
                                throw new RalraTecException("声卡配置异常，请检查声卡是否正常配置或尝试重启声卡", OpStatusType.声卡配置异常, ex);
                            }
                            else if (re.Contains("声卡"))
                            {
                                throw new RalraTecException("声卡连接异常，请尝试重启声卡", OpStatusType.声卡连接异常, ex);
                            }
                            else
                            {                            
                                throw new RalraTecException("后台服务异常，请联系本院技术人员或将此信息拍照发至‘示例服务中心’公众号", OpStatusType.后台服务异常, ex);
                            }
                        default:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, ex);
                    }

                }
                catch (Exception ex)
                {
                    // Only exceptions from the try block land here, for example a non-JSON reply
                    // failing JObject.Parse. The RalraTecException thrown inside the WebException
                    // clause above is not caught again by this sibling clause.
                    throw new RalraTecException("系统出现未知异常，请联系本院技术人员或将此信息拍照发至‘示例服务中心’公众号", OpStatusType.未知系统异常, ex);
                }
            }
            ,time: 3, func_checkEx:(ex)=> {
                // This predicate is handed to TryDoAsync. If the exception's Message is one of the
                // texts built above, both sound-card texts contain 声卡 and give false. The DNS,
                // connection, backend and unknown-error texts do not contain it, so they give
                // true.
                if (ex != null && ex.Message != null && ex.Message.Contains("声卡"))
                {
                    return false;//如果是声卡异常则不重试
                }                   
                else
                    return true;

            });
            
        }


        /// <summary>
        /// 暂话庭审(合议庭)。
        /// </summary>
        /// <param name="data">请求参数</param>
        /// <returns></returns>
        public async Task<JObject> SuspendTrialMix(object data)
        {
            // Same error mapping as BeginTrialMix, but no func_checkEx is passed, so this call
            // site gives sound-card failures no special treatment; the body goes by PUT to
            // trialMix/suspend.
            return await TryDoAsync(async () =>
            {
                try
                {
                    string suspendUrl = url + "trialMix/suspend";
                    var response = await HttpHelper.CreatePutHttpResponse(suspendUrl, JsonConvert.SerializeObject(data));
                    string result = this.ReadFromRespone(response, writeToLog: true, funcName: "SuspendTrialMix");
                    return JObject.Parse(result);
                }
                catch (WebException ex)
                {
                    // The status drives the category exactly as in BeginTrialMix, so a change to
                    // one mapping likely needs the same change in both methods.
                    switch (ex.Status)
                    {
                        case WebExceptionStatus.NameResolutionFailure:
                            throw new RalraTecException("DNS解析失败，请联系本院技术人员或将此信息拍照发至‘示例服务中心’公众号", OpStatusType.DNS解析失败, ex);
                        case WebExceptionStatus.Timeout:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, ex);
                        case WebExceptionStatus.ConnectFailure:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, ex);
                        case WebExceptionStatus.ProtocolError:
                            var re = this.ReadFromRespone(ex.Response as HttpWebResponse, writeToLog: true, funcName: "SuspendTrialMix");
                            LogManager.SystemLogger.Debug("WebException:" + re);
                            // Same marker order as in BeginTrialMix: 未配置 is tested before 声卡, so a
                            // body naming an unconfigured sound card gets the configuration
                            // message.
                            if (re.Contains("未配置"))
                            {
                                throw new RalraTecException("声卡配置异常，请检查声卡是否正常配置或尝试重启声卡", OpStatusType.声卡配置异常, ex);
                            }
                            else if (re.Contains("声卡"))
                            {
                                throw new RalraTecException("声卡连接异常，请尝试重启声卡", OpStatusType.声卡连接异常, ex);
                            }
                            else
                            {
                                throw new RalraTecException("后台服务异常，请联系本院技术人员或将此信息拍照发至‘示例服务中心’公众号", OpStatusType.后台服务异常, ex);
                            }
                        default:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, ex);
                    }

                }
                catch (Exception ex)
                {
                    // Reached for failures inside the try, such as a parse error. It is never
                    // reached for the RalraTecException thrown by the clause above.
                    throw new RalraTecException("系统出现未知异常，请联系本院技术人员或将此信息拍照发至‘示例服务中心’公众号", OpStatusType.未知系统异常, ex);
                }
            }, time: 3);
        }
    }
}
