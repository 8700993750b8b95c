/*
 * Carries a topic id, court id, meeting id and an operation type. TryParse fills them from a JSON
 * object in that order, and a failed read leaves that field and every later one null.
 */
using Newtonsoft.Json;
using milefen.Court.Client.Service.Enums;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.StateEntity
{
    public class UpdateTopicIdMessage
    {
        public static UpdateTopicIdMessage TryParse(JObject obj, UpdateTopicIdMessage utm)
        {
            utm = new UpdateTopicIdMessage();
            try
            {
                // The second parameter is replaced by a new instance, so the object the caller
                // passes in is never filled.
                utm.TopicId = obj["topicId"].Value<string>();
                utm.CourtId = obj["courtId"].Value<string>();
                utm.MeetingId = obj["meetingId"].Value<string>();
                utm.OptType = obj["optType"].Value<string>();
                return utm;
            }
            catch
            {
                return utm;
            }
        }
        /// <summary>
        /// These property names match the keys TryParse reads, so a serialized instance uses the
        /// same camelCase keys.
        /// </summary>
        [JsonProperty("topicId")]
        public string TopicId { get; set; }
        [JsonProperty("courtId")]
        public string CourtId { get; set; }
        [JsonProperty("meetingId")]
        public string MeetingId { get; set; }
        [JsonProperty("optType")]
        public string OptType { get; set; }
    }

}
