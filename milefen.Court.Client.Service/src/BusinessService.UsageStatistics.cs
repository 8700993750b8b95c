/*
 * Calls the backend rooted at the inherited url: one GET collects the topicId text of each
 * returned entry, and two POSTs send a serialized payload to "argus" endpoints and return the
 * parsed reply. Each call awaits HttpHelper for the response and reads the body through
 * ReadFromRespone, passing its own method name. Json.NET then parses the body. No other state is
 * shared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;

using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// 外部服务接口（供Mark、回放端使用）
    /// </summary>
    public partial class BusinessService : BaseService
    {
        /// <summary>
        ///  获取签名图片集合
        /// </summary>
        /// <param name="meetingId">会议Id</param>
        /// <param name="userId">法官编号</param>
        /// <returns>图片路径</returns>
        async public Task<List<string>> QuerySignatureResultHistoryList(string meetingId, string userId)
        {
            List<string> imgList = new List<string>();

            // The ids become path segments in that order; for example, meeting 12 and user 7 give
            // ".../sign/detail/queryList/12/7".
            string url = this.url + "sign/detail/queryList/" + meetingId + "/" + userId;
            var webResponse = await HttpHelper.CreateGetHttpResponse(url);

            var resultStr = this.ReadFromRespone(webResponse, true, "QuerySignatureResultHistoryList");
            dynamic reply = JObject.Parse(resultStr);
            // When the data field's text is empty, the method returns null rather than an empty
            // list, so callers must check for null.
            if (string.IsNullOrEmpty(reply.data.ToString()))
            {
                return null;
            }
            else
            {
                if (reply["data"] != null && reply["data"].HasValues)
                {
                    foreach (var item in reply["data"])
                    {
                        // An entry with no topicId would make this indexer return null and throw
                        // on ToString.
                        dynamic topicId = item["topicId"].ToString();
                        imgList.Add(topicId);
                    }
                }
            }
            return imgList;
        }



        /// <summary>
        /// 上传法官用户行为统计数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        async public Task<JObject> UploadUserOperation(dynamic data)
        {
            string serviceAddress = this.url + "argus/behavior";

            // The whole dynamic payload is serialized with default Json.NET settings to form the
            // request body.
            var webResponse = await HttpHelper.CreatePostHttpResponse(serviceAddress
            , Newtonsoft.Json.JsonConvert.SerializeObject(data), null, true);

            var resultStr = this.ReadFromRespone(webResponse, true, "UploadUserOperation");

            // Parsing throws if the reply body is not a JSON object.
            return JObject.Parse(resultStr);
        }

        /// <summary>
        /// 上传法官模式使用时长统计
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        async public Task<JObject> UploadPartternTime(dynamic data)
        {
            // This follows the same pattern as UploadUserOperation; only the endpoint and the
            // method-name tag differ.
            string serviceAddress = this.url + "argus/modelTime";

            var webResponse = await HttpHelper.CreatePostHttpResponse(serviceAddress
            , Newtonsoft.Json.JsonConvert.SerializeObject(data), null, true);

            var resultStr = this.ReadFromRespone(webResponse, true, "UploadPartternTime");

            return JObject.Parse(resultStr);
        }


    }


}
