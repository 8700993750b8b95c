/*
 * Parses a display-board JSON message carrying type, switch, font, colour, background, language
 * and clear-type fields. TryParse hands back a fresh instance whatever happens and reports false
 * when a read throws, keeping the fields assigned before that point. The class relies on the
 * implicit parameterless constructor.
 */
using Newtonsoft.Json.Linq;
using System;

namespace milefen.Court.Client.Service.Entity
{
    public class LiteratureDisplayBoardShowMessage
    {
        /// <summary>
        /// 尝试将json转换为文字版横屏相应协议消息体
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out LiteratureDisplayBoardShowMessage cm)
        {
            cm = new LiteratureDisplayBoardShowMessage();
            try
            {
                // Absent keys do not fail the parse: JObject.Value<T>(key) gives 0 for the int
                // fields and null for the string fields. Callers therefore cannot tell a missing
                // clearType from an explicit 0.
                cm.Type = json.Value<int>("type");
                cm.OpenView = json.Value<int>("openView");
                cm.FontSize = json.Value<string>("fontSize");
                cm.FontFamily = json.Value<string>("fontFamily");
                cm.FontColor = json.Value<string>("fontColor");
                cm.BackgroundPicture = json.Value<string>("backgroundPicture");
                cm.LanguageType = json.Value<string>("languageType");
                cm.ClearType = json.Value<int>("clearType");
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 消息类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 控制开关
        /// </summary>
        public int OpenView { get; set; }
        /// <summary>
        /// 字体大小
        /// </summary>
        public string FontSize { get; set; }

        /// <summary>
        /// 字体
        /// </summary>
        public string FontFamily { get; set; }
        public string FontColor { get; set; }
        public string BackgroundPicture { get; set; }
        /// <summary>
        /// 语种
        /// </summary>
        public string LanguageType { get; set; }

        /// <summary>
        /// //擦掉哪里的文字 0：擦掉转写文字 1：擦掉持久文字
        /// </summary>
        public int ClearType { get; set; }
    }
}
