/*
 * Sends the screen-sharing HTTP requests for a meeting: QueryMeetShare GETs the current share for
 * a meeting id, and StartMeetShare POSTs a base64 file together with court, meeting and user
 * fields read from ScreenConfigService. Both read the body through ReadFromRespone, parse it as
 * JSON, and treat a "success" value of "0" as success. Any exception is logged and turned into
 * null or false rather than rethrown.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Threading.Tasks;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// 开庭业务 处理类
    /// </summary>
    public partial class BusinessService
    {
        /// <summary>
        /// 查看参会信令是否存在
        /// </summary>
        /// <param name="meetId"></param>
        /// <returns></returns>
        public async Task<ScreenShareMessage> QueryMeetShare(string meetId)
        {
            try
            {
                // The path is appended straight onto this.url, so the base address must already
                // end with its separator.
                var url = this.url + "share/getShare?meetingId=" + meetId;
                HttpWebResponse res = await HttpHelper.CreateGetHttpResponse(url, null, null, null);
                var resultData = ReadFromRespone(res, true, "QueryMeetShare");
                dynamic resultJson = JObject.Parse(resultData);
                // Starts as an empty instance, so a successful reply with no data still returns a
                // non-null message. Null is kept for failure.
                ScreenShareMessage msg = new ScreenShareMessage();
                // The value is compared as text, so both 0 and "0" match. If success is missing,
                // ToString on the null member throws, and the catch below returns null.
                if (resultJson.success.ToString() == "0")
                {
                    if (resultJson.data != null)
                    {
                        // TryParse writes msg through its out parameter, replacing the empty
                        // instance.
                        ScreenShareMessage.TryParse(JObject.Parse(resultJson.data.ToString()), out msg);
                    }
                    return msg;
                }
                return null;
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error("查询共享接口请求失败：" + ex);
                return null;
            }
        }

        /// <summary>
        /// 发起共享文件
        /// </summary>
        /// <param name="page">当前页  ppt 如果不是ppt则传空</param>
        /// <param name="fileName">文件名</param>
        /// <param name="topicId">文件ID</param>
        /// <param name="jzId"></param>
        /// <returns></returns>
        public async Task<bool> StartMeetShare(string base64, string page, string fileName, string topicId, string jzId)
        {
            try
            {
                string content = string.Empty;
                var url = string.Format("{0}share/startShare", this.url);
                // Anonymous property names become the JSON keys exactly as written. fileType is
                // always sent empty.
                var inputJson = Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    courtId = ScreenConfigService.CourtId,
                    meetingId = ScreenConfigService.MeetingId,
                    file = base64,
                    fileType="",
                    userId = ScreenConfigService.UserId,
                    userName = ScreenConfigService.UserName,
                    page = page,
                    fileName = fileName,
                    topicId = topicId,
                    jzId = jzId
                });
                HttpWebResponse response = await HttpHelper.CreatePostHttpResponse(url, inputJson, null, true);
                string resultData = ReadFromRespone(response, true, "StartMeetShare");
                dynamic resultJson = JObject.Parse(resultData);
                // Only "0" counts as success. Any other code gives false, the same as a failed
                // request.
                if (resultJson.success.ToString() == "0")
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error("发起共享接口请求失败：" + ex);
                return false;
            }
        }
    }
}
