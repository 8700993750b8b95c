/*
 * Parses a pen trail message into the page it belongs to and the trail text, returning false
 * instead of throwing on bad input.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 屏幕画笔消息对象
    /// </summary>
    public class DrawTrailMessage
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawTrailMessage()
        {

        }

        /// <summary>
        /// 将json对象转换为xml画笔消息对象
        /// </summary>
        /// <param name="json"></param>
        /// <param name="drm"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out DrawTrailMessage drm)
        {
            drm = new DrawTrailMessage();
            try
            {
                // A missing Page gives 0 and a missing DrawTrail gives null, and both still count
                // as success; only a value that cannot be converted makes TryParse return false.
                drm.Page = json.Value<int>("Page");
                drm.DrawTrail = json.Value<string>("DrawTrail");
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int Page
        { get; set; }

        /// <summary>
        /// 画笔轨迹xml
        /// </summary>
        public string DrawTrail
        { get; set; }
    }
}
