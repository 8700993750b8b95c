/*
 * Reads a monitoring switch and a URL from JSON. Through JObject.Value<T>(key), an absent
 * monitorSwitch yields false and an absent monitorUrl yields null. TryParse therefore still
 * returns true for a message missing either key.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class FullLinkMonitorMessage
    {
        public FullLinkMonitorMessage()
        {
        }

        /// <summary>
        /// 尝试将json转换为全链路监控消息体
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out FullLinkMonitorMessage flmm)
        {
            flmm = new FullLinkMonitorMessage();
            try
            {
                flmm.MonitorSwitch = json.Value<bool>("monitorSwitch");
                flmm.MonitorUrl = json.Value<string>("monitorUrl");
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool MonitorSwitch { get; set; }

        public string MonitorUrl { get; set; }
    }
}
