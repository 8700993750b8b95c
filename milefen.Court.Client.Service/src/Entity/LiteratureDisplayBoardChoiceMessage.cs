/*
 * Parses a jzid and a page number from JSON. Both are read with JObject.Value<int>, so an absent
 * key becomes 0 instead of failing. False comes back when a read throws, for example on a value
 * that cannot become an int.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class LiteratureDisplayBoardChoiceMessage
    {
        public LiteratureDisplayBoardChoiceMessage()
        {
        }
        /// <summary>
        /// 尝试将json转换为视频会议文件同步消息体
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out LiteratureDisplayBoardChoiceMessage cm)
        {
            cm = new LiteratureDisplayBoardChoiceMessage();
            try
            {
                cm.Jzid = json.Value<int>("jzid");
                cm.Page = json.Value<int>("page");
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 举证Id
        /// </summary>
        public int Jzid { get; set; }
        /// <summary>
        /// 页面号
        /// </summary>
        public int Page { get; set; }
    }
}
