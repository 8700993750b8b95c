/*
 * Sends trial-related requests to a back-end whose base address is the shared url field, using
 * HttpHelper to POST or GET and ReadFromRespone to turn each reply into a string. The two
 * trial-start calls and EndTrial run inside TryDoAsync and convert failures into a
 * RalraTecException whose message and OpStatusType depend on the WebExceptionStatus or on the
 * error body's text. The scheduling, list, microphone, court-id, query and content calls do no
 * mapping, so their exceptions reach the caller unchanged. UploadNotes logs failures and returns
 * null instead of throwing. Most replies are parsed into a JObject, while EndTrial returns the raw
 * string.
 */
using milefen.Court.Client.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace milefen.Court.Client.Service
{
    [Export]
    public partial class BusinessService
    {
        /// <summary>
        /// Starts a trial on the back-end and returns the parsed JSON reply. Every failure reaches
        /// the caller as a RalraTecException whose OpStatusType tells the UI which message to
        /// show.
        /// </summary>
        public async Task<JObject> BeginCasesTrial(object data)
        {
            // The mapped exceptions below are thrown from inside the delegate passed to
            // TryDoAsync, so they pass through that wrapper on their way to the caller.
            return await TryDoAsync(async () =>
            {
                try
                {
                    // The request body is the JSON serialization of data, whatever its shape; no
                    // fields are checked here.
                    var _url = url + "cases/beginTrial/";
                    var _response = await HttpHelper.CreatePostHttpResponse(_url, JsonConvert.SerializeObject(data));
                    var _respString = ReadFromRespone(_response,true,nameof(BeginCasesTrial));
                    // JObject.Parse throws on a body that is not JSON; that is not a WebException,
                    // so it falls to the general catch and becomes the unknown-error status.
                    return JObject.Parse(_respString);
                }
                catch (WebException ex)
                {
                    // NameResolutionFailure gets the DNS status; Timeout, ConnectFailure and every
                    // unlisted status share one connection message and status; only ProtocolError
                    // reads the reply body.
                    switch (ex.Status)
                    {
                        case WebExceptionStatus.NameResolutionFailure:
                            throw new RalraTecException("DNS解析失败，请联系本院技术人员或将此信息拍照发至‘示例技术支持’公众号", Enums.OpStatusType.DNS解析失败, ex);
                        case WebExceptionStatus.Timeout:
                            throw new RalraTecException("服务连接异常，请检查网络状态", Enums.OpStatusType.服务连接异常, ex);
                        case WebExceptionStatus.ConnectFailure:
                            throw new RalraTecException("服务连接异常，请检查网络状态", Enums.OpStatusType.服务连接异常, ex);
                        case WebExceptionStatus.ProtocolError:
                            // ProtocolError means the server answered with an error HTTP status,
                            // so its body is read to choose among the sound-card and back-end
                            // messages.
                            var errStr = ReadFromRespone(ex.Response as HttpWebResponse, true, nameof(BeginCasesTrial));
                            LogManager.SystemLogger.Debug("WebException:" + errStr);
                            // The order of checks matters: "未配置" is tested before "声卡", so a body
                            // containing both, such as "声卡未配置", maps to the sound-card
                            // configuration status, not the sound-card connection one; any other
                            // text maps to the back-end status.
                            if (errStr.Contains("未配置"))
                            {
                                throw new RalraTecException("声卡配置异常，请检查声卡是否正常配置或尝试重启声卡", Enums.OpStatusType.声卡配置异常, ex);
                            }
                            else if (errStr.Contains("声卡"))
                            {
                                throw new RalraTecException("声卡连接异常，请尝试重启声卡", Enums.OpStatusType.声卡连接异常, ex);
                            }
                            else
                            {
                                throw new RalraTecException("后台服务异常，请联系本院技术人员或将此信息拍照发至‘示例技术支持’公众号", Enums.OpStatusType.后台服务异常, ex);
                            }
                        default:
                            throw new RalraTecException("服务连接异常，请检查网络状态", Enums.OpStatusType.服务连接异常, ex);
                    }
                }
                catch (Exception ex)
                {
                    // An exception thrown from the WebException handler above is not caught by
                    // this sibling catch, so this only wraps non-WebException failures raised
                    // inside the try, such as a parse error, with the unknown-error status.
                    throw new RalraTecException("系统出现未知异常，请联系本院技术人员或将此信息拍照发至‘示例技术支持’公众号", Enums.OpStatusType.未知系统异常, ex);
                }
            });
        }

        /// <summary>
        /// Posts to the same endpoint with the same body and the same error mapping as
        /// BeginCasesTrial; the only difference is the name passed to ReadFromRespone, both on
        /// success and when reading an error body.
        /// </summary>
        public async Task<JObject> BeginCasesTrialEx(object data)
        {
            return await TryDoAsync(async () =>
            {
                try
                {
                    var _url = url + "cases/beginTrial/";
                    var _response = await HttpHelper.CreatePostHttpResponse(_url, JsonConvert.SerializeObject(data));
                    var _respString = ReadFromRespone(_response, true, nameof(BeginCasesTrialEx));
                    return JObject.Parse(_respString);
                }
                catch (WebException ex)
                {
                    switch (ex.Status)
                    {
                        case WebExceptionStatus.NameResolutionFailure:
                            throw new RalraTecException("DNS解析失败，请联系本院技术人员或将此信息拍照发至‘示例技术支持’公众号", Enums.OpStatusType.DNS解析失败, ex);
                        case WebExceptionStatus.Timeout:
                            throw new RalraTecException("服务连接异常，请检查网络状态", Enums.OpStatusType.服务连接异常, ex);
                        case WebExceptionStatus.ConnectFailure:
                            throw new RalraTecException("服务连接异常，请检查网络状态", Enums.OpStatusType.服务连接异常, ex);
                        case WebExceptionStatus.ProtocolError:
                            var errStr = ReadFromRespone(ex.Response as HttpWebResponse, true, nameof(BeginCasesTrialEx));
                            LogManager.SystemLogger.Debug("WebException:" + errStr);
                            if (errStr.Contains("未配置"))
                            {
                                throw new RalraTecException("声卡配置异常，请检查声卡是否正常配置或尝试重启声卡", Enums.OpStatusType.声卡配置异常, ex);
                            }
                            else if (errStr.Contains("声卡"))
                            {
                                throw new RalraTecException("声卡连接异常，请尝试重启声卡", Enums.OpStatusType.声卡连接异常, ex);
                            }
                            else
                            {
                                throw new RalraTecException("后台服务异常，请联系本院技术人员或将此信息拍照发至‘示例技术支持’公众号", Enums.OpStatusType.后台服务异常, ex);
                            }
                        default:
                            throw new RalraTecException("服务连接异常，请检查网络状态", Enums.OpStatusType.服务连接异常, ex);
                    }
                }
                catch (Exception ex)
                {
                    throw new RalraTecException("系统出现未知异常，请联系本院技术人员或将此信息拍照发至‘示例技术支持’公众号", Enums.OpStatusType.未知系统异常, ex);
                }
            });
        }

        public async Task<string> EndTrial(object data)
        {
            return await TryDoAsync(async () =>
            {
                try
                {
                    var _url = url + "cases/endTrial/";
                    var _response = await HttpHelper.CreatePostHttpResponse(_url, JsonConvert.SerializeObject(data));
                    // The reply text is returned unparsed, so callers parse it themselves, and the
                    // general catch below sees only non-WebException failures from the request or
                    // the read.
                    return ReadFromRespone(_response,true,nameof(EndTrial));
                }
                catch (WebException ex)
                {
                    switch (ex.Status)
                    {
                        case WebExceptionStatus.NameResolutionFailure:
                            throw new RalraTecException("DNS解析失败，请联系本院技术人员或将此信息拍照发至‘示例技术支持’公众号", Enums.OpStatusType.DNS解析失败, ex);
                        case WebExceptionStatus.Timeout:
                            throw new RalraTecException("服务连接异常，请检查网络状态", Enums.OpStatusType.服务连接异常, ex);
                        case WebExceptionStatus.ConnectFailure:
                            throw new RalraTecException("服务连接异常，请检查网络状态", Enums.OpStatusType.服务连接异常, ex);
                        case WebExceptionStatus.ProtocolError:
                            var errStr = ReadFromRespone(ex.Response as HttpWebResponse, true, nameof(EndTrial));
                            LogManager.SystemLogger.Debug("WebException:" + errStr);
                            // Same body-text rule as the begin calls: "未配置" wins over "声卡" when
                            // both appear.
                            if (errStr.Contains("未配置"))
                            {
                                throw new RalraTecException("声卡配置异常，请检查声卡是否正常配置或尝试重启声卡", Enums.OpStatusType.声卡配置异常, ex);
                            }
                            else if (errStr.Contains("声卡"))
                            {
                                throw new RalraTecException("声卡连接异常，请尝试重启声卡", Enums.OpStatusType.声卡连接异常, ex);
                            }
                            else
                            {
                                throw new RalraTecException("后台服务异常，请联系本院技术人员或将此信息拍照发至‘示例技术支持’公众号", Enums.OpStatusType.后台服务异常, ex);
                            }
                        default:
                            throw new RalraTecException("服务连接异常，请检查网络状态", Enums.OpStatusType.服务连接异常, ex);
                    }
                }
                catch (Exception ex)
                {
                    throw new RalraTecException("系统出现未知异常，请联系本院技术人员或将此信息拍照发至‘示例技术支持’公众号", Enums.OpStatusType.未知系统异常, ex);
                }
            });
        }

        public async Task<JObject> AddScheduling(string userName,int trialNum, string caseName)
        {
            // All inputs travel in the address: userName "clerk", trialNum 3 and caseName "C1"
            // give url + "pqxx/addToPqxx/clerk/3?ah=C1", and the POST body is an empty string.
            var _url = url + $"pqxx/addToPqxx/{userName}/{trialNum}?ah={caseName}";
            var _response = await HttpHelper.CreatePostHttpResponse(_url,"");
            // There is no try here, so a WebException from the request or a parse failure reaches
            // the caller without the status mapping used by the trial calls.
            var _respString = ReadFromRespone(_response, true, nameof(AddScheduling));
            return JObject.Parse(_respString);
        }

        public async Task<JObject> QueryCaseList(object data)
        {
            var _url = url + "pqxx/list";
            // data is serialized as the JSON body; like the scheduling call, errors are not
            // mapped.
            var _response = await HttpHelper.CreatePostHttpResponse(_url, JsonConvert.SerializeObject(data));
            var _respString = ReadFromRespone(_response,true,nameof(QueryCaseList));
            return JObject.Parse(_respString);
        }
        /// <summary>
        /// 发送证人麦克风角色控制
        /// </summary>
        public async Task<JObject> MicRoleControl(object data)
        {
            var _url = url + "mic/limit/witness";
            // A failed request or a non-JSON reply throws straight to the caller.
            var _response = await HttpHelper.CreatePostHttpResponse(_url, JsonConvert.SerializeObject(data));
            var _respString = ReadFromRespone(_response,true,nameof(MicRoleControl));
            return JObject.Parse(_respString);
        }


        /// <summary>
        /// 上传起诉材料所需法院ID
        /// </summary>
        public async Task<JObject> UploadHYCourtId(object data)
        {
            var _url = url + "trialMixThird/saveCourtIdMapper";
            // Same unmapped pattern: data becomes the JSON body and the reply is parsed into a
            // JObject.
            var _response = await HttpHelper.CreatePostHttpResponse(_url, JsonConvert.SerializeObject(data));
            var _respString = ReadFromRespone(_response, true, nameof(UploadHYCourtId));
            return JObject.Parse(_respString);
        }

        /// <summary>
        /// 测试链接查询接口
        /// </summary>
        public async Task QuerykdTdh(string caseNumber)
        {
            // caseNumber is placed in the path as given and the request is a GET rather than a
            // POST.
            var _url = url + $"cases/kdTdh/{caseNumber}";
            var _response = await HttpHelper.CreateGetHttpResponse(_url);
            // The body is read but not returned, so the task only tells the caller that the
            // request and read finished, or throws.
            var _respString = ReadFromRespone(_response,true,nameof(QuerykdTdh));
        }

        /// <summary>
        /// 微诉讼上传接口
        /// </summary>
        public async Task<JObject> SaveContent(string kdtCaseUploadVo)
        {
            var _url = url + "cases/saveContent";
            // kdtCaseUploadVo is posted verbatim, not passed through JsonConvert, so the caller
            // must supply the already serialized body.
            var _response = await HttpHelper.CreatePostHttpResponse(_url, kdtCaseUploadVo);
            // The label passed here is the literal "saveContent", which differs in case from the
            // method name.
            var _respString = ReadFromRespone(_response, true, "saveContent");
            return JObject.Parse(_respString);
        }
         /// <summary>
        /// 笔录上传接口
        /// </summary>
        public async Task<string> UploadNotes(Dictionary<string,string> data,string[] files)
        {
            try
            { 
                var _url = url + "notesVoiceHandle/uploadNotes/" ;
                // Only the first file path is logged; FirstOrDefault yields null for an empty
                // array, so the log then shows nothing after "para:".
                LogManager.SystemLogger.Debug("笔录上传 url：" + _url + "   para:"+ files.FirstOrDefault());
                // UploadFile receives the address, every file path and the data dictionary; its
                // reply string is returned as is.
                var resp = await UploadFile(_url, files, data);
                LogManager.SystemLogger.Info("笔录上传结果："+resp);
                return resp; 
            }
            catch (Exception ex)
            {
                // Every exception, including one raised for a null files array, is logged and
                // turned into a null result.
                LogManager.SystemLogger.Error(ex, "上传失败！"); 
                // Callers must treat null as a failed upload, since nothing is thrown from this
                // method.
                return null;
            }
        }
    }
}
