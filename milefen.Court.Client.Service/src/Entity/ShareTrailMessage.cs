/*
 * Parses a drawing-share message: the sharer's id, a boolean tool type, an IsCompere flag and a
 * page step.
 */
using System;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class ShareTrailMessage
    {
        public ShareTrailMessage()
        {
        }
        /// <summary>
        /// 尝试将json转换为屏幕画轨分享消息体
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out ShareTrailMessage cm)
        {
            cm = new ShareTrailMessage();
            try
            {
                // Keys are PascalCase, matching the property names rather than the camelCase used
                // by most messages here. Absent keys give null, false or 0 through
                // JObject.Value<T>(key), so TryParse returns true for an empty object.
                cm.UserId = json.Value<string>("UserId");
                cm.Type = json.Value<bool>("Type");
                cm.IsCompere = json.Value<bool>("IsCompere");
                cm.GoToPage = json.Value<int>("GoToPage");
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 分享方Id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 绘制工具类型
        /// </summary>
        public bool Type { get; set; }

        /// <summary>
        /// 分享方身份
        /// </summary>
        public bool IsCompere { get; set; }

        /// <summary>
        /// 普通参与人页面跳转(-1向下 1向上)
        /// </summary>
        public int GoToPage { get; set; }
    }
}
