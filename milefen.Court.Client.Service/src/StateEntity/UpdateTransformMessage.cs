/*
 * Holds the topic id and court id of a transform update. TryParse reads them from a JSON object
 * and returns a partly filled instance if a read fails.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.StateEntity
{
    public class UpdateTransformMessage
    {
        public static UpdateTransformMessage TryParse(JObject obj,UpdateTransformMessage utm)
        {
            utm = new UpdateTransformMessage();
            try
            {
                // TopicId is read first, so a failure here leaves both fields null.
                utm.TopicId = obj["topicId"].Value<string>();
                utm.CourtId = obj["courtId"].Value<string>();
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
    }
}
