/*
 * Parses a display-control JSON message into switch, type, font, colour and background settings.
 * TryParse always hands back a new instance and returns false when a read throws. Fields assigned
 * before the failure are kept.
 */
using Newtonsoft.Json.Linq;
using System;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 中心管控大屏幕消息协议
    /// </summary>
    public class ControlDisplayPlantformMessage
    {
        public ControlDisplayPlantformMessage()
        {
        }
        /// <summary>
        /// 尝试将json转换为中心管控大屏幕消息体
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out ControlDisplayPlantformMessage cm)
        {
            cm = new ControlDisplayPlantformMessage();
            try
            {
                // JObject.Value<T>(key) returns the type's default for an absent key. A missing
                // openView or type therefore becomes 0, and a missing string becomes null, without
                // failing the parse.
                cm.OpenView = json.Value<int>("openView");
                cm.FontSize = json.Value<string>("fontSize");
                cm.FontFamily = json.Value<string>("fontFamily");
                cm.FontColor = json.Value<string>("fontColor");
                cm.BackgroundPicture = json.Value<string>("backgroundPicture");
                cm.Type = json.Value<int>("type");
                // LanguageType and ClearType are not read here and keep their defaults, null and
                // 0, after parsing.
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
        /// <summary>
        /// 颜色
        /// </summary>
        public string FontColor { get; set; }
        /// <summary>
        /// 背景图片
        /// </summary>
        public string BackgroundPicture { get; set; }
        /// <summary>
        /// 语种
        /// </summary>
        public string LanguageType { get; set; }

        /// <summary>
        /// 画笔的状态(0: 擦掉持久文字；1：擦掉转写文字)
        /// </summary>
        public int ClearType { get; set; }
    }
}
