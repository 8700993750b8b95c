/*
 * Reads a topicId and meetingId pair from JSON into strings. TryParse returns true even when both
 * keys are absent, because JObject.Value<string>(key) yields null for a missing key. Callers need
 * to check the properties for null before use.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class LiteratureDisplayBoardTopicChangeMessage
    {
        public LiteratureDisplayBoardTopicChangeMessage()
        {
        }

        /// <summary>
        /// 尝试将json转换为文字版横屏相应协议消息体
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out LiteratureDisplayBoardTopicChangeMessage cm)
        {
            cm = new LiteratureDisplayBoardTopicChangeMessage();
            try
            {
                cm.TopicId = json.Value<string>("topicId");
                cm.MeetingId = json.Value<string>("meetingId");
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 庭前会议案件Id
        /// </summary>
        public string TopicId { get; set; }

        /// <summary>
        /// 庭前会议案件庭审Id
        /// </summary>
        public string MeetingId { get; set; }
    }
}
