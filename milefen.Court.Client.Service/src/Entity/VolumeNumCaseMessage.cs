using Newtonsoft.Json;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 卷宗页码消息
    /// </summary>
    public class VolumeNumCaseMessage
    {
        [JsonProperty("page")]
        public int Page { get; set; }
        /// <summary>
        /// The key uses a capital "ID": "caseID".
        /// </summary>
        [JsonProperty("caseID")]
        public string CaseID { get; set; }
    }
}
