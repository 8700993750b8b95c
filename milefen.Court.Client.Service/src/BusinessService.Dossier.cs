/*
 * Wraps the server's case-file and trial-data endpoints as async calls. Each method appends a path
 * to the shared base address in url, sends a GET or POST through HttpHelper, and hands the
 * response to ReadFromRespone with a short label. Most methods then parse the text with
 * JObject.Parse. The file uploads go through the UploadFile(uri, files, data) overload instead.
 * Only QueryCaseUrl and UploadLogFile catch exceptions, and they return null; every other method
 * lets network, read and parse errors reach the caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Net.Http;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using milefen.Court.Client.AbutmentService;
using System.Management;
using milefen.Court.Client;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// 查询表的服务类
    /// </summary>
    public partial class BusinessService
    {
        /// <summary>
        /// 上传庭审数据
        /// </summary>
        /// <param name="data">运行完成时间+运行耗时</param>
        /// <returns>'success:true/false'</returns>
        public async Task<JObject> CourtAnalysis(object data)
        {
            // The whole request, from building the URI to parsing the JSON, runs inside the lambda
            // given to TryDoAsync with the argument 3. Each call of the lambda therefore
            // serializes and posts data again.
            return await TryDoAsync(async () =>
            {
                string uri = url + "notesVoiceHandle/query/";
                // Whatever object the caller passes is sent as its JSON form through JsonConvert,
                // so its public properties decide the fields the server sees.
                var responseTask = HttpHelper.CreatePostHttpResponse(uri, JsonConvert.SerializeObject(data), null, true);
                var responseStr = ReadFromRespone(await responseTask, true, "QueryNotes");
                // JObject.Parse throws if the response is not a JSON object, for example a bare
                // array or plain text.
                return JObject.Parse(responseStr);
            }, 3);
        }
        /// <summary>
        /// 调用启智云卷宗材料获取接口
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<JObject> GetCaseInfo(object data)
        {
            // Unlike CourtAnalysis, this method is not wrapped in TryDoAsync. Any exception from
            // the post, the read or the parse goes straight to the caller.
            string uri = url + "dossierMaterial/store";
            var responseTask = HttpHelper.CreatePostHttpResponse(uri, JsonConvert.SerializeObject(data), null, true);
            var responseStr = ReadFromRespone(await responseTask, true, "UploadAudios");
            return JObject.Parse(responseStr);
        }

        /// <summary>
        /// 调用启智云卷宗材料获取接口
        /// </summary>
        /// <param name="caseInfoId"></param>
        /// <returns></returns>
        public async Task<String> LoadFromWenshu(string caseInfoId)
        {
            string uri = url + "dossierMaterial/loadFromWenshu/" + caseInfoId;
            // The case id travels only in the path, so the POST body is an empty string.
            var responseTask = HttpHelper.CreatePostHttpResponse(uri, "", null, true);
            // Returns the raw response text without parsing it, leaving its interpretation to the
            // caller.
            return ReadFromRespone(await responseTask, true, "LoadFromWenshu");
        }

        /// <summary>
        /// 启智云卷宗同步触发
        /// </summary>
        /// <param name="caseInfoId"></param>
        /// <returns></returns>
        public async Task<String> PatchNote(string caseInfoId)
        {
            string uri = url + "dossierMaterial/patchNote/" + caseInfoId;
            var responseTask = HttpHelper.CreatePostHttpResponse(uri, String.Empty, null, true);
            return ReadFromRespone(await responseTask, true, "PatchTest");
        }

        /// <summary>
        /// 获取启智云卷宗同步检查结果
        /// </summary>
        /// <param name="caseInfoId"></param>
        /// <returns> 1：完成 2：进行中 -1 失败</returns>
        public async Task<JObject> GetPatchNoteResult(string caseInfoId)
        {
            // caseInfoId is appended to the query string as it is, so the caller supplies it in a
            // form that is valid in a URL.
            string uri = url + "dossierMaterial/getPatchRes?caseId=" + caseInfoId;
            var responseTask = HttpHelper.CreateGetHttpResponse(uri);
            var responseStr = ReadFromRespone(await responseTask, true, "PatchResult");
            return JObject.Parse(responseStr);
        }

        /// <summary>
        /// 启智云卷宗同步自动触发
        /// </summary>
        /// <param name="caseInfoId"></param>
        /// <returns></returns>
        public async Task<String> PatchNoteAuto(string caseInfoId)
        {
            // Posts to the same patchNote endpoint as PatchNote. The two methods differ only in
            // the label passed to ReadFromRespone.
            string uri = url + "dossierMaterial/patchNote/" + caseInfoId;
            var responseTask = HttpHelper.CreatePostHttpResponse(uri, String.Empty, null, true);
            return ReadFromRespone(await responseTask, true, "PatchTestAuto");
        }

        /// <summary>
        /// [启智云v1.3]调用启智云卷宗材料获取接口
        /// </summary>
        /// <param name="jzId">卷宗id</param>
        /// <returns></returns>
        public async Task<JObject> QueryCaseUrl(int jzId)
        {
            // Any exception here, whether from the request, the read or the parse, becomes a null
            // result, so callers must check for null before using the JObject.
            try
            {
                string uri = url + "dossierMaterial?jzid=" + jzId;
                var responseTask = HttpHelper.CreateGetHttpResponse(uri);
                var responseStr = ReadFromRespone(await responseTask, true, "QueryCaseUrl");
                return JObject.Parse(responseStr);
            }
            catch (Exception)
            {
                // A null result does not tell the caller whether the network call or the JSON
                // parse failed.
                return null;
            }

        }

        /// <summary>
        /// 查询卷宗下载状态
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CaseDownloadState(string caseInfoId)
        {
            string uri = url + "cases/sync/" + caseInfoId;
            var responseTask = HttpHelper.CreateGetHttpResponse(uri);
            var responseStr = ReadFromRespone(await responseTask, true, "CaseDownloadState");
            // Boolean.Parse accepts "true" or "false" in any letter case with surrounding
            // whitespace, so "True" returns true. Any other text throws FormatException, which is
            // not caught here.
            return Boolean.Parse(responseStr);
        }

        /// <summary>
        /// 上传卷宗材料, 使用启智云接口
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        public async Task<JObject> UploadFile(string caseInfoId, string[] files)
        {
            string uri = url + "dossierMaterial/upload/" + caseInfoId;
            // The nested call returns the response as a string, and JObject.Parse turns it into
            // the result. No extra form fields are sent, because data is null.
            var responseStr = await UploadFile(uri, files, null);
            return JObject.Parse(responseStr);
        }

        /// <summary>
        /// 上传日志文件
        /// </summary>
        /// <param name="files">文件路径数组</param>
        /// <param name="data">文件参数</param>
        /// <returns></returns>
        public async Task<JObject> UploadLogFile(string[] files, Dictionary<string, string> data)
        {
            try
            {
                // The file paths and the form fields in data are both handed to the shared
                // UploadFile overload.
                string uri = url + "clientLogs/uploadLogs";
                var responseStr = await UploadFile(uri, files, data);
                return JObject.Parse(responseStr);
            }
            catch (Exception)
            {
                // As in QueryCaseUrl, a failed upload and an unparseable response both come back
                // as null.
                return null;
            }
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="serviceUrl"></param>
        /// <param name="data"></param>
        /// <param name="files"></param>
        /// <returns></returns>
        public async Task<string> UploadToKonwlage(string topicId, string serviceUrl, Dictionary<string, string> data, IList<string> files)
        {
            // topicId and serviceUrl are not used here; the target is always url plus
            // "argus/problem". The files are not sent: PostFormFields posts only the fields in data.
            string uri = url + "argus/problem";
            return await PostFormFields(uri, files, data);
        }


        /// <summary>
        /// 调用启智云卷宗材料获取接口
        /// </summary>
        /// <param name="caseInfoId"></param>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<JObject> QueryDossierMaterial(string caseInfoId, int pageNumber, int pageSize)
        {
            // The ints are concatenated as decimal text. For example, id "A1", page 2 and size 20
            // give url + "dossierMaterial/A1/2/20".
            string uri = url + "dossierMaterial/" + caseInfoId + "/" + pageNumber + "/" + pageSize;
            var responseTask = HttpHelper.CreateGetHttpResponse(uri);
            var responseStr = ReadFromRespone(await responseTask, true, "QuerydossierMaterial");
            return JObject.Parse(responseStr);
        }
    }
}
