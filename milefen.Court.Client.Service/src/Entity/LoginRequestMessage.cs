/*
 * Represents a login request holding a user id and a local URL. TryParse reads the same userId and
 * localUrl keys that the JsonProperty attributes bind for Newtonsoft.Json. Absent keys leave null
 * strings rather than failing the parse.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class LoginRequestMessage
    {
        public LoginRequestMessage()
        {
        }
        /// <summary>
        /// 尝试将json转换为登录请求消息体
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out LoginRequestMessage cm)
        {
            cm = new LoginRequestMessage();
            try
            {
                cm.UserId = json.Value<string>("userId");
                cm.LocalUrl = json.Value<string>("localUrl");
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 用户Id
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// 本机地址
        /// </summary>
        [JsonProperty("localUrl")]
        public string LocalUrl { get; set; }
    }
}
