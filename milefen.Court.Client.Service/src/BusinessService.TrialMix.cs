/*
 * Wraps back-end REST calls for trial mixing, hotwords and case numbers, each building its URL by
 * appending a path to the shared this.url base and running inside TryDoAsync. Request data is
 * serialized with Json.NET, sent through HttpHelper's PUT, POST or GET helpers, and read back with
 * ReadFromRespone under a per-call tag. Most results are then parsed into a JObject. Only the two
 * trialMix calls turn WebException statuses and server error text into RalraTecException with an
 * OpStatusType; the other calls let their exceptions reach TryDoAsync unchanged.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using MilefenCourtClientService = milefen.Court.Client.Service;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Threading;

namespace milefen.Court.Client.Service
{
    public partial class BusinessService
    {
        /// <summary>
        /// PUTs data as JSON to trialMix/recovery and returns the parsed reply. Unlike
        /// EndTrialMixAsync, it passes TryDoAsync a count of 3 and an exception predicate.
        /// </summary>
        public async Task<JObject> RecoveryTrialMixAsync(object data)
        {
            // Network failures are mapped to RalraTecException, whose message and OpStatusType
            // are meant to be shown to the user.
            return await TryDoAsync(async () =>
            {
                string url = this.url + "trialMix/recovery";
                try
                {
                    HttpWebResponse response = await HttpHelper.CreatePutHttpResponse(url, JsonConvert.SerializeObject(data), null);
                    string responseStr = this.ReadFromRespone(response, true, "RecoveryTrialMix");

                    return JObject.Parse(responseStr);
                }
                catch (System.Net.WebException ex)
                {
                    // A RalraTecException thrown inside this WebException block is not caught by
                    // the later catch (Exception) clause, because sibling catch clauses only
                    // handle exceptions raised in the try block. Each status therefore keeps its
                    // own OpStatusType.
                    switch (ex.Status)
                    {
                        //DNS解析失败
                        case System.Net.WebExceptionStatus.NameResolutionFailure:
                            throw new RalraTecException("DNS解析失败，请联系本院技术人员或将此信息拍照发至‘示例服务号’公众号", OpStatusType.DNS解析失败, ex);
                        case System.Net.WebExceptionStatus.Timeout:
                        case System.Net.WebExceptionStatus.ConnectFailure:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, ex);
                        case System.Net.WebExceptionStatus.ProtocolError:
                            {
                                // ProtocolError means the server answered with an error status, so
                                // its response body is read and logged, then used to classify the
                                // failure.
                                string result = this.ReadFromRespone(ex.Response as HttpWebResponse, true, "RecoveryTrialMix");
                                LogManager.SystemLogger.Debug("WebException:" + result);

                                // The 未配置 check must come before the 声卡 check. A body such as
                                // "声卡未配置" contains both and is reported as 声卡配置异常, not as 声卡连接异常.
                                if (result.Contains("未配置"))
                                {
                                    throw new RalraTecException("声卡配置异常，请检查声卡是否正常配置或尝试重启声卡", OpStatusType.声卡配置异常, ex);
                                }
                                if (result.Contains("声卡"))
                                {
                                    throw new RalraTecException("声卡连接异常，请尝试重启声卡", OpStatusType.声卡连接异常, ex);
                                }
                                // Any other error body, including one that mentions neither
                                // sound-card term, is reported as a back-end service fault.
                                throw new RalraTecException("后台服务异常，请联系本院技术人员或将此信息拍照发至‘示例服务号’公众号", OpStatusType.后台服务异常, ex);
                            }
                        // Every status not listed above gets the same message and OpStatusType as
                        // Timeout and ConnectFailure.
                        default:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, ex);
                    }
                }
                catch (Exception e)
                {
                    // Reached by non-WebException failures in the try block, for example
                    // JObject.Parse rejecting a reply that is not JSON.
                    throw new RalraTecException("系统出现未知异常，请联系本院技术人员或将此信息拍照发至‘示例服务号’公众号", OpStatusType.未知系统异常, e);
                }
            }, 3, ex =>
            {
                // The predicate returns false for an exception whose message mentions 声卡, which
                // matches both sound-card messages thrown above. It returns true for everything
                // else, including a null exception or a null message.
                if (null != ex && null != ex.Message && ex.Message.Contains("声卡"))
                {
                    return false;
                }
                return true;
            });
        }
        /// <summary>
        /// 结束庭审数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> EndTrialMixAsync(object data)
        {
            // Uses the same status mapping as RecoveryTrialMixAsync, but calls TryDoAsync without
            // a count or a predicate.
            return await TryDoAsync(async () =>
            {
                string url = this.url + "trialMix/end";
                try
                {
                    HttpWebResponse response = await HttpHelper.CreatePutHttpResponse(url, JsonConvert.SerializeObject(data), null);
                    string responseStr = this.ReadFromRespone(response, true, "EndTrialMix");

                    return JObject.Parse(responseStr);
                }
                catch (System.Net.WebException ex)
                {
                    switch (ex.Status)
                    {
                        case System.Net.WebExceptionStatus.NameResolutionFailure:
                            throw new RalraTecException("DNS解析失败，请联系本院技术人员或将此信息拍照发至‘示例服务号’公众号", OpStatusType.DNS解析失败, ex);
                        case System.Net.WebExceptionStatus.Timeout:
                        case System.Net.WebExceptionStatus.ConnectFailure:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, ex);
                        case System.Net.WebExceptionStatus.ProtocolError:
                            {
                                string result = this.ReadFromRespone(ex.Response as HttpWebResponse, true, "EndTrialMix");
                                LogManager.SystemLogger.Debug("WebException:" + result);

                                if (result.Contains("未配置"))
                                {
                                    throw new RalraTecException("声卡配置异常，请检查声卡是否正常配置或尝试重启声卡", OpStatusType.声卡配置异常, ex);
                                }

                                if (result.Contains("声卡"))
                                {
                                    throw new RalraTecException("声卡连接异常，请尝试重启声卡", OpStatusType.声卡连接异常, ex);
                                }

                                throw new RalraTecException("后台服务异常，请联系本院技术人员或将此信息拍照发至‘示例服务号’公众号", OpStatusType.后台服务异常, ex);
                            }
                        default:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, ex);
                    }
                }
                catch (Exception e)
                {
                    throw new RalraTecException("系统出现未知异常，请联系本院技术人员或将此信息拍照发至‘示例服务号’公众号", OpStatusType.未知系统异常, e);
                }
            });
        }

        public async Task<JObject> UploadHotwordsAsync(string courtId, string caseNo, object data)
        {
            return await TryDoAsync(async () =>
            {
                // courtId and caseNo go in as raw path segments: a courtId of "A1" and a caseNo of
                // "X" give base + "online/uploadHotwords/A1/X".
                string url = this.url + "online/uploadHotwords/" + courtId + "/" + caseNo;
                HttpWebResponse response = await HttpHelper.CreatePostHttpResponse(url, JsonConvert.SerializeObject(data), null, true);
                string responseStr = this.ReadFromRespone(response, true, "UploadHotwords");
                
                return JObject.Parse(responseStr);
            });
        }     

        public async Task<string> GetKDCaseNoAsync(string courtId)
        {
            return await TryDoAsync(async () =>
            {
                string url = this.url + "cases/getCaseNo";
                // The courtId string itself is the POST body, not JSON-serialized, and the reply
                // is returned as plain text without parsing.
                HttpWebResponse response = await HttpHelper.CreatePostHttpResponse(url, courtId, null, true);
                return this.ReadFromRespone(response, true, "GetKDCaseNo");
            });
        }

        public async Task<JObject> GetTDWYCaseNoAsync(string courtId)
        {
            return await TryDoAsync(async () =>
            {
                // courtId is sent in the query string of a GET request, which carries no body.
                string url = this.url + "thirdCaseInfo/courtTrial/query?courtId=" + courtId;
                HttpWebResponse response = await HttpHelper.CreateGetHttpResponse(url, null, null, null);
                string responseStr = this.ReadFromRespone(response, true, "GetTDWYCaseNo");

                return JObject.Parse(responseStr);
            });
        }
    }
}
