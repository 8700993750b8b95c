/*
 * Carries a topic's ids, operation type and state from a JSON object. The three ids and the
 * operation type are read with exact key names. The state is converted to the TopicState enum. As
 * in the other message classes, a failed read returns an instance filled only up to that point.
 */
using Newtonsoft.Json;
using milefen.Court.Client.Service.Enums;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.StateEntity
{
    public class UpdateTopicInfoMessage
    {
        public static UpdateTopicInfoMessage TryParse(JObject obj, UpdateTopicInfoMessage utm)
        {
            utm = new UpdateTopicInfoMessage();
            try
            {
                utm.TopicId = obj["topicId"].Value<string>();
                utm.CourtId = obj["courtId"].Value<string>();
                utm.MeetingId = obj["meetingId"].Value<string>();
                utm.OptType = obj["optType"].Value<string>();
                // Unlike the other keys, topicState is matched ignoring case, and ToObject
                // converts the token into the enum. A missing key throws here after the four
                // string fields are already set.
                utm.TopicState = obj.GetValue("topicState", System.StringComparison.OrdinalIgnoreCase).ToObject<TopicState>();
                return utm;
            }
            catch
            {
                return utm;
            }
        }
        [JsonProperty("topicId")]
        public string TopicId { get; set; }
        [JsonProperty("courtId")]
        public string CourtId { get; set; }
        [JsonProperty("meetingId")]
        public string MeetingId { get; set; }
        /// <summary>
        /// TopicState has no JsonProperty attribute, so serialization writes it under its own
        /// property name, not in camelCase.
        /// </summary>
        [JsonProperty("optType")]
        public string OptType { get; set; }
        /// <summary>
        /// TopicState keeps its default value when the topicState key is missing or invalid.
        /// </summary>
        public TopicState TopicState { get; set; }
    }
}
