/*
 * Fetches meeting and topic data from the court service over HTTP GET and maps the JSON replies to
 * client values. Each method builds a URL on the shared base address, reads the body through
 * ReadFromRespone, and reads data fields only when the reply's success field equals zero. The two
 * topic queries send the current session id as a token, but the current-meeting lookup does not.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using milefen.Court.Client.AbutmentService;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.StateEntity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service
{
    public partial class BusinessService
    {
        public async Task<UpdateMeetInfoMessage> GetFirstLoginMeetInfo(string courtId)
        {
            // Stays at its default values when success is nonzero; only a successful reply fills
            // the meeting id, status and processing topic id.
            UpdateMeetInfoMessage g = new UpdateMeetInfoMessage();
            string url = string.Format("{0}meeting/get/current/{1}", this.url, courtId);
            var response = await HttpHelper.CreateGetHttpResponse(url, null, null, null);
            string result = ReadFromRespone(response,true, "GetFirstLoginMeetInfo");
            dynamic obj = JObject.Parse(result);
            if (obj.success == 0)
            {
                g.MeetingId = obj.data.id.ToString();
                g.State = Convert.ToInt32(obj.data.status);
                g.TopicId = obj.data.processTopic.ToString();
            }
            return g;
        }
        /// <summary>
        /// 查询节点Id对应的名称
        /// </summary>
        /// <param name="topicId"></param>
        /// <returns></returns>
        public async Task<string> QueryTopicInfo(string topicId)
        {
            string token = ScreenConfigService.SessionId;
            string name = string.Empty;
            string url = this.url + "topic/queryTopicInfo?topicId=" + topicId;
            var response = await HttpHelper.CreateGetHttpResponseWithToken(url, token, null, null, null);
            string result = ReadFromRespone(response, true, "QueryTopicInfo");

            dynamic obj = JObject.Parse(result);
            if (obj.success == 0)
            {
                name = obj.data.name.ToString();
            }
            else
            {
                // Fallback name, so callers still get a displayable title when the lookup reports
                // failure.
                name = "会议主题";
            }

            return name;
        }

        public async Task<int> GetMeetingStatus(string topicId)
        {
            string token = ScreenConfigService.SessionId;
            // -1 marks a failed lookup and is returned unless success is zero.
            int status = -1;
            // Same endpoint as QueryTopicInfo, but this method reads the status instead of the
            // name.
            string url = this.url + "topic/queryTopicInfo?topicId=" + topicId;
            var response = await HttpHelper.CreateGetHttpResponseWithToken(url, token, null, null, null);
            string result = ReadFromRespone(response, true, "GetMeetingStatus");
            dynamic obj = JObject.Parse(result);
            if (obj.success == 0)
            {
                // Converting to a string first lets Convert.ToInt32 parse the status whether the
                // JSON holds a number or a numeric string.
                status = Convert.ToInt32(Convert.ToString(obj.data.status));
            }
            return status;
        }
    }
}
