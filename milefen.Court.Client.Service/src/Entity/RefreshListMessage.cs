using Newtonsoft.Json;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 刷新文件管理列表消息
    /// </summary>
    public class RefreshListMessage
    {
        public string CommunicationContent { get; set; }
        /// <summary>
        /// Sent as lower-case "type"; the other properties keep their own names.
        /// </summary>
        [JsonProperty("type")]
        public int Type { get; set; }
        public string ServiceURL { get; set; }
    }
}
