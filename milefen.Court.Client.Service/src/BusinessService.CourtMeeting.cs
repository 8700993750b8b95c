/*
 * Fetches and cancels court meeting state over HTTP GET, turning the server's JSON replies into
 * client results. Both methods build a query URL from this.url plus identifiers from
 * ScreenConfigService, read the body through ReadFromRespone, and accept a reply only when its
 * "success" field reads "0". Exceptions are logged and swallowed, so callers see false or an empty
 * or partly filled message instead of an error.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.StateEntity;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Web;

namespace milefen.Court.Client.Service
{
    public partial class BusinessService
    {
        /// <summary>
        /// Returns true only for a reply such as {"success":"0","data":"1"}. Any other success or
        /// data value gives false. A reply with no success field makes the dynamic ToString call
        /// throw, which the catch also turns into false.
        /// </summary>
        public async Task<bool> CancelMeetingShare()
        {
            try
            {
                // The path is appended straight after this.url, so the base address must already
                // end with a slash.
                var url = string.Format("{0}share/cancelShare?meetingId={1}&userId={2}&courtId={3}", this.url, ScreenConfigService.MeetingId, ScreenConfigService.UserId, ScreenConfigService.CourtId);
                var response = await HttpHelper.CreateGetHttpResponse(url);
                var res = ReadFromRespone(response, true, "CancelMeetShare");
                dynamic jObject = JObject.Parse(res);
                if (jObject.success.ToString() == "0")
                {
                    if (jObject.data != null)
                    {
                        string result = jObject.data.ToString();
                        if (result == "1")
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Logging the whole exception keeps the stack trace while the caller only receives
                // false.
                LogManager.SystemLogger.Error("取消共享接口请求失败：" + ex);
                return false;
            }
        }

        /// <summary>
        /// 获取会议
        /// </summary>
        /// <param name="courtId"></param>
        /// <returns></returns>
        public async Task<UpdateMeetInfoMessage> GetCoutrtMeetingInfo(string courtId)
        {
            // The message is created before the try so that the catch can return the same
            // instance.
            UpdateMeetInfoMessage updateMeetInfoMessage = new StateEntity.UpdateMeetInfoMessage();
            try
            {
                var url = string.Format("{0}meeting/getOfMeetingId?meetingId={1}&courtId={2}", this.url, ScreenConfigService.MeetingId, courtId);
                var response = await HttpHelper.CreateGetHttpResponse(url);
                var res = ReadFromRespone(response, true, "GetCoutrtMeetingInfo");
                var jObject = JObject.Parse(res);
                // The fields are read only when jObjectIsNull returns true for the reply, and
                // again for the nested data object.
                if (jObjectIsNull(jObject: jObject))
                {
                    if ((bool)(jObject["success"].ToString() == "0"))
                    {
                        if ((bool)(jObject["data"] != null))
                        {
                            var result = jObject["data"].ToString();
                            // The data is turned back into text and parsed again, so it must be a
                            // JSON object. An array or a scalar throws here and ends in the catch.
                            JObject newjObject = JObject.Parse(result);
                            if (jObjectIsNull(jObject: newjObject))
                            {
                                // Each key except flag is read with a bare ToString, so a missing
                                // key throws a NullReferenceException. The catch then returns the
                                // message with only the fields set before that key. The list
                                // fields are stored as JSON text, and state goes through
                                // SetMeetState.
                                updateMeetInfoMessage.id = newjObject["id"].ToString();
                                updateMeetInfoMessage.courtId = newjObject["courtId"].ToString();
                                updateMeetInfoMessage.courtName = newjObject["courtName"].ToString();
                                updateMeetInfoMessage.state = SetMeetState(newjObject["state"]);
                                updateMeetInfoMessage.userLst = newjObject["userLst"].ToJsonString();
                                updateMeetInfoMessage.happenTime = newjObject["happenTime"].ToString();
                                updateMeetInfoMessage.caseReason = newjObject["caseReason"].ToString();
                                updateMeetInfoMessage.sharerId = newjObject["sharerId"].ToString();
                                updateMeetInfoMessage.sharerName = newjObject["sharerName"].ToString();
                                updateMeetInfoMessage.caseId = newjObject["caseId"].ToString();
                                updateMeetInfoMessage.userNames = newjObject["userNames"].ToString();
                                updateMeetInfoMessage.judge = newjObject["judge"].ToString();
                                updateMeetInfoMessage.caseClerk = newjObject["caseClerk"].ToString();
                                updateMeetInfoMessage.shareResoucerId = newjObject["shareResoucerId"].ToString();
                                updateMeetInfoMessage.clerkList = newjObject["clerkList"].ToJsonString();
                                updateMeetInfoMessage.judgeList = newjObject["judgeList"].ToJsonString();
                                updateMeetInfoMessage.recordState = newjObject["recordState"].ToString();
                                updateMeetInfoMessage.recorderId = newjObject["recorderId"].ToString();
                                updateMeetInfoMessage.recorderName = newjObject["recorderName"].ToString();
                                updateMeetInfoMessage.modifyTime = newjObject["modifyTime"].ToString();
                                updateMeetInfoMessage.recordTime = newjObject["recordTime"].ToString();
                                // flag is the only optional key: when it is absent, the field
                                // becomes null instead of throwing.
                                updateMeetInfoMessage.flag = newjObject["flag"] != null ? newjObject["flag"].ToInt() : default(int?);
                                updateMeetInfoMessage.caseReasonId= newjObject["caseReasonId"].ToString();
                                updateMeetInfoMessage.causeType= newjObject["causeType"].ToString();
                            }
                        }
                    }
                }
                // A reply whose success is not "0", or that has no data, yields a message with
                // default fields, which looks the same as a failed request.
                return updateMeetInfoMessage;
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error("获取会议接口请求失败：" + ex);
                return updateMeetInfoMessage;
            }
        }
    }
}
