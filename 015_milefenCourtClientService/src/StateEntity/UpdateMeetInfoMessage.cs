using Newtonsoft.Json.Linq;
using System;

namespace milefen.Court.Client.Service.StateEntity
{
    public class UpdateMeetInfoMessage
    {
        /// <summary>
        /// Always returns an object. Fields read before a failing key are kept, so a partial record
        /// is possible.
        /// </summary>
        public static UpdateMeetInfoMessage TryParse(JObject obj, UpdateMeetInfoMessage utm)
        {
            utm = new UpdateMeetInfoMessage();
            try
            {
                utm.CourtId = obj["courtId"].Value<string>();
                utm.MeetingId = obj["meetingId"].Value<string>();
                // State is read as a string then converted, so "3" and 3 both give 3; a
                // non-numeric value leaves State at 0.
                utm.State = System.Convert.ToInt32(obj["state"].Value<string>());
                return utm;
            }
            catch
            {
                return utm;
            }
        }
        
        /// <summary>
        /// TopicId is never set by TryParse.
        /// </summary>
        public string TopicId { get; set; }
        public string CourtId { get; set; }
        public string MeetingId { get; set; }
        public int State { get; set; }

        #region 会议详情（meeting/getOfMeetingId 返回的字段）
        public string id { get; set; }
        public string courtId { get; set; }
        public string courtName { get; set; }
        public int state { get; set; }
        public string userLst { get; set; }
        public string happenTime { get; set; }
        public string caseReason { get; set; }
        public string sharerId { get; set; }
        public string sharerName { get; set; }
        public string caseId { get; set; }
        public string userNames { get; set; }
        public string judge { get; set; }
        public string caseClerk { get; set; }
        public string shareResoucerId { get; set; }
        public string clerkList { get; set; }
        public string judgeList { get; set; }
        public string recordState { get; set; }
        public string recorderId { get; set; }
        public string recorderName { get; set; }
        public string modifyTime { get; set; }
        public string recordTime { get; set; }
        public int? flag { get; set; }
        public string caseReasonId { get; set; }
        public string causeType { get; set; }
        #endregion
    }
}
