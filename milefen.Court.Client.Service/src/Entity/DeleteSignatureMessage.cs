/*
 * Carries a single topicId, filled from JSON by TryParse or bound by Newtonsoft.Json through the
 * JsonProperty name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class DeleteSignatureMessage
    {
        [JsonProperty("topicId")]
        public string TopicId { get; set; }

        public DeleteSignatureMessage()
        {
        }

        public static bool TryParse(JObject obj, out DeleteSignatureMessage deleteSignatrueMessage)
        {
            deleteSignatrueMessage = new DeleteSignatureMessage();
            try
            {
                // Indexing and then calling Value<string>() throws when the key is absent, so a
                // message without topicId returns false.
                deleteSignatrueMessage.TopicId = obj["topicId"].Value<string>();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
