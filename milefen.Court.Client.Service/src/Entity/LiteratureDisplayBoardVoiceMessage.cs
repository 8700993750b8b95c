/*
 * Parses a single openVoice integer from JSON. An absent key leaves OpenVoice at 0 and still
 * returns true, while a read that throws returns false. No explicit constructor is declared.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class LiteratureDisplayBoardVoiceMessage
    {
        /// <summary>
        /// 尝试将json转换为文字版横屏相应协议消息体
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out LiteratureDisplayBoardVoiceMessage cm)
        {
            cm = new LiteratureDisplayBoardVoiceMessage();
            try
            {
                cm.OpenVoice = json.Value<int>("openVoice");
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 语音控制开关
        /// </summary>
        public int OpenVoice { get; set; }
    }
}
