using Newtonsoft.Json;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 庭审大屏配置消息
    /// </summary>
    public class TrialScreenConfigMessage
    {
        [JsonProperty("courtId")]
        public string CourtId { get; set; }
        [JsonProperty("sceneId")]
        public string SceneId { get; set; }
        /// <summary>
        /// The key is spelled "trialSreenUrl"; it must match the peer exactly.
        /// </summary>
        [JsonProperty("trialSreenUrl")]
        public string TrialSreenUrl { get; set; }
    }
}
