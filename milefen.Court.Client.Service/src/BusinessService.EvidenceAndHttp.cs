/*
 * Wraps HTTP calls to a backend whose base address is the url field: each public method appends a
 * relative path, posts JSON or a multipart form, reads the reply through ReadFromRespone and
 * usually parses it into a JObject. QueryCase and GetTTSAudioUrl turn transport failures into a
 * RalraTecException with a user-facing message and an OpStatusType, and QueryCase retries through
 * TryDoAsync. Evidence collection takes a longer path. QueryEvidence calls UploadFile, which
 * builds multipart parts with GetFileByteArrayContent and GetFormDataByteArrayContent and posts
 * them with HttpClient. Once the server answers with code "000000", QueryEvidence copies the local
 * source file into an evidence folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ComponentModel.Composition;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// 业务服务类
    /// </summary>
    public partial class BusinessService
    {
        /// <summary>
        /// 调取投影仪
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public JObject ProjectionScreenControl(object data)
        {
            // Paths are appended directly to the url field with no separator, so that field must
            // end with one. The body is the JSON serialization of data, and a non-JSON reply makes
            // JObject.Parse throw to the caller.
            string requestUrl = this.url + "screen/control";
            var result = HttpHelper.CreatePostHttpResponse2(requestUrl, JsonConvert.SerializeObject(data));
            string retString = ReadFromRespone(result);
            return JObject.Parse(retString);
        }

        /// <summary>
        /// 获取投影仪状态
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public JObject ProjectionScreenStatus(object data)
        {
            string requestUrl = this.url + "screen/status";
            var result = HttpHelper.CreatePostHttpResponse2(requestUrl, JsonConvert.SerializeObject(data));
            string retString = ReadFromRespone(result);
            return JObject.Parse(retString);
        }

        /// <summary>
        /// 证据取证
        /// </summary>
        /// <param name="jObject"></param>
        public async Task<string> QueryEvidence(JObject jObject)
        {
            // The single source file from jObject is sent as a multipart part, and six string
            // fields are read from jObject by name and sent as form fields. A field holding JSON
            // null becomes a null string and is left out of the request by
            // GetFormDataByteArrayContent.
            string requestUrl = this.url + "evidence/collection";
            var result = await this.UploadFile(requestUrl, new List<string> { jObject["sourceFilePath"].ToObject<string>() }, new Dictionary<string, string>
                {
                    {"caseId",jObject["caseId"].ToObject<string>()},
                    {"handlerCode",jObject["handlerCode"].ToObject<string>()},
                    {"handlerName",jObject["handlerName"].ToObject<string>()},
                    {"mimeType",jObject["mimeType"].ToObject<string>()},
                    {"name",jObject["name"].ToObject<string>()},
                    {"oldFileName",jObject["oldFileName"].ToObject<string>()}
                });
            var retInf = JObject.Parse(result);
            var code = retInf.GetValue("code");
            var msg = retInf.GetValue("message");
            // Success is recognised only by the literal code "000000". Any other code becomes a
            // RalraTecException carrying the server's message.
            if (code.ToString() == "000000")
            {
                // For every element of the data array, the same local source file is copied once
                // and named by that element's evidence name plus ".mp4". File.Copy without the
                // overwrite flag throws IOException if the target already exists, so two elements
                // with the same name fail on the second copy.
                foreach (var imageData in retInf.GetValue("data").ToList())
                {
                    LogManager.SystemLogger.Debug("遍历图片url：" + imageData["url"].ToString());
                    string evidenceName = GetEvidenceFileName(imageData["evidence"]["name"].ToString());
                    // An empty toPath selects the evidence folder from HttpCommunicationConfig;
                    // otherwise toPath is used, with "/" joining folder and name.
                    if (jObject["toPath"].ToObject<string>() == "")
                        File.Copy(jObject["sourceFilePath"].ToObject<string>(), HttpCommunicationConfig.GetWebParamInstance().EvidenceFile + "/" + evidenceName + ".mp4");
                    else
                        File.Copy(jObject["sourceFilePath"].ToObject<string>(), jObject["toPath"].ToObject<string>() + "/" + evidenceName + ".mp4");
                }
                // First<JToken>() takes the first property of the response object and First() its
                // value, so the result depends on property order. For a body beginning
                // {"code":"000000",...} it returns "000000".
                return retInf.First<JToken>().First().ToString();
            }
            else
            {
                throw new RalraTecException(msg.ToString(), OpStatusType.证据取证服务异常);
            }
        }

        /// <summary>
        /// Posts to the trial screen path and returns the raw body text without parsing it.
        /// </summary>
        public string ShowEvidence(object data)
        {
            string requestUrl = this.url + "trial/screen/control";
            var result = HttpHelper.CreatePostHttpResponse2(requestUrl, JsonConvert.SerializeObject(data));
            return ReadFromRespone(result);
        }
        /// <summary>
        /// 翻译服务
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string TransMicLanguage(object data)
        {
            string requestUrl = this.url + "trans/mic";
            var result = HttpHelper.CreatePostHttpResponse2(requestUrl, JsonConvert.SerializeObject(data));
            return ReadFromRespone(result);
        }

        /// <summary>
        /// 根据案号查询案件
        /// </summary>
        /// <param name="caseNo">案号</param>
        /// <returns>返回案件信息</returns>
        public async Task<JObject> QueryCase(string caseNo)
        {
            // Passing 3 gives up to three attempts 500 ms apart. No exception filter is passed, so
            // every RalraTecException built below, including the sound-card and DNS ones, is
            // retried before the last one reaches the caller.
            return await this.TryDoAsync<JObject>(async () =>
            {
                string requestUrl = this.url + "cases/accurate";
                HttpWebResponse webResponse = null;
                string retString = null;
                try
                {
                    // caseNo is posted as the raw body instead of being JSON-serialized like the
                    // other calls.
                    webResponse = await HttpHelper.CreatePostHttpResponse(requestUrl, caseNo);
                    retString = this.ReadFromRespone(webResponse);
                    return JObject.Parse(retString);
                }
                catch (WebException wex)
                {
                    // Each status maps to a user-facing message and an OpStatusType. A
                    // RalraTecException thrown here does not reach the catch (Exception)
                    // below, because sibling catch clauses do not catch each other's throws.
                    switch (wex.Status)
                    {
                        case WebExceptionStatus.NameResolutionFailure:
                            throw new RalraTecException("DNS解析失败，请联系本院技术人员或将此信息拍照发至‘远山支持中心’公众号", OpStatusType.DNS解析失败, wex);
                        case WebExceptionStatus.Timeout:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, wex);
                        case WebExceptionStatus.ConnectFailure:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, wex);
                        // A protocol error carries the server's error response, whose body is
                        // read, logged and then matched by text. "未配置" is tested before "声卡", so a
                        // body containing both maps to OpStatusType.声卡配置异常.
                        case WebExceptionStatus.ProtocolError:
                            var responseStr = this.ReadFromRespone(wex.Response as HttpWebResponse);
                            LogManager.SystemLogger.Debug("WebException:" + responseStr);
                            if (responseStr.Contains(("未配置")))
                            {
                                throw new RalraTecException("声卡配置异常，请检查声卡是否正常配置或尝试重启声卡", OpStatusType.声卡配置异常,wex);
                            }
                            else if (responseStr.Contains(("声卡")))
                            {
                                throw new RalraTecException("声卡连接异常，请尝试重启声卡", OpStatusType.声卡连接异常, wex);
                            }
                            else
                            {
                                throw new RalraTecException("后台服务异常，请联系本院技术人员或将此信息拍照发至‘远山支持中心’公众号", OpStatusType.后台服务异常,wex);
                            }
                        default:
                            throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, wex);
                    }
                }
                catch (Exception ex)
                {
                    // Reached by failures other than WebException, such as JObject.Parse on a
                    // non-JSON body, which are wrapped as OpStatusType.未知系统异常.
                    throw new RalraTecException("系统出现未知异常，请联系本院技术人员或将此信息拍照发至‘远山支持中心’公众号", OpStatusType.未知系统异常, ex);
                }
            }, 3);
        }

        /// <summary>
        /// 案件合并后调用接口 eg:在案件页面点击庭审
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> QueryMergeCase(object data)
        {
            string requestUrl = this.url + "cases/mergeCase";
            // There is no try block here, so any exception from the post or the parse reaches the
            // caller unchanged, with no message mapping and no retry.
            var result = await HttpHelper.CreatePostHttpResponse(requestUrl, JsonConvert.SerializeObject(data));
            string retString = this.ReadFromRespone(result);
            return JObject.Parse(retString);
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="data"></param>
        public void WriteLogToServer(WriteLogToServerEntity data)
        {
            string requestUrl = this.url + "clientLogs/uploadLogsSingle";
            var result = HttpHelper.CreatePostHttpResponse2(requestUrl, JsonConvert.SerializeObject(data));
            // Passing false keeps the log server's reply out of the system log; the reply is read
            // and discarded.
            ReadFromRespone(result,false);
        }



        /// <summary>
        /// 上传页面原生html与插入标记
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> UploadPageHtmlAndMark(object data)
        {
            string requestUrl = this.url + "downloadMark/uploadHtmlMark";
            var result = await HttpHelper.CreatePostHttpResponse(requestUrl, JsonConvert.SerializeObject(data));
            string retString = this.ReadFromRespone(result);
            return JObject.Parse(retString);
        }

        /// <summary>
        /// 上传Mac地址
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public JObject UploadMacAddress(object data)
        {
            string requestUrl = this.url + "argus/mac";

            var result = HttpHelper.CreatePostHttpResponse2(requestUrl, JsonConvert.SerializeObject(data));
            string retString = ReadFromRespone(result);
            return JObject.Parse(retString);
        }


        #region TTS服务

        /// <summary>
        ///  获取文本转音频音频URL
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> GetTTSAudioUrl(object data)
        {
            string requestUrl = this.url + "tts";
            HttpWebResponse webResponse = null;
            string retString = null;
            JObject retInfo;
            try
            {
                // Uses the same mapping as QueryCase, but with no DNS case, no text matching and
                // no retry. NameResolutionFailure therefore falls to the default connection
                // message.
                webResponse = await HttpHelper.CreatePostHttpResponse(requestUrl, JsonConvert.SerializeObject(data));
                retString = this.ReadFromRespone(webResponse);
                retInfo = JObject.Parse(retString);
            }
            catch (WebException wex)
            {
                switch (wex.Status)
                {
                    case WebExceptionStatus.Timeout:
                        throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, wex);
                    case WebExceptionStatus.ConnectFailure:
                        throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, wex);
                    case WebExceptionStatus.ProtocolError:
                        // The error body is read only so it can be logged; every protocol error
                        // gets the same back-end message whatever the body says.
                        var responseStr = this.ReadFromRespone(wex.Response as HttpWebResponse);
                        LogManager.SystemLogger.Debug("WebException:" + responseStr);
                        throw new RalraTecException("后台服务异常，请联系本院技术人员或将此信息拍照发至‘远山支持中心’公众号", OpStatusType.后台服务异常, wex);
                    default:
                        throw new RalraTecException("服务连接异常，请检查网络状态", OpStatusType.服务连接异常, wex);
                }
            }
            catch (Exception ex)
            {
                throw new RalraTecException("系统出现未知异常，请联系本院技术人员或将此信息拍照发至‘远山支持中心’公众号", OpStatusType.未知系统异常, ex);
            }

            return retInfo;
        }

        #endregion

        #region 模糊词服务

        #endregion

        #region 私有方法

        /// <summary>
        /// Rejects null, empty, any character from Path.GetInvalidFileNameChars (which includes the
        /// directory separators) and the names "." and "..". The value can therefore only name a
        /// file directly inside the chosen folder, and the caller then appends ".mp4".
        /// </summary>
        private static string GetEvidenceFileName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name == "." || name == "..")
                throw new RalraTecException("证据文件名无效", OpStatusType.证据取证服务异常);
            return name;
        }

        /// <summary>
        /// Runs excute until it succeeds or the attempts run out; time is decremented before each
        /// attempt. For example, time = 3 runs with 2, 1 and 0 remaining, sleeping 500 ms after the
        /// first two failures and rethrowing the third. Because the loop is do-while, a time of 0
        /// or less still gives one attempt.
        /// </summary>
        private async Task<T> TryDoAsync<T>(Func<Task<T>> excute, int time = 1, Func<Exception, bool> func_checkEx = null)
        {
            T retVal = default(T);
            do
            {
                time--;
                try
                {
                    retVal = await excute();
                    break;
                }
                catch (Exception ex)
                {
                    // When func_checkEx is given and returns false for an exception, that
                    // exception is rethrown at once with no further attempts. A null func_checkEx
                    // retries every exception.
                    if (func_checkEx != null && !func_checkEx(ex))
                        throw ex;

                    if (time > 0)
                        Thread.Sleep(500);
                    else
                        throw ex;
                }
            } while (time > 0);
            // Reached only after a successful attempt has set retVal, because every failure on the
            // last attempt throws.
            return retVal;
        }

        /// <summary>
        /// Same attempt counting and 500 ms pause as the generic overload, for work with no result
        /// and without an exception filter.
        /// </summary>
        private async Task TryDoAsync(Func<Task> excute, int time = 1)
        {
            do
            {
                time--;
                try
                {
                    await excute();
                    break;
                }
                catch (Exception ex)
                {
                    if (time > 0)
                        Thread.Sleep(500);
                    else
                        throw ex;
                }
            } while (time > 0);
        }
        /// <summary>
        /// Builds one multipart body with the file parts first and the form fields after it, and
        /// treats a null data as empty. It posts with a new HttpClient limited to 60 seconds and
        /// returns the body text on a 2xx status. An exceeded timeout surfaces from PostAsync as a
        /// TaskCanceledException.
        /// </summary>
        private async Task<string> UploadFile(string url, IList<string> filePaths, IDictionary<string, string> data)
        {
            using (var content = new MultipartFormDataContent())
            {
                foreach (var fileinfo in this.GetFileByteArrayContent(filePaths))
                {
                    content.Add(fileinfo);
                }
                foreach (var kv in this.GetFormDataByteArrayContent(data ?? new Dictionary<string, string>()))
                {
                    content.Add(kv);
                }

                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = new TimeSpan(0, 0, 60);
                    HttpResponseMessage response = await httpClient.PostAsync(url, content);
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStreamAsync();
                        StreamReader sr = new StreamReader(result);
                        return sr.ReadToEnd();
                    }
                    else
                    {
                        try
                        {
                            var errorContent = await response.Content.ReadAsStreamAsync();
                            StreamReader psr = new StreamReader(errorContent);
                            var content_error = psr.ReadToEnd();
                            string resultOf = null;
                            if (content_error.IndexOf("\"code\":\"") > -1)
                            {
                                // Adding 8 skips the "code":" marker itself, and the length is the
                                // distance to the next ",". For {"code":"401","message":"x"} this
                                // yields "401". If code is the last field, no "," follows, IndexOf
                                // returns -1 and Substring throws ArgumentOutOfRangeException,
                                // which the filter below turns into the status-code message.
                                resultOf = content_error.Substring(content_error.IndexOf("\"code\":\"") + 8, content_error.Substring(content_error.IndexOf("\"code\":\"") + 8).IndexOf("\","));
                            }
                            // Known codes become fixed messages through EnginerError. An unlisted
                            // code, or none found, gives "(code)服务异常！", for example "()服务异常！" when
                            // resultOf is null.
                            throw new RalraTecException(this.EnginerError(resultOf, "(" + resultOf + ")服务异常！"), OpStatusType.文件上传格式错误);
                        }
                        catch (Exception e) when (!(e is RalraTecException))
                        {
                            throw new RalraTecException(string.Format("文件上传失败，服务出错（{0}）", response.StatusCode.ToString()), OpStatusType.文件上传失败);
                        }
                    }
                };
            }
        }
        /// <summary>
        /// Posts only the form fields from data, with the same 60 second client, success handling
        /// and error-body parsing as UploadFile.
        /// </summary>
        private async Task<string> PostFormFields(string url, IList<string> filePaths, IDictionary<string, string> data)
        {
            using (var content = new MultipartFormDataContent())
            {
                foreach (var kv in this.GetFormDataByteArrayContent(data))
                {
                    content.Add(kv);
                }

                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = new TimeSpan(0, 0, 60);
                    HttpResponseMessage response = await httpClient.PostAsync(url, content);
                    if (response.IsSuccessStatusCode)
                    {
                        var result = await response.Content.ReadAsStreamAsync();
                        StreamReader sr = new StreamReader(result);
                        return sr.ReadToEnd();
                    }
                    else
                    {
                        try
                        {
                            var errorContent = await response.Content.ReadAsStreamAsync();
                            StreamReader psr = new StreamReader(errorContent);
                            var content_error = psr.ReadToEnd();
                            string resultOf = null;
                            if (content_error.IndexOf("\"code\":\"") > -1)
                            {
                                resultOf = content_error.Substring(content_error.IndexOf("\"code\":\"") + 8, content_error.Substring(content_error.IndexOf("\"code\":\"") + 8).IndexOf("\","));
                            }
                            throw new RalraTecException(this.EnginerError(resultOf, "(" + resultOf + ")服务异常！"), OpStatusType.文件上传格式错误);
                        }
                        catch (Exception e) when (!(e is RalraTecException))
                        {
                            throw new RalraTecException(string.Format("文件上传失败，服务出错（{0}）", response.StatusCode.ToString()), OpStatusType.文件上传失败);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// 错误编码
        /// </summary>
        /// <param name="code"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        private string EnginerError(string code, string error)
        {
            // The code is compared as an exact string; null or any unlisted value returns error
            // unchanged.
            switch (code)
            {
                case "400":
                    return "请求报文格式错误";
                case "401":
                    return "认证授权失败，可能是密钥信息不正确、数字签名错误或授权已超时";
                case "404":
                    return "资源不存在";
                case "405":
                    return "请求方式错误，非预期的请求方式";
                case "406":
                    return "上传的数据 CRC32 校验错";
                case "419":
                    return "用户账号被冻结";
                case "503":
                    return "服务端不可用";
                case "504":
                    return "服务端操作超时";
                default:
                    return error;
            }
        }

        //将文件路径列表转化成ByteArrayContent列表

        private List<ByteArrayContent> GetFileByteArrayContent(IList<string> files)
        {
            // Each file is read whole into memory and sent in a part named "files". The file name
            // is sent as Base64 of its UTF-8 bytes so non-ASCII names stay ASCII in the header;
            // for example, "a.mp4" becomes "YS5tcDQ=".
            List<ByteArrayContent> fileContent = new List<ByteArrayContent>();
            foreach (var a in files)
            {
                var bytes = File.ReadAllBytes(a);
                var filesContent = new ByteArrayContent(bytes);
                LogManager.SystemLogger.Debug(string.Format("路径:{0}  文件大小：{1}", a, bytes.Length));
                filesContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    FileName = Convert.ToBase64String(Encoding.UTF8.GetBytes(Path.GetFileName(a))),
                    Name = "files"
                };
                fileContent.Add(
                    filesContent
                    );
            }
            return fileContent;
        }

        /// <summary>
        /// Same as GetFileByteArrayContent, except that the part is named "file", carries the plain
        /// file name and the size is not logged.
        /// </summary>
        private List<ByteArrayContent> GetFileByteArrayContentWithPlainName(IList<string> files)
        {
            List<ByteArrayContent> fileContent = new List<ByteArrayContent>();
            foreach (var a in files)
            {
                var filesContent = new ByteArrayContent(File.ReadAllBytes(a));
                filesContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    FileName = Path.GetFileName(a),
                    Name = "file"
                };
                fileContent.Add(
                    filesContent
                    );
            }
            return fileContent;
        }

        /// <summary>
        /// 转化成HttpContent格式
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        private List<ByteArrayContent> GetFormDataByteArrayContent(IDictionary<string, string> collection)
        {
            List<ByteArrayContent> formDataContent = new List<ByteArrayContent>();
            // Keys with null values are skipped, so they are absent from the request rather than
            // sent empty. Each remaining value is encoded as UTF-8 in a part named by its key,
            // with no content type set.
            foreach (string key in collection.Keys)
            {
                if (collection[key] == null)
                {
                    continue;
                }
                var formDataFile = new ByteArrayContent(Encoding.UTF8.GetBytes(collection[key]));
                formDataFile.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                {
                    Name = key,
                };

                formDataContent.Add(formDataFile);
            }
            return formDataContent;
        }

        /// <summary>
        /// 读取响应
        /// </summary>
        /// <param name="response">响应</param>
        /// <param name="writeToLog">是否写入日志</param>
        /// <returns>响应内容</returns>
        private string ReadFromRespone(HttpWebResponse response, bool writeToLog = true, [CallerMemberName]string funcName = "UnknowFuncName")
        {
            // Reads the whole body as UTF-8 and disposes the stream. The compiler fills funcName
            // with the calling member, so a call inside the QueryCase lambda logs as
            // "QueryCase_HttpResult:".
            using (Stream stream = response.GetResponseStream())
            {
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                {
                    string s = sr.ReadToEnd();
                    if (writeToLog)
                        LogManager.SystemLogger.Debug(funcName + "_HttpResult:" + s);
                    return s;
                }
            }
        }
        #endregion

    }
}
