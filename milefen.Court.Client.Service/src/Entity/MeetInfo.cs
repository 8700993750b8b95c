/*
 * Holds a meeting id, a state and a duration, built either empty or from a JSON token.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 庭审信息实体类
    /// </summary>
    public class MeetInfo
    {
        public MeetInfo()
        {

        }

        //构造函数，传入JToken类型对象
        public MeetInfo(JToken jToken)
        {
            // There is no try block here. A missing meetingId, state or duration key makes
            // Value<string>() throw, and the exception reaches the caller.
            MeetingId = jToken["meetingId"].Value<string>();
            State = jToken["state"].Value<string>();
            Time = jToken["duration"].Value<string>();
        }

        /// <summary>
        /// 庭审Id
        /// </summary>
        public string MeetingId { get; set; }

        /// <summary>
        /// 庭审状态
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// 庭审时长
        /// </summary>
        public string Time { get; set; }
    }
}
