/*
 * Reads the single boolean message key from JSON into an EvidenceMessage.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class EvidenceMessage
    {
        public EvidenceMessage()
        {
        }

        /// <summary>
        /// 将Json对象转换为Evidence对象
        /// </summary>
        /// <param name="json"></param>
        /// <param name="cm"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out EvidenceMessage cm)
        {
            cm = new EvidenceMessage();
            try
            {
                // A missing message key leaves false and still returns true, so a false Message
                // does not prove the key was sent.
                cm.Message = json.Value<bool>("message");
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Message
        {
            get;
            set;
        }
    }
}
