/*
 * Wraps calls to a remote court-service HTTP API: fetching the template list, reading and updating
 * the fuzzy word configuration for a court and case, and uploading files as multipart form data.
 * The three JSON methods each build a URL from the shared base `url` field and send the request
 * through HttpHelper. They pass the response to ReadFromRespone with a label naming the calling
 * method, then parse the returned text into a JObject. The two upload methods each create their
 * own HttpClient and put optional form fields and then file parts into one multipart body. They
 * post that body and return the raw response text.
 */
using milefen.Court.Client.AbutmentService;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace milefen.Court.Client.Service
{
    public partial class BusinessService
    {
        #region 模板请求
        /// <summary>
        /// 获取模板列表初始化数据
        /// </summary>
        /// <returns></returns>
        public async Task<JObject> GetTemplates()
        {
            // The route is appended directly to the base url with no query string.
            var getTemplatesUrl = url + "cases/getTemplate";
            var res = await HttpHelper.CreateGetHttpResponse(getTemplatesUrl, null, null, null);
            string str = ReadFromRespone(res, true, "GetTemplates");
            // JObject.Parse throws if the text is not a single JSON object, for example a JSON
            // array or plain text, so callers see an exception rather than null.
            return JObject.Parse(str);
        }
        #endregion

        #region 庭审互动
        //获取模糊词库数据
        /// <summary>
        /// 获取模糊词库数据
        /// </summary>
        /// <returns></returns>
        public async Task<JObject> GetFuzzyWords(string courtId,string caseId)
        {
            // Both ids are inserted as given, e.g. courtId "5" and caseId "9" produce
            // "trialMix/queryConf?courtId=5&caseId=9" after the base url.
            var getTemplatesUrl = url + string.Format("trialMix/queryConf?courtId={0}&caseId={1}", courtId, caseId);
            var res =await HttpHelper.CreateGetHttpResponse(getTemplatesUrl,null,null,null);
            string str = ReadFromRespone(res, true, "GetFuzzyWords");
            return JObject.Parse(str);
        }
        /// <summary>
        /// 更新模糊词库
        /// </summary>
        /// <param name="caseId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> UpdateFuzzyWords(string caseId, Object data)
        {
            var updateTemplatesUrl = url + "trialMix/updateConf/"  +caseId;
            // The case id goes into the path, not the body; the body is the Json.NET serialization
            // of whatever object the caller passes.
            var res = await HttpHelper.CreatePostHttpResponse(updateTemplatesUrl, JsonConvert.SerializeObject(data));
            var str = ReadFromRespone(res, true, "UpdateFuzzyWords");
            return JObject.Parse(str);
        }

        #endregion

        #region 文字转语音。

        #endregion

        #region 文件请求
        /// <summary>
        /// 功能描述:回退上传文件资料
        /// </summary>
        /// <param name="url">请求路径</param>
        /// <param name="filePaths">文件地址集合</param>
        /// <param name="data">可缺省</param>
        /// <returns></returns>
        public async  Task<string> UploadFileAsync(string url, IList<string> filePaths, IDictionary<string, string> data )
        {
            using (HttpClient client = new HttpClient())
            {
                // HttpClient's default timeout is 100 seconds; this raises it to five minutes for
                // the whole upload, and exceeding it cancels the request with an exception.
                client.Timeout = TimeSpan.FromMinutes(5);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
                //创建MultipartFormDataContent对象，类似于HTML提交表单时的Content-Type为multipart/form-data
                using (var content = new MultipartFormDataContent())
                {
                    // Starts as an empty list so the add step below simply adds nothing when no
                    // form data is supplied.
                    IList<ByteArrayContent> dataContents = new List<ByteArrayContent>();
                    if (data != null)
                    {
                        dataContents = GetFormDataByteArrayContent(data);
                    }
                    var filecontent = GetFileByteArrayContent(filePaths);
                    Action<IList<ByteArrayContent>> action = dataContentss =>
                    {
                        foreach (ByteArrayContent dataContent in dataContentss)
                        {
                            // Form-field parts and file parts are all added under the same part
                            // name "files".
                            content.Add(dataContent, "files");
                        }
                    };
                    // Form fields are added before the file parts, so they come first in the
                    // multipart body.
                    action(dataContents);
                    action(filecontent);
                    // PostAsync does not throw on an error status code; the body is read and
                    // returned whatever the status, leaving the caller to interpret it.
                    var response = await client.PostAsync(url, content);
                    var result = await response.Content.ReadAsStringAsync();
                    content.Dispose();
                    client.Dispose();
                    return result;

                }
            }
        }

        /// <summary>
        /// 功能描述:回退上传文件资料  兼顾老的语音库和分析对话。
        /// </summary>
        /// <param name="url">请求路径</param>
        /// <param name="filePaths">文件地址集合</param>
        /// <param name="data">可缺省</param>
        /// <returns></returns>
        public async Task<string> UploadFileAsync2(string url, IList<string> filePaths, IDictionary<string, string> data)
        {
            using (HttpClient client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromMinutes(5);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
                //创建MultipartFormDataContent对象，类似于HTML提交表单时的Content-Type为multipart/form-data
                using (var content = new MultipartFormDataContent())
                {
                    // Same empty-list default as in UploadFileAsync, so a null data argument adds
                    // no form parts.
                    IList<ByteArrayContent> dataContents = new List<ByteArrayContent>();
                    if (data != null)
                    {
                        dataContents = GetFormDataByteArrayContent(data);
                    }
                    // This is the only difference from UploadFileAsync: the file parts come from
                    // GetFileByteArrayContentWithPlainName instead of GetFileByteArrayContent.
                    var filecontent = GetFileByteArrayContentWithPlainName(filePaths);
                    Action<IList<ByteArrayContent>> action = dataContentss =>
                    {
                        foreach (ByteArrayContent dataContent in dataContentss)
                        {
                            content.Add(dataContent, "files");
                        }
                    };
                    // As above, form fields precede the file parts in the body, all under the part
                    // name "files".
                    action(dataContents);
                    action(filecontent);
                    var response = await client.PostAsync(url, content);
                    // Unlike UploadFileAsync there are no explicit Dispose calls; the using blocks
                    // release the content and client when the method returns.
                    return await response.Content.ReadAsStringAsync();

                }
            }
        }

        #endregion
    }
}
