/*
 * Parses a switch number and a begin and end time from JSON.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 提示音开关消息体
    /// </summary>
    public class MarkSpeakMessage
    {
        /// <summary>
        /// 开关编号
        /// </summary>
        public string Mark
        {
            get; set;
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        public int BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public int EndTime { get; set; }

        /// <summary>
        /// 尝试将json转换为提示音开关消息体
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out MarkSpeakMessage sp)
        {
            sp = new MarkSpeakMessage();
            try
            {
                // The JSON key is markNumber, not mark, and renaming either side breaks the
                // mapping. Absent keys give null or 0 through JObject.Value<T>(key) without making
                // TryParse return false.
                sp.Mark = json.Value<string>("markNumber");
                // Times are read as int, and nothing checks that EndTime is at or after BeginTime.
                sp.BeginTime = json.Value<int>("beginTime");
                sp.EndTime = json.Value<int>("endTime");
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
