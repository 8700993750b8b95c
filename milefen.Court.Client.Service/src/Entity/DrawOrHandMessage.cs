/*
 * Parses a drawing or hand gesture message into its DrawType and an open flag.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 画笔或手势消息
    /// </summary>
    public class DrawOrHandMessage
    {
        public DrawOrHandMessage()
        {

        }

        /// <summary>
        /// 将json对象转换为画笔或手势消息对象
        /// </summary>
        /// <param name="json"></param>
        /// <param name="dm"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out DrawOrHandMessage dm)
        {
            dm = new DrawOrHandMessage();
            try
            {
                // The indexer returns null for a missing DrawType key and calling ToObject on it
                // throws, so the method returns false; a missing IsOpen just gives false.
                dm.DrawType = json["DrawType"].ToObject<DrawType>();
                dm.IsOpen = json.Value<bool>("IsOpen");
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 手势类型
        /// </summary>
        public DrawType DrawType
        { get; set; }

        /// <summary>
        /// 显示还是隐藏
        /// </summary>
        public bool IsOpen
        { get; set; }
    }
}
