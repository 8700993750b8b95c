/*
 * Parses a shared screen sync message with user name, user id, court id and an operation type, all
 * strings; the JsonProperty names match the keys TryParse reads.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class SycShareScreenMessage
    {
        /// <summary>
        /// 用户
        /// </summary>
        [JsonProperty("userName")]
        public string UserName { get; set; }

        /// <summary>
        /// 用户id
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// 法庭id
        /// </summary>
        [JsonProperty("courtId")]
        public string CourtId { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// 将json对象转换为sync共享屏幕对象
        /// </summary>
        /// <param name="obj">json对象</param>
        /// <param name="sycShareScreenInfo">同步共享屏幕对象</param>
        /// <returns></returns>
        public static bool TryParse(JObject obj, out SycShareScreenMessage sycShareScreenInfo)
        {
            sycShareScreenInfo = new SycShareScreenMessage();
            try
            {
                // Each key is read through the indexer, so all four must be present. A missing one
                // gives a null token, Value throws, and TryParse returns false with the fields
                // read so far left set.
                sycShareScreenInfo.UserName = obj["userName"].Value<string>();
                sycShareScreenInfo.UserId = obj["userId"].Value<string>();
                sycShareScreenInfo.CourtId = obj["courtId"].Value<string>();
                sycShareScreenInfo.Type = obj["type"].Value<string>();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
