using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 表决选项：保留消息里的全部字段
    /// </summary>
    public class VoteOption
    {
        public VoteOption(JToken jToken)
        {
            // The cast throws InvalidCastException unless jToken is a JSON object.
            foreach (var p in ((JObject)jToken).Properties())
                Fields[p.Name] = p.Value;
        }

        [JsonExtensionData]
        public IDictionary<string, JToken> Fields { get; set; } = new Dictionary<string, JToken>();
    }
}
