using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 法官消息：保留消息体的全部字段
    /// </summary>
    public class JugeMessage
    {
        /// <summary>
        /// 消息字段，发送时按原字段名写出
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> Fields { get; set; } = new Dictionary<string, JToken>();

        /// <summary>
        /// jm is always set, so a null json still leaves callers with an empty, non-null object.
        /// </summary>
        public static bool TryParse(JObject json, out JugeMessage jm)
        {
            jm = new JugeMessage();
            if (json == null)
                return false;
            foreach (var p in json.Properties())
                jm.Fields[p.Name] = p.Value;
            return true;
        }
    }
}
