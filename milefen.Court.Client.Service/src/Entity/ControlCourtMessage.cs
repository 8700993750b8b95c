/*
 * Turns a court control JSON message into its control type, case number and court id; the
 * JsonProperty names on CaseNo and CourtId match the keys TryParse reads.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 控制庭审对象
    /// </summary>
    public class ControlCourtMessage
    {
        public ControlCourtMessage()
        {
        }

        /// <summary>
        /// 将Json对象转换为控制庭审对象
        /// </summary>
        /// <param name="json"></param>
        /// <param name="cm"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out ControlCourtMessage cm)
        {
            cm = new ControlCourtMessage();
            try
            {
                // courtType is read as an integer and cast to ControlCourtType; the cast keeps any
                // integer, even one no member has, and a missing key gives 0.
                cm.CourtType = (ControlCourtType)json.Value<int>("courtType");
                cm.CaseNo = json.Value<string>("caseNo");
                cm.CourtId = json.Value<string>("courtId");
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 控制类型
        /// </summary>
        public ControlCourtType CourtType
        { get; set; }

        /// <summary>
        /// 案件号
        /// </summary>
        [JsonProperty("caseNo")]
        public string CaseNo
        { get; set; }

        [JsonProperty("courtId")]

        public string CourtId
        { get; set; }
    }
}
