/*
 * Parses a quick insert message holding the text to insert and an isHeader flag.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 快速插入内容对象
    /// </summary>
    public class InsertContentMessage
    {
        /// <summary>
        /// 将json对象转为快速插入对象
        /// </summary>
        /// <param name="json"></param>
        /// <param name="tm"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out InsertContentMessage tm)
        {
            // No constructor is declared, so the default one is used. A missing text gives null
            // and a missing isHeader gives false, and both still return true.
            tm = new InsertContentMessage();
            try
            {
                tm.Text = json.Value<string>("text");
                tm.IsHeader = json.Value<bool>("isHeader");
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 快速插入文本内容
        /// </summary>
        public string Text
        { get; set; }

        /// <summary>
        /// 是否置顶
        /// </summary>
        public bool IsHeader
        { get; set; }
    }
}
