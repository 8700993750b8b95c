using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 会务通屏消息体
    /// </summary>
    public class MeetCommissionerDisplayInfo
    {
        /// <summary>
        /// 庭审Id
        /// </summary>
        public string TopicId { get; set; }

        /// <summary>
        /// 庭审状态
        /// </summary>
        public string TransState { get; set; }

        /// <summary>
        /// 庭审时长
        /// </summary>
        public string Time { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MeetCommissionerDisplayInfo(JToken jToken)
        {
            TopicId = jToken["curTopicId"].Value<string>();
            TransState = jToken["transState"].Value<string>();
            Time = jToken["duration"].Value<string>();
        }
    }
}
