/*
 * Calls server endpoints for a case: uploading dossier files, paging dossier materials, looking up
 * a case by number, ending a trial, and fetching a meeting report and a screen-share message. Each
 * method builds a URL on the shared base address this.url and sends it through HttpHelper or
 * UploadFile. It then reads the body with ReadFromRespone and parses it with Json.NET. The upload,
 * paging, case lookup and screen-share methods swallow every exception and return null, while
 * EndTrial and QueryMeetReport let failures reach the caller.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.Composition;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// 业务服务接口
    /// </summary>
    [Export]
    public partial class BusinessService
    {
        /// <summary>
        /// 上传案件卷宗
        /// </summary>
        /// <param name="files">上传文件信息</param>
        /// <returns></returns>
        public async Task<DossierUploadResultInfo> UploadDossierMaterialAsync(string caseInfoId, string[] files)
        {
            // Stays null when the upload or any failure, including a JSON parse error, occurs, so
            // callers must check for null.
            DossierUploadResultInfo resultInfo = null;
            try
            {
                // The base address is joined with no separator, so this.url must end in a slash;
                // caseInfoId 42 gives <base>dossierMaterial/upload/42?zt=2.
                var url = string.Format("{0}dossierMaterial/upload/{1}?zt=2", this.url, caseInfoId);
                var handlerJson = await UploadFile(url, files, null);
                resultInfo = JsonConvert.DeserializeObject<DossierUploadResultInfo>(handlerJson);

            }
            catch (JsonReaderException ex)
            {
                // A reply that is not valid JSON leaves the result null, like other exceptions.
                resultInfo = null;
            }
            catch (Exception ex)
            {

            }

            return resultInfo;
        }

        /// <summary>
        /// 分页查询案件卷宗信息
        /// </summary>
        /// <param name="caseInfoId">案件Id</param>
        /// <param name="pageNumber">第几页</param>
        /// <param name="pageSize">每页条数</param>
        public async Task<DossierMaterialInfo> QueryDossierByPagation(string caseInfoId, int pageNumber, int pageSize)
        {
            DossierMaterialInfo result = null;
            // Page number and size go in the path, so case 42, page 1, size 20 gives
            // <base>dossierMaterial/42/1/20.
            var url = string.Format("{0}dossierMaterial/{1}/{2}/{3}", this.url, caseInfoId, pageNumber, pageSize);

            try
            {
                var response = await HttpHelper.CreateGetHttpResponse(url);

                string json = ReadFromRespone(response, true, "QueryDossierByPagation");

                // A request, read or parse failure falls to the empty catch, so result stays null.
                result = JsonConvert.DeserializeObject<DossierMaterialInfo>(json);

            }
            catch (Exception ex)
            {
            }

            return result;

        }

        /// <summary>
        /// 精确查询案件
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public async Task<JObject> QueryCaseByNo(string caseNo)
        {
            JObject result = null;
            var url = this.url + "cases/accurate";
            // The case number is sent as a JSON body of the form {"caseNumber": "..."}.
            var request = new { caseNumber = caseNo };
            var requestJson = JsonConvert.SerializeObject(request);
            try
            {
                var response = await HttpHelper.CreatePostHttpResponse(url, requestJson);
                string json = ReadFromRespone(response, true, "QueryCaseByNo");
                // Strips one pair of outer brackets, so a reply like [{"id":"1"}] becomes
                // {"id":"1"}, and [] becomes an empty string, which the check below turns into a
                // null result.
                if (json.StartsWith("[") && json.EndsWith("]"))
                {
                    json = json.Substring(1, json.Length - 2);
                }
                if (!string.IsNullOrEmpty(json))
                {
                    result = JObject.Parse(json);
                }

            }
            catch (Exception ex)
            {
            }
            return result;
        }

        /// <summary>
        /// 结束开庭
        /// </summary>
        /// <param name="caseInfoId">案件Id</param>
        /// <returns></returns>
        public async Task<string> EndTrial(string caseInfoId, string meetingID)
        {
            // Case 42 and meeting m1 give <base>cases/endTrial/42/m1; the POST carries an empty
            // body, and with no try block any request or read failure reaches the caller.
            var url = string.Format("{0}{1}{2}/{3}", this.url, "cases/endTrial/", caseInfoId, meetingID);
            string content = "";
            var response = await HttpHelper.CreatePostHttpResponse(url, "");
            content = ReadFromRespone(response, true, "EndTrial");

            return content;
        }

        public async Task<JObject> QueryMeetReport(string topicId)
        {
            // This method has no try block, so a failed request or an unparsable reply throws to
            // the caller.
            var url = this.url + "dossierMaterial/querySlbgInfo?topicId=" + topicId;
            var response = await HttpHelper.CreateGetHttpResponse(url);
            string json = ReadFromRespone(response, true, "QueryMeetReport");
            // Only the data property is returned; when it holds JSON null its ToString is empty,
            // so the method returns null rather than an object.
            dynamic json2 = JObject.Parse(json);
            string subJson = json2.data.ToString();
            if (string.IsNullOrEmpty(subJson))
            {
                return null;
            }
            else
            {
                return JObject.Parse(subJson);
            }
        }

        /// <summary>
        /// 查询投屏消息
        /// </summary>
        /// <param name="meetId"></param>
        /// <returns></returns>
        public async Task<ScreenShareMessage> QueryScreenShareMsg(string meetId)
        {
            var url = string.Format("{0}cases/transmitMsg/{1}", this.url, meetId);
            ScreenShareMessage message = null;
            try
            {
                var response = await HttpHelper.CreateGetHttpResponse(url);
                string json = ReadFromRespone(response, true, "QueryScreenShareMsg");
                // Any request, read or parse failure is swallowed, leaving message null for the
                // caller to test.
                message = JsonConvert.DeserializeObject<ScreenShareMessage>(json);
            }
            catch (Exception ex)
            {
            }
            return message;
        }
    }
}
